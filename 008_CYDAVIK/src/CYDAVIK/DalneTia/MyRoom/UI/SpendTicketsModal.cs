/*
 * A confirmation modal for spending tickets on an item, plus a helper that converts a
 * RectTransform into a screen rectangle with a top-left origin. Create instantiates the prefab
 * from Resources under a parent, runs Setup and hides the modal. Setup fills the title, message
 * and image, stores the audio ids and wires PointerEventHandler components to the buttons and
 * overlay. It then looks up the text fields by path and compares the item's cost with the current
 * user's points, showing either the cost arithmetic or just the balance and resizing the panel to
 * match. Taps on cancel, close or the overlay cancel, and holds on the buttons play optional
 * sounds.
 */
using System;
using CYDAVIK.DalneTia.UserData;
using CYDAVIK.UnityAudio.V1;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Assertions;
using UnityEngine.Serialization;
using CYDAVIK.Core.V1.UI;

public static class RectTransformExtensions
{
    /// <summary>
    /// Projects world corners 1 and 3, the top-left and bottom-right, to screen space and builds
    /// the Rect from them.
    /// </summary>
    public static Rect RectFromScreen(this RectTransform rectTransform, Canvas canvas)
    {
        var world = new Vector3[4];
        var p = new Vector3[2];

        rectTransform.GetWorldCorners(world);

        // Camera and world canvases need the canvas camera to project; overlay canvases map world
        // points to the screen directly, hence the null camera.
        if (canvas.renderMode == RenderMode.ScreenSpaceCamera || canvas.renderMode == RenderMode.WorldSpace)
        {
            p[0] = RectTransformUtility.WorldToScreenPoint(canvas.worldCamera, world[1]);
            p[1] = RectTransformUtility.WorldToScreenPoint(canvas.worldCamera, world[3]);
        }
        else

        {
            p[0] = RectTransformUtility.WorldToScreenPoint(null, world[1]);
            p[1] = RectTransformUtility.WorldToScreenPoint(null, world[3]);
        }
        // Flips y to a top-left origin; for example, with a Screen.height of 1080, screen corner
        // heights of 900 and 700 become 180 and 380, giving a Rect at y 180 with height 200.
        p[0].y = Screen.height - p[0].y;
        p[1].y = Screen.height - p[1].y;

        return new Rect(p[0], p[1] - p[0]);
    }
}

namespace CYDAVIK.DalneTia.MyRoom.UI
{
    public class SpendTicketsModal : Modal
    {
        public class SpendTicketsParameters : Parameters
        {
            public Sprite image;
            public string acceptButtonText;
            public string cancelButtonText;
            public string acceptAudioId;
            public string cancelAudioId;
            public int ticketCost;
            /// <summary>
            /// Defaults to empty, which Setup reports as an error.
            /// </summary>
            public string itemName = string.Empty;
        }

        public static readonly string PREFAB_NAME = "!PrefabsForBuildOnly/Modal/SpendTicketsModal";
        /// <summary>
        /// En dash placed before the item cost in the arithmetic line.
        /// </summary>
        private readonly static string NDASH = "–";

        /// <summary>
        /// The taller height fits the cost arithmetic layout, and the shorter one fits the
        /// balance-only layout.
        /// </summary>
        private static float SUFFICIENT_HEIGHT = 540;
        private static float INSUFFICIENT_HEIGHT = 500;

        /// <summary>
        /// These paths are relative to the modal's transform and must match the prefab hierarchy;
        /// on a mismatch, Find returns null.
        /// </summary>
        private static string TICKET_GROUP_PATH = "confirmPanel/panel/Content/MyTicketsGroup";
        private static string CONFIRM_MATH_PATH = "confirmPanel/panel/Content/ConfirmMath";
        private static string TICKET_STICKER_PATH = "confirmPanel/panel/Content/ItemGroup/ItemImage/TicketFrame/TicketPrice";
        private static string TICKET_GROUP_AMOUNT_PATH = "confirmPanel/panel/Content/MyTicketsGroup/MyTicketsDisplay";
        private static string TICKET_COUNT_PATH = "confirmPanel/panel/Content/ConfirmMath/MyTicketsCount";
        private static string ITEM_PURCHASE_PATH = "confirmPanel/panel/Content/ConfirmMath/ItemForPurchase";
        private static string ITEM_COST_PATH = "confirmPanel/panel/Content/ConfirmMath/ItemForPurchaseCount";
        private static string TICKETS_LEFT_PATH = "confirmPanel/panel/Content/ConfirmMath/TicketsLeftCount";


        public RectTransform Panel;
        [FormerlySerializedAs("m_image"), SerializeField] public Image image;

        /// <summary>
        /// Added at runtime by SetupButtons and unsubscribed in Cleanup.
        /// </summary>
        private PointerEventHandler cancelButtonHandler;
        private PointerEventHandler acceptButtonHandler;
        private PointerEventHandler closeButtonHandler;
        private PointerEventHandler blockerHandler;

        [FormerlySerializedAs("m_cancelButton"), SerializeField] protected TextMeshProButton cancelButton;
        [FormerlySerializedAs("m_closeButton"), SerializeField] protected Button closeButton;
        [FormerlySerializedAs("m_overlay"), SerializeField] protected GameObject overlay;


        protected GameObject ticketGroupGO;
        protected GameObject confirmMathGO;

        protected TextMeshProUGUI TicketPricePro;
        protected TextMeshProUGUI TicketGroupPro;
        protected TextMeshProUGUI TicketCountPro;
        protected TextMeshProUGUI ItemForPurchasePro;
        protected TextMeshProUGUI ItemTicketCostPro;
        protected TextMeshProUGUI TicketsLeftPro;

        private int userTicketAmount;
        private int itemTicketCost;
        private string itemName;
        private string acceptAudioId;
        private string cancelAudioId;

        public void Setup(SpendTicketsParameters parameters)
        {
            if (parameters.image != null)
            {
                image.sprite = parameters.image;
            }
            // An empty title clears the prefab text, while an empty message leaves the existing
            // text in place.
            if (!string.IsNullOrEmpty(parameters.m_title))
            {
                m_titlePro.SetText(parameters.m_title);
            }
            else
            {
                m_titlePro.text = string.Empty;
            }
            if (!string.IsNullOrEmpty(parameters.m_message))
            {
                m_messagePro.SetText(parameters.m_message);
            }
            // Without a name the field keeps its earlier value, which is null on a fresh modal,
            // and the arithmetic line shows that value.
            if (string.IsNullOrEmpty(parameters.itemName) == false)
            {
                itemName = parameters.itemName;
            }
            else
            {
                Debug.LogError("No item name specified for SpendTicketsModal");
            }

            SetupAudio(parameters.acceptAudioId, parameters.cancelAudioId);
            SetupButtons(parameters.m_acceptCallback, parameters.m_cancelCallback, parameters.acceptButtonText, parameters.cancelButtonText);
            // SetupTextBoxes has to run before the text fields below are written, because it
            // assigns them.
            SetupTextBoxes();

            // The balance is read once here and is not refreshed while the modal is open.
            userTicketAmount = UserDataManager.instance.GetCurrentUser().m_points.Value;
            itemTicketCost = parameters.ticketCost;
           

            // For example, a cost of 200 shows as 200T.
            TicketPricePro.SetText(string.Format("{0}T", itemTicketCost));
            // A cost equal to the balance counts as sufficient and leaves 0.
            if (itemTicketCost > userTicketAmount)
            {
                SetupInsufficientTickets();
            }
            else
            {
                SetupSufficientTickets();
            }
        }

        private void SetupSufficientTickets()
        {
            ticketGroupGO.SetActive(false);
            confirmMathGO.SetActive(true);

            // With 1500 tickets and a cost of 200, this layout shows 1,500, – 200 and 1,300; the
            // N0 format groups thousands according to the current culture.
            TicketCountPro.SetText(userTicketAmount.ToString("N0"));
            ItemForPurchasePro.SetText(itemName);
            ItemTicketCostPro.SetText(string.Format("{0} {1}", NDASH, itemTicketCost));
            TicketsLeftPro.SetText((userTicketAmount - itemTicketCost).ToString("N0"));     

            SetPanelHeight(SUFFICIENT_HEIGHT);
        }

        private void SetupInsufficientTickets()
        {
            confirmMathGO.SetActive(false);
            ticketGroupGO.SetActive(true);
            // Plain ToString, without the group separators used in the sufficient layout.
            TicketGroupPro.SetText(userTicketAmount.ToString());

            SetPanelHeight(INSUFFICIENT_HEIGHT);
        }

        private void SetupAudio(string acceptAudioId, string cancelAudioId)
        {
            // Empty ids leave the earlier value, so on a fresh modal the matching hold plays
            // nothing.
            if (!string.IsNullOrEmpty(acceptAudioId))
            {
                this.acceptAudioId = acceptAudioId;
            }
            if (!string.IsNullOrEmpty(cancelAudioId))
            {
                this.cancelAudioId = cancelAudioId;
            }
        }

        private void SetPanelHeight(float newHeight)
        {
            var sizeDelta = Panel.sizeDelta;
            // Only the height changes; the width keeps the value set in the prefab.
            Panel.sizeDelta = new Vector2(sizeDelta.x, newHeight);
        }

        private void SetupTextBoxes()
        {
            // Find(...).gameObject throws if the path is missing, unlike the helper below, which
            // logs and returns null.
            ticketGroupGO = transform.Find(TICKET_GROUP_PATH).gameObject;
            confirmMathGO = transform.Find(CONFIRM_MATH_PATH).gameObject;

            TicketPricePro = transform.FindObjectGetComponent<TextMeshProUGUI>(TICKET_STICKER_PATH); 
            TicketGroupPro = transform.FindObjectGetComponent<TextMeshProUGUI>(TICKET_GROUP_AMOUNT_PATH);
            TicketCountPro = transform.FindObjectGetComponent<TextMeshProUGUI>(TICKET_COUNT_PATH);
            ItemForPurchasePro = transform.FindObjectGetComponent<TextMeshProUGUI>(ITEM_PURCHASE_PATH);
            ItemTicketCostPro = transform.FindObjectGetComponent<TextMeshProUGUI>(ITEM_COST_PATH);
            TicketsLeftPro = transform.FindObjectGetComponent<TextMeshProUGUI>(TICKETS_LEFT_PATH);
        }

        private void SetupButtons(Action acceptCallback, Action cancelCallback, string acceptButtonText, string cancelButtonText)
        {
            // A null callback leaves Modal's existing Accept or Cancel in place.
            if (acceptCallback != null)
            {
                Accept = acceptCallback;
            }
            if (cancelCallback != null)
            {
                Cancel = cancelCallback;
            }

            // Each call adds another set of handler components to the buttons and the overlay.
            cancelButtonHandler = cancelButton.gameObject.AddComponent<PointerEventHandler>();
            acceptButtonHandler = m_acceptButton.gameObject.AddComponent<PointerEventHandler>();
            closeButtonHandler = closeButton.gameObject.AddComponent<PointerEventHandler>();
            blockerHandler = overlay.AddComponent<PointerEventHandler>();

            cancelButtonHandler.OnHoldAction += OnCancelHold;
            acceptButtonHandler.OnHoldAction += OnAcceptHold;
            // Accept is driven by the handler's tap, and the Button's onClick listener from Modal
            // is removed just below.
            acceptButtonHandler.OnTapAction += OnAcceptButton;

            //Remove Modal's handler
            m_acceptButton.onClick.RemoveListener(OnAcceptButton);

            cancelButtonHandler.OnTapAction += OnCancelButton;
            closeButtonHandler.OnTapAction += OnCancelButton;
            // Tapping the overlay cancels, just like the cancel and close buttons.
            blockerHandler.OnTapAction += OnCancelButton;

            if (!string.IsNullOrEmpty(acceptButtonText))
            {
                m_acceptButton.SetText(acceptButtonText);
            }
            if (!string.IsNullOrEmpty(cancelButtonText))
            {
                cancelButton.SetText(cancelButtonText);
            }

            // Size to the larger of the text field widths so that the buttons are the same shape
            Canvas.ForceUpdateCanvases();
            // The ForceUpdateCanvases call above lets the new labels resize the buttons before
            // their widths are read.
            RectTransform acceptButtonRectTransform = m_acceptButton.GetComponent<RectTransform>();
            RectTransform cancelButtonRectTransform = cancelButton.GetComponent<RectTransform>();

            if (acceptButtonRectTransform != null && cancelButtonRectTransform != null)
            {
                // For example, an accept button 220 wide and a cancel button 180 wide set cancel's
                // preferred width to 220; equal widths take the else branch and set accept to its
                // own width.
                if (acceptButtonRectTransform.sizeDelta.x > cancelButtonRectTransform.sizeDelta.x)
                {
                    LayoutElement cancelElement = cancelButtonRectTransform.gameObject.GetComponent<LayoutElement>();

                    if (cancelElement != null)                    
                        cancelElement.preferredWidth = acceptButtonRectTransform.sizeDelta.x;
                    
                }
                else
                {
                    LayoutElement acceptElement = acceptButtonRectTransform.gameObject.GetComponent<LayoutElement>();

                    if (acceptElement != null)
                        acceptElement.preferredWidth = cancelButtonRectTransform.sizeDelta.x;
                    
                }
            }
            
        }

        private void OnCancelHold()
        {
            if (!string.IsNullOrEmpty(cancelAudioId))
            {
                UnityAudioPlayerController.instance.PlaySoundById(cancelAudioId);
            }
        }

        private void OnAcceptHold()
        {
            if (!string.IsNullOrEmpty(acceptAudioId))
            {
                UnityAudioPlayerController.instance.PlaySoundById(acceptAudioId);
            }
        }

        private void Cleanup()
        {
            // Removes the tap and hold subscriptions made in SetupButtons; the handler components
            // stay on the buttons.
            cancelButtonHandler.OnTapAction -= OnCancelButton;
            cancelButtonHandler.OnHoldAction -= OnCancelHold;
            acceptButtonHandler.OnHoldAction -= OnAcceptHold;
            closeButtonHandler.OnTapAction -= OnCancelButton;
            blockerHandler.OnTapAction -= OnCancelButton;
        }

        public override void Close()
        {
            // Cleanup relies on SetupButtons having assigned the handler fields, which happens
            // only when Create received parameters.
            Cleanup();
            base.Close();
        }

        public static SpendTicketsModal Create(RectTransform parent, SpendTicketsParameters parameters)
        {
            // Resources.Load needs the prefab at PREFAB_NAME under a Resources folder; the as cast
            // gives null if the asset is not a GameObject.
            var prefab = Resources.Load(PREFAB_NAME) as GameObject;
            var go = Instantiate(prefab);
            var icb = go.GetComponent<SpendTicketsModal>();

            // Passing false keeps the prefab's local layout instead of its world position.
            go.transform.SetParent(parent, false);

            if (parameters != null)
            {
                icb.Setup(parameters);
            }

            // The modal is returned hidden, so the caller has to show it.
            icb.Hide();

            return icb;
        }
    }
}
