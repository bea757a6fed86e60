using System.Collections.Generic;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.UnityAudio.V1;
using UnityEngine;
using Xunit;

namespace CYDAVIK.Tests.Books
{
    public class AudioServiceTests
    {
        public AudioServiceTests()
        {
            EngineLoop.Reset();
        }

        [Fact]
        public void SoundsLoadFromResourcesAndNavigationReleasesAllButKeptAliveOnes()
        {
            var go = new GameObject("Audio");
            go.AddComponent<Sound2dChannelController>();
            UnityAudioPlayerController audio = go.AddComponent<UnityAudioPlayerController>();
            audio.PreloadSound(new SoundConfigParamObject { m_pathToClip = "Audio/kept", m_uniqueId = "kept", m_isKeepAlive = true, m_isPlayOnAwake = false });
            audio.PreloadSound(new SoundConfigParamObject { m_pathToClip = "Audio/dropped", m_uniqueId = "dropped", m_isPlayOnAwake = false });

            Assert.True(EngineLoop.RunUntil(() => audio.IsSoundReady("kept") && audio.IsSoundReady("dropped"), 100));

            Transmitter.instance.Send(new NavigationEventRequestedSC("SceneB", new Dictionary<string, string>()));
            EngineLoop.RunFrames(2);

            Assert.True(audio.IsSoundReady("kept"));
            Assert.False(audio.IsSoundReady("dropped"));
        }
    }
}
