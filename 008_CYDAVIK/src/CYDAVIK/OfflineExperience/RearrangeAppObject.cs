/*
 * Builds one app tile for the rearrange view from a prefab. Create instantiates it, adds this
 * component if it is missing and calls Init. Init sets the hidden name, the icon from Resources
 * and the label. RearrangeView later reads m_name from each tile in child order to build the saved
 * app order.
 */
using UnityEngine;
using UnityEngine.UI;

using TMPro;

namespace CYDAVIK.OfflineExperience
{
    public class RearrangeAppObject : MonoBehaviour
    {
        private static readonly string APP_OBJ_PREFAB_NAME = "Prefabs/RearrangeAppItem";

        [SerializeField]
        private Image m_iconImage;
        [SerializeField]
        private TextMeshProUGUI m_text;

        /// <summary>
        /// This name is not visual, used to differentiate the objecs on drag
        /// </summary>
        public string m_name;

        public static RearrangeAppObject Create(string p_name, string p_iconPath, string p_iconText)
        {
            GameObject obj = UnityEngine.Object.Instantiate(Resources.Load(APP_OBJ_PREFAB_NAME, typeof(GameObject))) as GameObject;
            if (obj.GetComponent<RearrangeAppObject>() == null)
            {
                obj.AddComponent<RearrangeAppObject>();
            }
            RearrangeAppObject item = obj.GetComponent<RearrangeAppObject>();
            item.Init(p_name, p_iconPath, p_iconText);
            return item;
        }

        /// <summary>
        /// RearrangeView passes the app's deep link as p_name, and that value is what gets saved as
        /// the order. If the icon path is not in Resources, the sprite becomes null.
        /// </summary>
        public void Init(string p_name, string p_iconPath, string p_iconText)
        {
            m_name = p_name;
            m_iconImage.sprite = Resources.Load<Sprite>(p_iconPath);
            m_text.text = p_iconText;
        }
    }
}
