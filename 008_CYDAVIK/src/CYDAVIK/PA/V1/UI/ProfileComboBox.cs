/*
 * Dropdown of profile items loaded from a Resources prefab. The control button toggles its
 * listener between Open and Close, and each one animates the item list's parent container on the Y
 * scale with DOTween over m_openTime. The isInAction flag drops clicks while a tween is running,
 * and the deselect panel is active only while the list is fully open.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace CYDAVIK.PA.V1.UI
{
    public class ProfileComboBox : ComboBox<ProfileComboboxItemData,ProfileComboBoxItem>
    {
        /// <summary>
        /// True while an open or close tween is running. Open and Close return early while it is
        /// set.
        /// </summary>
        private bool isInAction = false;

        public static readonly string PREFAB_PATH = "ProfileComboBox";
        [SerializeField] GameObject m_deselectPanel;

        private void Awake()
        {
        }

        /// <summary>
        /// Returns null when the prefab or its component can't be loaded. Passing false to
        /// SetParent keeps the prefab's local layout.
        /// </summary>
        public static ProfileComboBox Create(Transform parent)
        {
            ProfileComboBox comboBox = Create();
            if (comboBox == null)
                return null;

            comboBox.transform.SetParent(parent, false);
            return comboBox;
        }

        public static ProfileComboBox Create()
        {
            GameObject item = Resources.Load(PREFAB_PATH) as GameObject;
            if (item == null)
            {
                Debug.LogError("Can't load prefab from path " + PREFAB_PATH);
                return null;
            }

            GameObject obj = Instantiate(item);
            ProfileComboBox comboBox = obj.GetComponent<ProfileComboBox>();
            if (comboBox == null)
            {
                Debug.LogError("Prefab loaded from " + PREFAB_PATH + " doesn't contain ComboBox component");
                return null;
            }

            // When the prefab has no value item, one is created from the item prefab and disabled,
            // so it only displays the current value.
            if (comboBox.m_valueItem == null)
            {
                comboBox.m_valueItem = Instantiate(comboBox.m_itemPrefab);
                comboBox.m_valueItem.transform.SetParent(comboBox.m_valueItemContainer, false);
                comboBox.m_valueItem.isEnabled = false;
            }

            return comboBox;
        }

        protected override void Start()
        {
            // The items live under the parent of m_ItemContainer, so that parent is what is
            // hidden, shown and scaled.
            m_ItemContainer.transform.parent.gameObject.SetActive(false);
            
            if (m_valueItem != null)
            {
                m_valueItem.isEnabled = false;
            }
            

            // Only Open is registered here. Open and Close swap listeners, so each click
            // alternates between the two.
            m_ControlBtn.onClick.AddListener(Open);

            if (m_deselectPanel != null)
            {
                m_deselectPanel.SetActive(false);
            }
                
        }

        public override void Open()
        {
            if (isInAction)
                return;
            isInAction = true;
            m_ControlBtn.onClick.RemoveListener(Open);
            m_ControlBtn.onClick.AddListener(Close);

            var containerTransform = m_ItemContainer.transform.parent;
            containerTransform.gameObject.SetActive(true);

            // Scale Y starts at 0 and grows to 1. For example, with m_openTime 0.3 the list
            // unfolds over 0.3 seconds.
            containerTransform.localScale = new Vector3(1,0,1);
            var scaleTween = containerTransform.DOScaleY(1, m_openTime);
            scaleTween.OnComplete(() =>
            {
                isInAction = false;
                if (m_deselectPanel != null)
                {
                    // The deselect panel appears only after the open tween ends, so it can't be
                    // clicked mid-animation.
                    m_deselectPanel.SetActive(true);
                }
            });
            
            // Rotates the control's graphic by 90 degrees. Close turns it back by -90, and the
            // listener swap keeps the two calls alternating.
            m_ControlBtn.targetGraphic.rectTransform.Rotate(0,0,90);

            isCloseNeeded = true;
        }

        public override void Close()
        {
            if (isInAction)
                return;
            isInAction = true;
            m_ControlBtn.onClick.RemoveListener(Close);
            m_ControlBtn.onClick.AddListener(Open);
            
            // The deselect panel is hidden at once, before the shrink tween starts.
            if (m_deselectPanel != null)
            {
                m_deselectPanel.SetActive(false);
            }
            var containerTransform = m_ItemContainer.transform.parent;
            
            var scaleTween = containerTransform.DOScaleY(0, m_openTime);
            scaleTween.OnComplete(() =>
            {
                // The container is deactivated only once the shrink completes, so it stays visible
                // while it animates.
                containerTransform.gameObject.SetActive(false);
                isInAction = false;
            });

            m_ControlBtn.targetGraphic.rectTransform.Rotate(0,0,-90);
        }
    }
}
