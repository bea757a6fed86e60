/*
 * Holds the settings for one sound: flags, mixer group, volume, pitch, delay, clip path or clip,
 * localization data and callbacks. The fields with JsonProperty names map to snake_case JSON keys
 * through Newtonsoft.Json. New instances come from the parameter constructor, the empty
 * constructor with field initializers, or Copy. Equality and hashing use only the unique id and
 * the clip path, so these objects can serve as dictionary or set keys even when their other
 * settings differ.
 */
using System;
using CYDAVIK.Core.V1.Utils;
using UnityEngine;
using Newtonsoft.Json;

namespace CYDAVIK.UnityAudio.V1
{
    /// <summary>
    /// Field initializers give an empty instance its defaults: play on awake on, MASTER group, and
    /// volume and pitch of 1. The empty constructor keeps these values.
    /// </summary>
    [System.Serializable]
    public class SoundConfigParamObject
    {
        [JsonProperty("is_streamed")]
        public bool m_isStreamed;

        [JsonProperty("is_looped")]
        public bool m_isLooped;

        [JsonProperty("is_play_on_awake")]
        public bool m_isPlayOnAwake = true;

        [JsonProperty("destroy_after_playing")]
        public bool m_destroyAfterPlaying;

        [JsonProperty("is_keep_alive")]
        public bool m_isKeepAlive;

        [JsonProperty("is_played_through_scene_load")]
        public bool m_isPlayedThroughSceneLoad;

        [JsonProperty("is_play_on_load")]
        public bool m_isPlayOnLoad;

        /// <summary>
        /// This field is internal, but its JsonProperty attribute still puts it in Newtonsoft.Json
        /// reads and writes.
        /// </summary>
        [JsonProperty("stopped_during_download")]
        internal bool m_stoppedDuringDownload;

        [JsonProperty("group_type")]
        public AudioGroupType m_groupType = AudioGroupType.MASTER;

        [JsonProperty("volume")]
        public float m_volume = 1f;

        [JsonProperty("pitch")]
        public float m_pitch = 1f;

        [JsonProperty("delay")]
        public float m_delay;

        [JsonProperty("unique_id")]
        public string m_uniqueId;

        [JsonProperty("localized_key")]
        public string m_localizedKey;

        [JsonProperty("is_localized")]
        public bool m_isLocalized;

        [JsonProperty("localization_context")]
        public string m_localizationContext;

        // not serializable
        public string m_pathToClip;
        /// <summary>
        /// This field and the fields below it have no JsonProperty name.
        /// </summary>
        public string m_tag;
        public bool m_playOneShot = false;

        /// <summary>
        /// This auto-property is copied by Copy, but no constructor parameter sets it.
        /// </summary>
        public bool ignoreDuplication
        {
            get;
            set;
        }

        /// <summary>
        /// Copy carries over the references held by this field and the delegates below it, so a
        /// copy shares the same clip and callbacks as its source.
        /// </summary>
        public AudioClip m_clip = null;
        public Sound2D.SoundFinishedPlaying m_finishedPlayingCallback;
        public Sound2D.SoundStoppedPlaying m_stoppedPlayingCallback;
        public Sound2D.SoundDownloadProgress m_downloadProgressCallback;

        public bool m_localizable = false;
        public Language m_language;

        public SoundConfigParamObject() { }

        /// <summary>
        /// Only the settings named in the parameters are set here. Play-on-load, delay, the
        /// localization fields, the download progress callback and the clip keep their defaults:
        /// false, 0 or null.
        /// </summary>
        public SoundConfigParamObject(string pathToClip, string uniqueId = null, string tag = null,
				bool isStreamed = false, bool isLooped = false, bool isPlayOnAwake = true, bool destroyAfterPlaying = false, bool isKeepAlive = false,
				bool isPlayedThroughSceneLoad = false, AudioGroupType groupType = AudioGroupType.MASTER,
				float volume = 1f, float pitch = 1f, Sound2D.SoundFinishedPlaying finishedPlayingCallback = null ,
                Sound2D.SoundStoppedPlaying stoppedPlayingCallback = null)
        {
            m_isStreamed = isStreamed;
            m_isLooped = isLooped;
            m_isPlayOnAwake = isPlayOnAwake;
            m_destroyAfterPlaying = destroyAfterPlaying;
            m_isKeepAlive = isKeepAlive;

            m_isPlayedThroughSceneLoad = isPlayedThroughSceneLoad;

            m_groupType = groupType;
            m_volume = volume;
            m_pitch = pitch;
            m_uniqueId = uniqueId;

            m_pathToClip = pathToClip;

            m_finishedPlayingCallback = finishedPlayingCallback;
            m_stoppedPlayingCallback = stoppedPlayingCallback;
            m_tag = tag;
        }

        /// <summary>
        /// Creates a new Sound Config Param Object with the same proprties
        /// </summary>
        public SoundConfigParamObject Copy()
        {
            // Each field and the property are copied one by one. Fields added to the class later
            // must be added here too, or copies will hold the default value for them.
            return new SoundConfigParamObject()
            {
                m_isStreamed = m_isStreamed,
                m_isLooped = m_isLooped,
                m_isPlayOnAwake = m_isPlayOnAwake,
                m_destroyAfterPlaying = m_destroyAfterPlaying,
                m_isKeepAlive = m_isKeepAlive,

                m_isPlayedThroughSceneLoad = m_isPlayedThroughSceneLoad,
                m_isPlayOnLoad = m_isPlayOnLoad,
                m_stoppedDuringDownload = m_stoppedDuringDownload,
                m_groupType = m_groupType,
                m_volume = m_volume,
                m_pitch = m_pitch,
                m_delay = m_delay,
                m_uniqueId = m_uniqueId,
                m_localizedKey = m_localizedKey,
                m_isLocalized = m_isLocalized,
                m_localizationContext = m_localizationContext,

                m_pathToClip = m_pathToClip,
                m_tag = m_tag,
                m_playOneShot = m_playOneShot,

                ignoreDuplication = ignoreDuplication,

                m_clip = m_clip,
                m_finishedPlayingCallback = m_finishedPlayingCallback,
                m_stoppedPlayingCallback = m_stoppedPlayingCallback,
                m_downloadProgressCallback = m_downloadProgressCallback,

                m_localizable = m_localizable,
                m_language = m_language
            };
        }

        /// <summary>
        /// Returns false for null or for any object that is not a SoundConfigParamObject.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }
            SoundConfigParamObject param = obj as SoundConfigParamObject;
            if (param == null)
            {
                return false;
            }
            // The unique id and the clip path are joined into one key, and a null part adds
            // nothing to it. For example, two configs with id "a" and path "x/y" are equal even if
            // their volumes differ.
            string thisString = this.m_uniqueId + string.Empty + this.m_pathToClip;
            string objString = param.m_uniqueId + string.Empty + param.m_pathToClip;
            if (thisString.Equals(objString))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Hashes the same joined key that Equals compares, so objects that are equal always
        /// produce the same hash code.
        /// </summary>
        public override int GetHashCode()
        {
            return (this.m_uniqueId + string.Empty + this.m_pathToClip).GetHashCode();
        }
    }
}
