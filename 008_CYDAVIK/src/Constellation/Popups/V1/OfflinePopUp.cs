/*
 * A generic single-button popup that ignores the native back button, so it closes only through its
 * button.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using CYDAVIK.Core.V1.Settings;

namespace Constellation.Popups.V1
{
    public class OfflinePopUp : GenericSingleButtonPopUp
    {
        //Block back button press
        public override void HandleSC(NativeBackButtonPressedSC command)
        {
        }
    }
}
