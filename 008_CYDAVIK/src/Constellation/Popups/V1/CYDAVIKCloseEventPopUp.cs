using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Constellation.Utils.V1;

namespace Constellation.Popups.V1
{
    /// <summary>
    /// Popup that disables its buttons while closing and, when it is a
    /// persistent popup, restores their initial state when reopened.
    /// </summary>
    public class CYDAVIKCloseEventPopUp : CYDAVIKPopUp
    {
        /// <summary>
        /// Filled on first open with each button's enabled flag, so persistent popups can restore
        /// it after closing disables them.
        /// </summary>
        Dictionary<Button, bool> initialButtonsStateDictionary = null;

        // CYDAVIK Popup Method Overrides

        public override void OpenPopup()
        {
            base.OpenPopup();
            //set the button initial state
            if (initialButtonsStateDictionary == null)
            {
                // Only active children are found here, since the include-inactive overload is not
                // used.
                Button[] buttons = GetComponentsInChildren<Button>();
                initialButtonsStateDictionary = new Dictionary<Button, bool>(buttons.Length);
                foreach (Button b in buttons)
                {
                    initialButtonsStateDictionary[b] = b.enabled;
                }
            }
            //if it is a persistent popup, reset the initial button state before enabling
            else if (IsPersistentPopup)
            {
                foreach (KeyValuePair<Button, bool> kvp in initialButtonsStateDictionary)
                {
                    // Skips buttons destroyed since the state was captured.
                    if (kvp.Key != null)
                    {
                        kvp.Key.enabled = kvp.Value;
                    }
                }
            }
        }

        public override void ClosePopup()
        {
            base.ClosePopup();

            // Runs after base so buttons go dead for the whole close animation.
            DisableButtons();
        }

        void DisableButtons()
        {
            Button[] buttons = GetComponentsInChildren<Button>();
            foreach (Button b in buttons)
            {
                b.enabled = false;
            }
        }
    }
}
