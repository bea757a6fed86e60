/*
 * Shows one offline activity tile. Init sets the icon and label, loads the activity's
 * ActivityInfoContainer from its info JSON, recolors lyric characters through an override map,
 * stores the media paths and hooks the child animated button. A click sends
 * OfflineActivityVideoBeginSC with the activity id, the video path and the lyrics; a hold plays
 * the sound file as rollover audio. OnDestroy unhooks both handlers.
 */
using System.Collections.Generic;
using System.IO;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.OfflineExperience.Data;
using static CYDAVIK.OfflineExperience.Data.DefaultOfflineActivitiesInfoJson;
using CYDAVIK.UnityAudio.V1;
using Newtonsoft.Json;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

using Video = CYDAVIK.Video.V1;

public class OfflineActivityDataContainer : MonoBehaviour, IOfflineActivityDataContainer
{
    #region constants

    private const string _pressedState = "Pressed";
    private const string _releasedState = "Release";

    #endregion constants

    #region inspector fields

    [SerializeField]
    private RawImage _activityIcon;

    [SerializeField]
    private TextMeshProUGUI _activityText;

    #endregion inspector fields

    #region private fields

    /// <summary>
    /// Found among the children in Init. When it is missing, neither click nor hold is hooked.
    /// </summary>
    private OfflineExperienceAnimatedButton _activityAnimatedButton;

    /// <summary>
    /// Deserialized from the info file in Init and returned by GetInfoContainer.
    /// </summary>
    private ActivityInfoContainer _activityInfoContainer;

    #endregion private fields

    #region public properties

    public string VideoPath { get; private set; }

    public string AudioPath { get; private set; }

    #endregion public properties

    #region public methods

    public void Init(Texture2D icon, string readout, string videoPath, string audioPath, string infoPath, Dictionary<int, int> lyricColorOverrides)
    {
        _activityIcon.texture = icon;
        _activityText.text = readout;
        _activityAnimatedButton = GetComponentInChildren<OfflineExperienceAnimatedButton>();

        // When the info file is missing, _activityInfoContainer stays unset; the lyric check
        // below skips it, but FireSynapseCommand dereferences it.
        if (File.Exists(infoPath))
        {
            var fileContents = File.ReadAllText(infoPath);
            _activityInfoContainer = JsonConvert.DeserializeObject<ActivityInfoContainer>(fileContents);
        }

        // Remaps in a single pass: with overrides {3: 7, 7: 1}, a character colored 3 becomes 7,
        // not 1, and colors not in the map stay as they are. The change affects only this
        // deserialized copy, which the click message later carries.
        if (lyricColorOverrides != null &&
            lyricColorOverrides.Count > 0 &&
            _activityInfoContainer != null &&
            _activityInfoContainer.m_contentInfo != null &&
            _activityInfoContainer.m_contentInfo.m_lyrics != null)
        {
            foreach (Video.MusicVideoLine line in _activityInfoContainer.m_contentInfo.m_lyrics.m_lines)
            {
                foreach (Video.MusicVideoWord word in line.m_words)
                {
                    foreach (Video.MusicVideoChar character in word.m_chars)
                    {
                        if (lyricColorOverrides.ContainsKey(character.m_color))
                        {
                            character.m_color = lyricColorOverrides[character.m_color];
                        }
                    }
                }
            }
        }

        VideoPath = videoPath;
        AudioPath = audioPath;

        // Both handlers are attached only when the button was found, and OnDestroy checks for the
        // same button before removing them.
        if (_activityAnimatedButton != null)
        {
            _activityAnimatedButton.OnClick += FireSynapseCommand;
            _activityAnimatedButton.OnHold += PlayRollOverAudio;
        }
    }

    public GameObject GetGameObject()
    {
        return this.gameObject;
    }
    public ActivityInfoContainer GetInfoContainer()
    {
        return _activityInfoContainer;
    }

    #endregion public methods

    #region private methods

    private void OnDestroy()
    {
        if (_activityAnimatedButton != null)
        {
            _activityAnimatedButton.OnClick -= FireSynapseCommand;
            _activityAnimatedButton.OnHold -= PlayRollOverAudio;
        }
    }

    private void FireSynapseCommand()
    {
        Transmitter.instance.Send<OfflineActivityVideoBeginSC>(new OfflineActivityVideoBeginSC(
          _activityInfoContainer.m_activityInfo.m_id,
          VideoPath,
          _activityInfoContainer.m_contentInfo.m_lyrics));
    }

    /// <summary>
    /// Plays nothing when no audio path is set.
    /// </summary>
    private void PlayRollOverAudio()
    {
        if (!string.IsNullOrEmpty(AudioPath))
        {
            var audioConfig = new SoundConfigParamObject
            {
                m_pathToClip = ("file://" + AudioPath),
                m_uniqueId = AudioPath.GetHashCode().ToString(),
                m_groupType = AudioGroupType.ROLLOVER_AUDIO
            };

            UnityAudioPlayerController.instance.PlaySound(audioConfig, null, null);
        }
    }

    #endregion private methods
}
