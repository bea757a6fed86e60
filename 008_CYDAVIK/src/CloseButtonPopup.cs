/*
 * Window that plays an audio clip when opened with arguments: the first argument is taken as a
 * key, appended to the CDN content root and handed to the audio player.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System.Collections.Generic;
using CYDAVIK.WebServices.V1;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.UnityAudio.V1;

public class CloseButtonPopup : ELAWindow
{
    private string m_audioKey;

    public override void HandleArguments(List<object> arguments)
    {
        base.HandleArguments(arguments);
        if (arguments != null && arguments.Count > 0)
        {
            // A non-string first argument becomes null through as, leaving the URL as the bare
            // root.
            m_audioKey = arguments[0] as string;
            PlaySound();
        }
    }

    private void PlaySound()
    {
        // Root and key are joined with no separator, so any slash between them comes from the root
        // or the key.
        string fullAudioPath = string.Format("{0}{1}",
                                    WebServicesWrapper.instance.GetDomainWithKey(ServicesWrapperBase.DomainKey.CdnContentRootUrl), m_audioKey);
                                    
        SoundConfigParamObject soundConfig = new SoundConfigParamObject(
            fullAudioPath);
        UnityAudioPlayerController.instance.PlaySound(soundConfig);
    }
}
