/*
 * Click action that broadcasts a NativeBackButtonPressedSC through the Transmitter. DDPSButton
 * also uses this type to choose the back-button color block.
 */
using UnityEngine;
using Newtonsoft.Json;
using CYDAVIK.Core.Synapse.V1;

namespace CYDAVIK.DDPS
{
    [System.Serializable]
    public class DDPSNativeBack : DDPSClickAction
    {
        public override void OnClick()
        {
            Transmitter.instance.Send<NativeBackButtonPressedSC>(new NativeBackButtonPressedSC());
        }
    }
}
