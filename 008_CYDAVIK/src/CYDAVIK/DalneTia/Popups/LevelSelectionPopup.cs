/*
 * Shows a scrollable list of level rows in which at most one row is selected, and asks a web
 * service to move the user to the chosen level. InitAndShowWidow builds levelSelectionRows from
 * child objects named "Row<n>". Toggle events then highlight the picked row and show its confirm
 * button while clearing the others. Pressing a "Level<n>Button" shows the loading indicator and
 * sends the request. Its callback logs analytics and sends a navigation request, which this
 * popup's own HandleSC answers by closing. Numbers in row, toggle and button names are one-based
 * and shifted down by ROW_START_INDEX.
 */
using CYDAVIK.Analytics.V1;
using CYDAVIK.AppSession.V1;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.UI.V1;
using CYDAVIK.WebServices.V1;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace CYDAVIK.DalneTia.Popups
{
    /// <summary>
    /// Cached UI parts of one row, plus its zero-based position taken from the row's name.
    /// </summary>
    class LevelSelectionRow
    {
        public int index;
        public Button confirmationButton;
        public Toggle toggleButton;
        public Image backgroundImage;
    }

    public class LevelSelectionPopup : ELAWindow
    {
        private const string SCENE_URL = "/html5/abc/path_section";
        /// <summary>
        /// Subtracted from the numbers in row, toggle and button names to get zero-based list
        /// positions, so "Row1" maps to index 0.
        /// </summary>
        private const int ROW_START_INDEX = 1;

        /// <summary>
        /// Set once the rows are built, so OnEnable resets them only after InitLevelSelectionRow
        /// has run.
        /// </summary>
        private bool isInited = false;
        private List<LevelSelectionRow> levelSelectionRows = new List<LevelSelectionRow>();

        public override void InitAndShowWidow(string title, string message, string windowsStyle, Action<string> externalCallBack, List<string> lables, List<Texture2D> images, bool blockCollect = true)
        {
            base.InitAndShowWidow(title, message, windowsStyle, externalCallBack, lables, images, blockCollect);
            InitLevelSelectionRow();
            Transmitter.instance.Send(new ValidateSC());
        }

        private void OnEnable()
        {
            // The listener follows the enabled state, so navigation requests close the popup only
            // while it is active.
            Transmitter.instance.AddListener<NavigationEventRequestedSC>(HandleSC);
            // When the popup is enabled again after initialization, any earlier selection is
            // cleared, so no row starts checked or with a visible confirm button.
            if (isInited)
            {
                DisableAllToggle();
                DisableAllConfirmationButton();
            }
        }

        private void OnDisable()
        {
            Transmitter.instance.RemoveListener<NavigationEventRequestedSC>(HandleSC);
        }

        private void Start()
        {
            Transmitter.instance.Send(new HideAllMessageWindowsSC(this));
        }

        private void InitLevelSelectionRow()
        {
            // The prefab must contain this exact hierarchy path, because Find returns null when it
            // is absent.
            Transform content = transform.Find("Content/UIPanel/PopUp/Scroll View/Viewport/Content");
            foreach (Transform row in content)
            {
                // Only children whose names contain "Row" become rows, and the rest of the name
                // must parse as an integer. For example, "Row3" gives index 3 - 1 = 2, while a
                // non-numeric remainder makes int.Parse throw.
                if (row.name.Contains("Row"))
                {
                    LevelSelectionRow levelSelectionRow = new LevelSelectionRow();
                    levelSelectionRow.index = int.Parse(row.name.Replace("Row", string.Empty)) - ROW_START_INDEX;
                    // GetComponentInChildren with true searches the row and all its descendants,
                    // inactive ones included, and returns the first match. The highlight is
                    // therefore whichever Image that search reaches first.
                    levelSelectionRow.backgroundImage = row.transform.GetComponentInChildren<Image>(true);
                    levelSelectionRow.toggleButton = row.transform.GetComponentInChildren<Toggle>(true);
                    levelSelectionRow.confirmationButton = row.transform.GetComponentInChildren<Button>(true);
                    levelSelectionRows.Add(levelSelectionRow);
                }
            }
            // Rows start with every toggle off and every confirm button hidden.
            isInited = true;
            DisableAllToggle();
            DisableAllConfirmationButton();
        }

        /// <summary>
        /// Turns on the row's highlight by activating the GameObject of its background image. An
        /// index at or past the row count is logged and ignored.
        /// </summary>
        private void EnableRowHighlighting(int index)
        {
            if (index >= levelSelectionRows.Count)
            {
                Debug.LogError("Index is out of the range of the rows");
                return;
            }
            if (levelSelectionRows[index].backgroundImage != null)
            {
                levelSelectionRows[index].backgroundImage.gameObject.SetActive(true);
            }
            else
            {
                Debug.LogError("Image component is null");
            }
        }

        /// <summary>
        /// Counterpart of EnableRowHighlighting that deactivates the highlight image, with the same
        /// checks.
        /// </summary>
        private void DisableRowHighlighting(int index)
        {
            if (index >= levelSelectionRows.Count)
            {
                Debug.LogError("Index is out of the range of the rows");
                return;
            }
            if (levelSelectionRows[index].backgroundImage != null)
            {
                levelSelectionRows[index].backgroundImage.gameObject.SetActive(false);
            }
            else
            {
                Debug.LogError("Image component is null");
            }
        }

        /// <summary>
        /// Shows the row's confirm button by activating its GameObject.
        /// DisableRowConfirmationButton below hides it again with the same checks.
        /// </summary>
        private void EnableRowConfirmationButton(int index)
        {
            if (index >= levelSelectionRows.Count)
            {
                Debug.LogError("Index is out of the range of the rows");
                return;
            }
            if (levelSelectionRows[index].confirmationButton != null)
            {
                levelSelectionRows[index].confirmationButton.gameObject.SetActive(true);
            }
            else
            {
                Debug.LogError("Button component is null");
            }
        }

        private void DisableRowConfirmationButton(int index)
        {
            if (index >= levelSelectionRows.Count)
            {
                Debug.LogError("Index is out of the range of the rows");
                return;
            }
            if (levelSelectionRows[index].confirmationButton != null)
            {
                levelSelectionRows[index].confirmationButton.gameObject.SetActive(false);
            }
            else
            {
                Debug.LogError("Button component is null");
            }
        }

        /// <summary>
        /// Unchecks every toggle except the given one, which keeps the single-selection rule.
        /// Setting isOn on a Unity Toggle raises its onValueChanged whenever the value actually
        /// changes.
        /// </summary>
        private void DisableAllToggleExcept(int index)
        {
            if (index >= levelSelectionRows.Count)
            {
                Debug.LogError("Index is out of the range of the rows");
                return;
            }

            for (int i = 0; i < levelSelectionRows.Count; i++)
            {
                if (i != index)
                {
                    if (levelSelectionRows[i].toggleButton != null)
                    {
                        levelSelectionRows[i].toggleButton.isOn = false;
                    }
                }
            }
        }

        /// <summary>
        /// Unchecks all toggles without touching highlights, which are switched only by the toggle
        /// handler.
        /// </summary>
        private void DisableAllToggle()
        {
            for (int i = 0; i < levelSelectionRows.Count; i++)
            {
                if (levelSelectionRows[i].toggleButton != null)
                {
                    levelSelectionRows[i].toggleButton.isOn = false;
                }
            }
        }

        private void DisableAllConfirmationButton()
        {
            for (int i = 0; i < levelSelectionRows.Count; i++)
            {
                if (levelSelectionRows[i].confirmationButton != null)
                {
                    levelSelectionRows[i].confirmationButton.gameObject.SetActive(false);
                }
            }
        }

        #region WindowHandling 

        public override void OnWindowButtonPressed(string buttonName)
        {
            // Button names follow "Level<n>Button". For "Level3Button", rowIndex is 3 and
            // levelIndex is 2, and the request argument becomes "[3]".
            if (buttonName.StartsWith("Level"))
            {
                string index = buttonName.Replace("Level", string.Empty).Replace("Button", string.Empty);
                int rowIndex = int.Parse(index);
                int levelIndex = rowIndex - ROW_START_INDEX;
                LoadingIndicatorHandler.instance.ShowProgressIndicator(true);
                Dictionary<string, string> dictionary = new Dictionary<string, string>();
                // levelIndex + 1 undoes the ROW_START_INDEX shift, so the endpoint receives the
                // same one-based number the button name carries. LevelSelectionConfirmed receives
                // the response.
                dictionary.Add("arguments", "[" + (levelIndex + 1) + "]");
                WebServicesWrapper.instance.ApiRequestWithEndpoint<CYDAVIKWebServicesResponse<WebServices.V1.Payload>>("user_jump_to_path_level", dictionary, LevelSelectionConfirmed, null, null, 2);
            }
            else
            {
                switch (buttonName)
                {
                    case ("CloseButton"):
                        break;
                }
            }
            // The base handler runs for every button, Level buttons included, after any request
            // above has been sent.
            base.OnWindowButtonPressed(buttonName);
        }

        /// <summary>
        /// Error responses are only logged by their code. The analytics event and the navigation to
        /// SCENE_URL follow for every response, failed or not, and that navigation request also
        /// reaches this popup's HandleSC.
        /// </summary>
        private void LevelSelectionConfirmed(CYDAVIKWebServicesResponse<WebServices.V1.Payload> p_response)
        {
            if (p_response != null && p_response.m_success == false &&
                p_response.m_payload != null && p_response.m_payload.m_error != null)
            {
                switch (p_response.m_payload.m_error.m_code)
                {
                    case (int)ApiErrorCodes.INVALID_COUNTRY_CODE:
                        Debug.LogError("Invalid country code found.");
                        break;
                    case (int)ApiErrorCodes.INVALID_PATH_LEVEL:
                        Debug.LogError("Invalid path level found.");
                        break;
                    default:
                        Debug.LogError("unknow error");
                        break;
                }
            }
            AnalyticsReceiver.instance.LogEvent(new CustomAnalyticsEvent("@cnLevelSelect:startLevel"));
            NavigationEventRequestedSC command = new NavigationEventRequestedSC(SCENE_URL, new Dictionary<string, string>(), false);
            Transmitter.instance.Send(command);
        }

        public override void OnWindowToggleChanged(string toggleName, bool toggleValue)
        {
            // Toggle names follow "Level<n>Toggle", so "Level2Toggle" maps to levelIndex 1.
            // Turning a toggle on clears the others first, then highlights its row and shows the
            // confirm button. Turning it off hides both again.
            if (toggleName.StartsWith("Level"))
            {
                string index = toggleName.Replace("Level", string.Empty).Replace("Toggle", string.Empty);
                int rowIndex = int.Parse(index);
                int levelIndex = rowIndex - ROW_START_INDEX;
                if (toggleValue)
                {
                    DisableAllToggleExcept(levelIndex);
                    EnableRowHighlighting(levelIndex);
                    EnableRowConfirmationButton(levelIndex);
                    AnalyticsReceiver.instance.LogEvent(new CustomAnalyticsEvent("@cnLevelSelect:selectLevel"));
                }
                else
                {
                    DisableRowHighlighting(levelIndex);
                    DisableRowConfirmationButton(levelIndex);
                }
            }
        }

        public override void HandleNativeBackButtonPressed()
        {
            base.HandleNativeBackButtonPressed();
        }

        public override void OnBlockerPressed()
        {
            base.OnBlockerPressed();
        }

        #endregion


        #region MessageHandling

        /// <summary>
        /// Any navigation request, including the one LevelSelectionConfirmed sends, announces that
        /// all popups are destroyed and closes this window.
        /// </summary>
        public void HandleSC(NavigationEventRequestedSC command)
        {
            Transmitter.instance.Send(new AllPopupsDestroyedSC());
            CloseWindow();
        }

        #endregion
    }
}
