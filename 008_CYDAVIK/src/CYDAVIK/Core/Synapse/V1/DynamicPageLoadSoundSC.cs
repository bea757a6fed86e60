/*
 * Synapse command carrying a button key and an asset key; the shown handlers send their game
 * object name and a sound key.
 */
using UnityEngine;

namespace CYDAVIK.Core.Synapse.V1
{
    public class DynamicPageLoadSoundSC : SynapseCommand
    {
        public string m_buttonKey;
        public string m_assetKey;

        public DynamicPageLoadSoundSC(string buttonKey, string assetKey)
        {
            m_buttonKey = buttonKey;
            m_assetKey = assetKey;
        }

    }
}
