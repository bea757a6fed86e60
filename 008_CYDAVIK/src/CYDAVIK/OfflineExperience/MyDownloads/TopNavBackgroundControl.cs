/*
 * Turns the animator's "isVisible" flag on while the scrolled content is away from its top
 * position (y below 1), and off at the top.
 */
namespace CYDAVIK.OfflineExperience.MyDownloads
{
    using UnityEngine;

    public class TopNavBackgroundControl : MonoBehaviour
    {
        public Animator topNavBackgroundAnimator;
        
        public void OnScrollContentValueChange(Vector2 change)
        {
            if (change.y < 1)
            {
                topNavBackgroundAnimator.SetBool("isVisible", true);
            }
            else
            {
                topNavBackgroundAnimator.SetBool("isVisible", false);
            }
        }
    }
}
