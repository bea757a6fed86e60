/*
 * Shows a banner with a markup-parsed title and body by activating _mainObj. Hide only deactivates
 * it, so the last texts stay in place until the next Show.
 */
using CYDAVIK.Assessments.V1.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace CYDAVIK.PA.V1.UI
{
    /// <summary>
    /// Notification banner showing a title and a body text
    /// </summary>
    public class BannerNotification : MonoBehaviour
    {
        [SerializeField]
        private Text _titleText;

        [SerializeField]
        private Text _bodyText;

        [SerializeField]
        private GameObject _mainObj;

        public void Show(string title, string body)
        {
            _titleText.text = title.ParseMarkup();
            _bodyText.text = body.ParseMarkup();
            _mainObj.SetActive(true);
        }

        public void Hide()
        {
            _mainObj.SetActive(false);
        }
    }
}
