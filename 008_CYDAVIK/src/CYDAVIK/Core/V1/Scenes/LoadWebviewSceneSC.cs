/*
 * Command carrying a scene name that is set only at construction and an optional OnComplete
 * callback; ReverseThisCommand does nothing.
 */
using CYDAVIK.Core.Synapse.V1;
using System;

namespace CYDAVIK.Core.V1.Scenes
{
    public class LoadWebviewSceneSC : SynapseCommand
    {
        public string sceneName { get; private set; }

        public System.Action OnComplete;

        public LoadWebviewSceneSC(string sceneName) {
            this.sceneName = sceneName;
        }

        public void ReverseThisCommand() { }
    }
}
