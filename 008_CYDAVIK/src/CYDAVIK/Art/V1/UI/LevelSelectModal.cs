/*
 * A modal shell for level selection with a cancel button and a preview image. Its parameters add a
 * prefab name and a texture, and Awake hooks cancel to the inherited OnCancelButton.
 */
using CYDAVIK.Core.V1.Settings;
using CYDAVIK.Core.V1.UI;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace CYDAVIK.Art.V1.UI
{
    public class LevelSelectModal : Modal
    {
        public static readonly string PREFAB_NAME = "LevelSelectModal";

        [SerializeField] protected TextButton m_cancelButton;
        [SerializeField] protected Image m_previewImage;

        public new class LevelSelectModalParameters : Modal.Parameters
        {
            public string m_prefabName;
            public Texture2D m_image;
        }

        protected override void Awake()
        {
            base.Awake();

            m_cancelButton.onClick.AddListener(OnCancelButton);
        }
    }
}
