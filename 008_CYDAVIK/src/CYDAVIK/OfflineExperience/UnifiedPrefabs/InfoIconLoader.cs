/*
 * Turns six icon GameObjects on and off by enum value. The one-argument SetIcon clears all six
 * first, so only the chosen icon stays active. The two-argument overload changes just one icon and
 * leaves the rest as they are, which allows several icons to show at once. ClearIcons can also be
 * called alone to hide everything.
 */
using UnityEngine;

namespace CYDAVIK.OfflineExperience.UnifiedPrefabs
{
    public class InfoIconLoader : MonoBehaviour
    {
        [SerializeField] GameObject bookmarkIcon;
        [SerializeField] GameObject checkmarkIcon;
        [SerializeField] GameObject deleteIcon;
        [SerializeField] GameObject downloadIcon;
        [SerializeField] GameObject heartIcon;
        [SerializeField] GameObject rearrangeIcon;

        /// <summary>
        /// Each value has its own case in both SetIcon overloads. A new value also needs a field, a
        /// ClearIcons line and cases in both switches; otherwise no branch matches and nothing is
        /// shown for it.
        /// </summary>
        public enum InfoIcons
        {
            BOOKMARK,
            CHECKMARK,
            DELETE,
            DOWNLOAD,
            HEART,
            REARRANGE
        }

        public void ClearIcons()
        {
            bookmarkIcon.SetActive(false);
            checkmarkIcon.SetActive(false);
            deleteIcon.SetActive(false);
            downloadIcon.SetActive(false);
            heartIcon.SetActive(false);
            rearrangeIcon.SetActive(false);
        }

        public void SetIcon(InfoIcons icon)
        {
            // Clearing first is what makes this overload exclusive. A value that matches no case
            // leaves every icon hidden.
            ClearIcons();

            switch (icon)
            {
                case InfoIcons.BOOKMARK:
                    bookmarkIcon.SetActive(true);
                    break;
                case InfoIcons.CHECKMARK:
                    checkmarkIcon.SetActive(true);
                    break;
                case InfoIcons.DELETE:
                    deleteIcon.SetActive(true);
                    break;
                case InfoIcons.DOWNLOAD:
                    downloadIcon.SetActive(true);
                    break;
                case InfoIcons.HEART:
                    heartIcon.SetActive(true);
                    break;
                case InfoIcons.REARRANGE:
                    rearrangeIcon.SetActive(true);
                    break;
            }
        }

        /// <summary>
        /// Sets only the chosen icon's active state to `to` and skips clearing, so previously shown
        /// icons stay visible.
        /// </summary>
        public void SetIcon(InfoIcons icon, bool to)
        {
            switch (icon)
            {
                case InfoIcons.BOOKMARK:
                    bookmarkIcon.SetActive(to);
                    break;
                case InfoIcons.CHECKMARK:
                    checkmarkIcon.SetActive(to);
                    break;
                case InfoIcons.DELETE:
                    deleteIcon.SetActive(to);
                    break;
                case InfoIcons.DOWNLOAD:
                    downloadIcon.SetActive(to);
                    break;
                case InfoIcons.HEART:
                    heartIcon.SetActive(to);
                    break;
                case InfoIcons.REARRANGE:
                    rearrangeIcon.SetActive(to);
                    break;
            }
        }
    }
}
