/*
 * Handles deep-link messages that start with "userzoom" by passing the whole string to
 * UserzoomSDK.instance.LaunchInvitationLink; null and other messages return false.
 */
using UnityEngine;
using CYDAVIK.Deeplink.V1;

namespace ELA.DeepLink
{
    public class ELADeepLinkReceiver : DeepLinkReceiver
    {
        protected override bool TryParseAppSpecificMessage(string messageJSON)
        {
            if (messageJSON != null && 
                messageJSON.StartsWith("userzoom"))
            {
                UserzoomSDK.instance.LaunchInvitationLink(messageJSON);
                return true;
            }
            return false;
        }
    }
}
