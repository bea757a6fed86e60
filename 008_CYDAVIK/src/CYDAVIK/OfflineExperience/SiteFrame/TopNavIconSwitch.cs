/*
 * Plays "Shrink" on the previously selected top-nav button and "Grow" on the chosen one, then
 * remembers the chosen index.
 */
using UnityEngine;


namespace CYDAVIK.OfflineExperience.SiteFrame
{
    public class TopNavIconSwitch : MonoBehaviour
    {
        public Animator[] topNavButtonAnimators;

        /// <summary>
        /// Defaults to 0, so the first animator counts as selected before any call.
        /// </summary>
        int currentSelectedButton;
        
        public void SetNavIcon(int index)
        {
            if (index == currentSelectedButton)
                return;

            topNavButtonAnimators[currentSelectedButton].SetTrigger("Shrink");
            topNavButtonAnimators[index].SetTrigger("Grow");

            currentSelectedButton = index;
        }
    }
}
