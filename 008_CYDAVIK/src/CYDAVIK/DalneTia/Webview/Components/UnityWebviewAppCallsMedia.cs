using System.Collections;
using System;
using System.Collections.Generic;
using UnityEngine;
using CYDAVIK.Core.V1.DeviceUtils.SoundRecorder;
using CYDAVIK.Core.V1.Settings;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.Core.V1.Scenes;
using CYDAVIK.UI.V1;
using CYDAVIK.UnityAudio.V1;
using CYDAVIK.DalneTia.Activities.V1;
using CYDAVIK.WebServices.V1;
using Newtonsoft.Json;

namespace CYDAVIK.DalneTia.Webview.Components {
    /// <summary>
    /// Handles all Unity app calls related to Media interactions
    /// </summary>
    public class UnityWebviewAppCallsMedia : MonoBehaviour {

        // REST endpoints for setting data
        private const string SET_CARD_AUDIO_ENDPOINT = "user_set_card_audio";
        private const string SET_ACTIVITY_AUDIO_ENDPOINT = "user_set_activity_audio";

        // REST endpoints for getting data
        private const string GET_ACTIVITY_AUDIO_ENDPOINT = "user_get_activity_audio";
        private const string GET_CARD_AUDIO_ENDPOINT = "user_get_card_audio";

        private const string WEBVIEW_AUDIO_TAG = "Webview";
        private const string AUDIO_RECORDING_SAVE_LOCATION = "";

        #region Class Data Members

        private WebviewEventDispatcher m_WebviewEventDispatcher;
        private UnityAudioPlayerController m_audioController;
        private IEnumerator m_audioPosition;
        private bool m_isLoaded = false;

        //Set video variable
        private GameObject m_videoPlayer;
        private string m_activity_jsonObject;

        private int m_videoId;
        public int videoId {
            get {
                return m_videoId;
            }
        }

        private long m_gameResultId;
        public long gameResultId {
            get {
                return m_gameResultId;
            }
            set {
                m_gameResultId = value;
            }
        }
            

        private string m_videoUrl;
        public string videoUrl {
            get {
                return m_videoUrl;
            }
            set {
                m_videoUrl = value;
            }
        }            

        public VideoPlayerController m_videoPlayerController { get; private set; }

        private bool b_back_webview = false;

        private bool m_playedAgain = false;
        public bool playedAgain {
            get {
                return m_playedAgain;
            }
        }

        private float m_percent;
        public float percent {
            get {
                return m_percent;
            }
        }

        private RecorderTake m_recordedTake;
        private string m_activityType;  // "card", "activity", or null, and it indicates to upload to the card API or the activity API

        private startAudioRecording m_startAudioRecording;

        private getAudioRecording m_getRecordData;

        #endregion Class Data Members


        #region MonoBehaviour Overrides

        protected virtual void Awake() {
            Transmitter.instance.AddListener<NavigationEventHandledSC>(HandleSC);
            Transmitter.instance.AddListener<WebviewToggleTranslationSC>(HandleSC);
        }

        protected virtual void OnDestroy() {
            Transmitter.instance.RemoveListener<NavigationEventHandledSC>(HandleSC);
            Transmitter.instance.RemoveListener<WebviewToggleTranslationSC>(HandleSC);
        }

        #endregion MonoBehaviour Overrides


        #region Class Implementation
                
        void Start () {
            m_WebviewEventDispatcher = gameObject.GetComponent<WebviewEventDispatcher>();
            m_audioController = UnityAudioPlayerController.instance;

            m_videoPlayerController = new VideoPlayerController();

            if (RecorderController.Instance != null) {
                RecorderController.Instance.OnStopRecording += OnRecordingStopped;
                RecorderController.Instance.OnStopPlayback += OnAudioPlaybackDone;
            }
        }


        #region JSON Bridge Call Methods

        /// <summary>
        /// Sent for audio. Adds a sound to the array of sounds using the ID from the payload.
        /// </summary>
        /// <param name="jsonUnityCall">The Json call string.</param>
        public void AddAudio (string jsonUnityCall) {
            addSound audioCall = JsonConvert.DeserializeObject<addSound>(jsonUnityCall);

            if (audioCall != null) {

                // A soundId of 0 clears all webview audio before this sound is added, so the page
                // can start a fresh sound set by sending id 0 first.
                if (audioCall.soundId == 0) {
                    UnityWebviewController.instance.ClearAudio();
                }

                //Check to see if it should be looping, if audio shouldn't be looped, destroy audio on end.
                bool isLooping = false;

                //Audio Type Can Be 'background' 'content' or 'game'
                AudioGroupType groupType = AudioGroupType.MASTER;
                if (audioCall.type == "background") {
                    isLooping = true;
                    groupType = AudioGroupType.BACKGROUND_AUDIO;
                } else if (audioCall.type == "content") {
                    isLooping = false;
                    groupType = AudioGroupType.CONTENT_AUDIO;
                }

                //Get music Path
                string pathToClip = audioCall.audioPath.Split(new char[] { '?' })[0];

                // The clip path has any query string cut off at the first '?', so "a.mp3?v=2"
                // loads as "a.mp3". The numeric soundId becomes the string unique id that every
                // later play, stop, pause and seek call looks up.
                SoundConfigParamObject soundInfo = new SoundConfigParamObject {
                    m_pathToClip = pathToClip,
                    m_uniqueId = audioCall.soundId.ToString(),
                    m_isLooped = isLooping,
                    m_finishedPlayingCallback = AudioFinished,
                    m_groupType = groupType,
                    m_tag = WEBVIEW_AUDIO_TAG
                };

                // Preloading is asynchronous. The page only learns the sound exists, and its
                // duration, when AudioLoaded reports success.
                m_audioController.PreloadSound(soundInfo, AudioLoaded);
            } else {
                Debug.LogError("AddSound audio call did not parse");
            }
        }

        /// <summary>
        /// Sends the audio data to the webview if the audio was loaded successfully
        /// </summary>
        /// <param name="success">The status of the Preload method.</param>
        /// <param name="id">The Unity ID of the audio going to be loaded.</param>
        private void AudioLoaded(bool success, string id) {
            if (success) {
                int audioID;
                // Unique ids were made from ints in AddAudio, so a failed parse means the id came
                // from somewhere else. Such a sound is never reported to the page.
                if (int.TryParse(id, out audioID)) {
                    m_WebviewEventDispatcher.AudioLoadedEvent(audioID, m_audioController.GetSound2D(id).duration);
                } else {
                    Debug.LogError("Audio id not parsed on Webview AudioLoaded event");
                }
            } else {
                Debug.LogError("Webview audio ID: " + id + "failed to preload.");
            }
        }

        /// <summary>
        /// Sends webview a call if the audio finished playing
        /// </summary>
        /// <param name="uniqueId">The ID of the audio finishing.</param>
        private void AudioFinished(string uniqueId) {
            SetCustomeDebugLog(string.Format("AudioFinished = {0}", "begin"));
            int audioID;

            if (int.TryParse(uniqueId, out audioID)) {
                SetCustomeDebugLog(string.Format("AudioFinished = {0}", "AudioDoneEvent"));
                m_WebviewEventDispatcher.AudioDoneEvent(audioID);
            } else {
                Debug.LogError("Webview Audio finished couldn't parse integer ID");
            }
        }

        /// <summary>
        /// Plays the audio if it isn't already playing
        /// </summary>
        /// <param name="jsonUnityCall">The ID of the audio to be played.</param>
        public void PlayAudio(string jsonUnityCall) {
            if (string.IsNullOrEmpty(jsonUnityCall)) {
                return;
            }

            play m_play = JsonConvert.DeserializeObject<play>(jsonUnityCall);

            if (m_play == null) {
                Debug.LogErrorFormat("jsonUnityCall is invalid: {0}", jsonUnityCall);
                return;
            }

            if (m_audioController == null) {
                Debug.LogError("Cannot play audio: m_audioController is null");
                return;
            }

            Sound2D soundToPlay = m_audioController.GetSound2D(m_play.playerId.ToString());
            if (soundToPlay == null) {
                Debug.LogErrorFormat("Unable to play audio: {0}", m_play.playerId);
                return;
            }

            //If the page reloads, and audio isn't defined again, it will attempt to play a sound that doesn't exist. This is to make sure that audio is already playing.
            //3/29/2017 - Update to fix what's typically accidental playback restarting
            if (!soundToPlay.isPlaying) {
                // A new play request starts only when the sound is not already playing, so a
                // repeated play call cannot restart it from the beginning. Once playback starts,
                // the page gets the playing event and a position-reporting coroutine begins for
                // this id.
                m_audioController.PlaySoundById(m_play.playerId.ToString(), delegate (string soundUniqueID) {
                        m_WebviewEventDispatcher.AudioPlayingEvent(m_play.playerId);
                        // The field keeps only the most recent coroutine. Earlier coroutines still
                        // run until their own exit conditions are met.
                        m_audioPosition = UpdateAudioPosition(m_play.playerId);
                        StartCoroutine(m_audioPosition);
                        Debug.Log("Audio should have played for " + m_play.playerId);
                });
            }
            else {
                Debug.Log("Audio tried to play but was already playing.");
            }
        }

        /// <summary>
        /// Stops the specified audio
        /// </summary>
        /// <param name="jsonUnityCall">Right now just takes the jsonUnityCall and parses the Id</param>
        public void StopAudio(string jsonUnityCall) {
            stop m_stop = JsonConvert.DeserializeObject<stop>(jsonUnityCall);
            if (m_stop != null) {
                // The sound must already be preloaded under this id. The controller decides what
                // happens for an unknown id.
                m_audioController.StopSound(m_stop.playerId.ToString());
            }
        }

        /// <summary>
        /// Pauses the specified audio
        /// </summary>
        /// <param name="jsonUnityCall">The Json call string.</param>
        public void PauseAudio(string jsonUnityCall) {
            pause m_pause = JsonConvert.DeserializeObject<pause>(jsonUnityCall);
            if (m_pause != null) {
                m_audioController.PauseSound(m_pause.playerId.ToString());
            }
        }

        /// <summary>
        /// Gets audio properties, but currently just stops the audio.
        /// </summary>
        /// <param name="jsonUnityCall">The Json call string.</param>
        public void GetAudioProperties(string jsonUnityCall) {
            getPlayerProperties m_stop = JsonConvert.DeserializeObject<getPlayerProperties>(jsonUnityCall);
            if (m_stop != null) {
                m_audioController.StopSound(m_stop.playerId.ToString());
            }
        }

        /// <summary>
        /// Sets the audio position
        /// </summary>
        /// <param name="jsonUnityCall">The Json call string.</param>
        public void SetAudioPosition(string jsonUnityCall) {
            setPlayerProperties audioCall = JsonConvert.DeserializeObject<setPlayerProperties>(jsonUnityCall);

            // The sound is looked up and used in one step. A playerId that was never preloaded
            // gives a null sound here.
            if (audioCall != null) {
                //Set audio position of the specific track.
                m_audioController.GetSound2D(audioCall.playerId.ToString()).SetCurrentPosition(audioCall.value);
            }
        }

        ///<summary>
        /// Requests a release of memory.
        ///</summary>
        public void FlushCollection(string[] parameterArray) {
                Debug.LogWarning ("--Release memory  sc true");
                Transmitter.instance.Send<ReleaseMemorySC>(new ReleaseMemorySC(true,false,false));
        }

#endregion

        /// <summary>
        /// This function checks if audio is done in the last few milliseconds and returns pass if this is the case
        /// </summary>
        /// <param name="soundID">The Unity string ID of the sound to be checked if it's finished.</param>
        private bool checkIfAudioFinished(int soundID) {
            // Sound ids are kept as strings by the audio controller, so the int id is converted on
            // every check.
            string ID = soundID.ToString();

            Sound2D soundToCheck = m_audioController.GetSound2D(ID);

            if (soundToCheck != null) {
                float currentPosition = m_audioController.GetTimeAsSeconds(ID);
                // Finished is reported one second early. For a 10 s sound, true is returned once
                // the position reaches 9 s. A sound shorter than one second counts as finished at
                // once.
                float returnThreshHold = soundToCheck.duration - 1.0f; //return true 1 second before it's done.

                //returnThreshHold buffer is to account for Chrome and edge behavior, which can't report a max audio position
                if (currentPosition >= returnThreshHold) {
                    SetCustomeDebugLog(string.Format("checkIfAudioFinished: TRUE: {0} / {1}", currentPosition, returnThreshHold));
                    m_WebviewEventDispatcher.AudioPositionEvent(soundID, currentPosition);
                    return true;
                } else {
                    SetCustomeDebugLog(string.Format("checkIfAudioFinished: FALSE: {0} / {1}", currentPosition, returnThreshHold));
                    // While paused, no position is sent, so the page's progress display holds
                    // still instead of receiving repeated equal positions.
                    if (!soundToCheck.isPaused) {
                        m_WebviewEventDispatcher.AudioPositionEvent(soundID, currentPosition);
                    }
                    
                    return false;
                }
            } else {
                SetCustomeDebugLog(string.Format("checkifAudioFinish nosound found {0} ", string.Empty));
                // A sound that no longer exists, for example after a release by tag, counts as
                // finished so the polling loop ends.
                return true;
            }
        }

        /// <summary>
        /// Should be called as a coroutine that sends the Unity audio ID to the WebviewEventDispatcher to set the audio to the max position when the audio is finished.
        /// </summary>
        /// <param name="uniqueId">The Unity string ID of the sound being checked in this coroutine</param>
        private IEnumerator UpdateAudioPosition(int uniqueId) {

            // The sound is resolved once. The loop below watches this same instance even if the id
            // is later reused.
            Sound2D soundToPlay = m_audioController.GetSound2D(uniqueId.ToString());

            if (soundToPlay != null) {
                // The position is polled every half second until the sound is near its end. Each
                // check also sends the current position.
                while (!checkIfAudioFinished(uniqueId)) {
                    // Stopped means neither playing nor paused. In that case the coroutine exits
                    // without sending the final end position, so a stopped sound never jumps to
                    // 100%.
                    if (soundToPlay != null && soundToPlay.isPlaying == false && soundToPlay.isPaused == false) {
                        SetCustomeDebugLog(string.Format("sountToPlay.isPlaying = {0}, soundToPlay.isPaused = {1}", soundToPlay.isPlaying, soundToPlay.isPaused));
                        yield break;
                    }

                    yield return new WaitForSeconds(0.5f);
                }
                SetCustomeDebugLog(string.Format("finish playing move position to end", string.Empty));
                // The final event reports the full duration, so the page's progress ends at the
                // exact end even though polling stopped up to one second early.
                m_WebviewEventDispatcher.AudioPositionEvent(uniqueId, soundToPlay.duration);
            }
        }

        /// <summary>
        /// Parses the audio recording request and builds the keyword parameters for it.
        /// </summary>
        /// <param name="jsonUnityCall">The Json call string.</param>
        public void CheckRecording (string jsonUnityCall) {
            // The parsed request is kept in a field because OnGetAudioRecord reads its cid later.
            m_getRecordData = JsonConvert.DeserializeObject<getAudioRecording>(jsonUnityCall);
            Dictionary<string, string> parameters = new Dictionary<string, string>();
            parameters.Add("arguments", "[[" + m_getRecordData.cid + "]]");
        }

        /// <summary>
        /// This function checks if there is a saved audio under the keyword
        /// </summary>
        /// <param name="response">the CYDAVIKWebServicesResponse to check</param>
        public void OnGetAudioRecord (CYDAVIKWebServicesResponse<GetAudioRecordingPayload> response) {
            // The recording counts as found only if the payload map exists, holds this cid, and
            // its value is non-null.
            if (response.m_payload.m_bundlePaths != null && response.m_payload.m_bundlePaths.ContainsKey(m_getRecordData.cid) && response.m_payload.m_bundlePaths[m_getRecordData.cid] != null) {
                print ("AUDIO RECORDING FOUND");
                return;
            }
        }

        /// <summary>
        /// Starts recording audio through the Android/iOS mic
        /// </summary>
        /// <param name="jsonUnityCall">The Json call string.</param>
        public void StartRecording(string jsonUnityCall) {

            Debug.Log("Start Recording");

            m_startAudioRecording = JsonConvert.DeserializeObject<startAudioRecording> (jsonUnityCall);

            // The type is stored now because the upload in SaveRecording, which runs after
            // recording stops, chooses its endpoint from it.
            m_activityType = m_startAudioRecording.type;

            RecorderSessionParams sessionParams = new RecorderSessionParams();
            // With one take allowed and REPLACE_FIRST, each new recording replaces the previous
            // one, so index 0 always holds the latest take.
            sessionParams.autoAssignNames = true;                                   // Enabling this means our file names will be ignored and saved programmatically
            sessionParams.maxNumOfTakes = 1;
            sessionParams.currentSessionName = "audioRecording";                    // Name to append when saving
            sessionParams.saveLocation = AUDIO_RECORDING_SAVE_LOCATION;
            sessionParams.overloadBehavior = TakesOverloadBehaviour.REPLACE_FIRST;  // Maintains a set number of recordings. Deletes from the beginning.
            RecorderController.Instance.sessionParams = sessionParams;

            RecorderController.Instance.StartRecording(5, false);
        }

        public void HandleSC (NavigationEventHandledSC command) {
            // Recording and playback are stopped only when a navigation actually completed. A
            // failed or refused navigation leaves them running.
            if (!command.eventHandledSuccessfully) {
                return;
            }

            // Stopping a recording raises OnStopRecording, which saves and uploads the take.
            StopRecordingAndPlayback();
        }

        public void HandleSC (WebviewToggleTranslationSC command) {
            // Switching translation releases every sound tagged for the webview. The page must add
            // its sounds again before it can play them.
            m_audioController.ReleaseByTag(WEBVIEW_AUDIO_TAG);
        }

        /// <summary>
        /// Stops recording the audio and saves the recording using RecorderController.Instance.StopRecording()
        /// </summary>
        public void StopRecording(string jsonUnityCall = null) {
            Debug.Log("Stop Recording");
            // Saving and uploading happen in OnRecordingStopped, which the recorder raises after
            // this call.
            RecorderController.Instance.StopRecording();
        }

        /// <summary>
        /// Called when recording is stopped. Prepares and saves the file to MWS servers in (save recording function)
        /// </summary>
        public void OnRecordingStopped() {

            // error: if the player has quit speech recognition scene and then click into webview; the webview former data will trigger audio recording function. that will cause audio continues playing. 
            if (SceneLoader.instance.currentSceneName == "SpeechRecognition") {
                // Recorder events are shared with the speech recognition scene, so this handler
                // does nothing while that scene is active. Otherwise a stop there would save and
                // upload on behalf of the webview.
                Debug.Log("Quitting webivew OnRecordingStopped function because the current scene is speech recognition scene");
                return;
            }

            //Save the recording and grab a reference to it when it's done
            if (!RecorderController.Instance.SaveTake(-1)) {
                // If the take cannot be saved, m_recordedTake keeps its earlier value and nothing
                // is uploaded.
                Debug.LogError("Failed saving take.");
                return;
            }

            // Index 0 is the only take, because the session allows one take and replaces the
            // first.
            m_recordedTake = RecorderController.Instance.GetTake(0);    //Grab the only audio file that should exist.

            // Send the file that was just recorded
            SaveRecording();
        }

        public void StopRecordingAndPlayback(){
            if (RecorderController.Instance == null) {
                return;
            }
            // Recording is checked first. If the recorder is recording, playback is not stopped in
            // the same call.
            if (RecorderController.Instance.isInUse) {
                RecorderController.Instance.StopRecording();
            }else if (RecorderController.Instance.isPlaying) {
                RecorderController.Instance.StopPlayback();
            }
        }

        /// <summary>
        /// Saves the audio file (at the end of a recording or after successfully switching pages mid-recording
        /// </summary>
        public void SaveRecording(){
            // The cid comes from the StartRecording request. Without one there is no keyword to
            // file the upload under.
            if (m_startAudioRecording == null) {
                Debug.LogError("Can't upload audio file since no cid was provided");
                return;
            }

            Debug.Log("Save Recording");

            //Wrap the keyword in brackets for the REST API
            string keyword = "[{\"" + m_startAudioRecording.cid + "\":\"audioRecord\"}]";
            // The keyword is a JSON array with one object mapping the cid to "audioRecord". For
            // cid "c1" the argument is [{"c1":"audioRecord"}].
            Dictionary<string, string> parameters = new Dictionary<string, string>();
            parameters["arguments"] = keyword;

            //Send the file to the MWS Server
            byte[] uploadFileData = RecorderController.Instance.LoadByteDataFromFile(0);
            // Only the exact type "card" goes to the card endpoint. "activity", null or any other
            // value uploads to the activity endpoint.
            if (m_activityType == "card") {
                WebClientBridge.Instance.SendRequest<CYDAVIKWebServicesResponse<Payload>>(SET_CARD_AUDIO_ENDPOINT, "audioRecord", m_recordedTake.name, uploadFileData, parameters, delegate(CYDAVIKWebServicesResponse<Payload> payload) {
                    OnApiRequestComplete(payload);
                });
            } else {
                WebClientBridge.Instance.SendRequest<CYDAVIKWebServicesResponse<Payload>>(SET_ACTIVITY_AUDIO_ENDPOINT, "audioRecord", m_recordedTake.name, uploadFileData, parameters, delegate(CYDAVIKWebServicesResponse<Payload> payload) {
                    OnApiRequestComplete(payload);
                });
            }
        }

        /// <summary>
        /// Callback when the file is successfully uploaded. May modify this to do things when it fails as well. For now, just feedback in the logs.
        /// </summary>
        private void OnApiRequestComplete(CYDAVIKWebServicesResponse<Payload> payload) {
            Debug.Log("Response received after uploading audio recording");
        }

        /// <summary>
        /// Plays the audio file under the declared keyword
        /// </summary>
        public void playRecording(){
            // Stop whatever else was playing
            if (RecorderController.Instance.isInUse) {
                // An active recording is stopped before playback. That stop also raises
                // OnRecordingStopped, which saves and uploads the take.
                StopRecording();
            }

            if (m_recordedTake == null) {
                Debug.LogError("No take exists yet.");
                // The page is told playback is done even when no take exists, so it is not left
                // waiting for an end event.
                OnAudioPlaybackDone();
                return;
            }

            RecorderController.Instance.PlayTake(m_recordedTake);
        }

        /// <summary>
        /// Sends the play call back to webview
        /// </summary>
        private void OnAudioPlaybackDone() {
            // The same scene check as in OnRecordingStopped applies, so a playback end in the
            // speech recognition scene is not sent to the webview.
            if (SceneLoader.instance.currentSceneName == "SpeechRecognition") {
                Debug.Log("Quitting webivew OnAudioPlaybackDone function because the current scene is speech recognition scene");
                return;
            }

            m_WebviewEventDispatcher.RecordedPlaybackDone();
        }

        #region Video Controls

        /// <summary>
        /// This is the activity video path. b_back_webview = false makes the back button run
        /// videoActivityBack. The start event is sent only after the switch to landscape finishes.
        /// </summary>
        public IEnumerator PlayVideoActivity(string jsonObject) {
            LoadVideoPlayer();
            WindowsManager.instance.m_native_back_delegate = BackButtonClicked;

            LoadingIndicatorHandler.instance.ShowProgressIndicator(true);
            b_back_webview = false;
            m_videoPlayerController.BackButtonEnableDisable(true);
            // The handler is added on every call and removed only in videoWebEnded. Repeated
            // activity videos can therefore add it more than once.
            m_videoPlayerController.clickAction += BackButtonClicked;

            yield return OrientationManager.Instance.SetOrientation(OrientationType.LANDSCAPE);
             
            m_activity_jsonObject = jsonObject;

            videoActivityStart();

            yield return null;
        }

        /// <summary>
        /// This is the web video path. Back and end return to the webview, and the end event is
        /// sent to the page as JavaScript.
        /// </summary>
        public IEnumerator PlayVideoWeb(string jsonObject) {
            LoadVideoPlayer();
            WindowsManager.instance.m_native_back_delegate = BackButtonClicked;

            LoadingIndicatorHandler.instance.ShowProgressIndicator(true);
            b_back_webview = true;
            m_videoPlayerController.BackButtonEnableDisable(true);
            m_videoPlayerController.clickAction += BackButtonClicked;

            yield return OrientationManager.Instance.SetOrientation(OrientationType.LANDSCAPE);

            showVideoActivity showVideo = JsonConvert.DeserializeObject<showVideoActivity>(jsonObject);

            string videoUrl = showVideo.videoPath;

            Transmitter.instance.Send(new ChangeShellPanelSC(false));

            // The end and ready callbacks are attached before loading, so none of the player's
            // events are missed.
            m_videoPlayerController.mediaCtrlPlayer.m_bLoop = false;
            m_videoPlayerController.mediaCtrlPlayer.OnReady = videoWebOnReady;
            m_videoPlayerController.mediaCtrlPlayer.OnEnd = videoWebOnEnd;
            m_videoPlayerController.mediaCtrlPlayer.OnVideoFirstFrameReady = videoFirstFrameReady;

            Transmitter.instance.Send(new ChangeShellPanelSC(false));

            HideWebViewForVideoAppCalls();
            ShowVideoPlayer();

            //Check to see if we can use a local video if we find a match.  Otherwise, back to body...
            foreach (KeyValuePair<string, string> entry in MWSDataCache.m_videoMap) {
                if (videoUrl.Contains(entry.Key)) {
                    Debug.Log("Loading a locally stored video from MWSDataCache.m_videoMap named: " + entry.Value);
                    m_videoPlayerController.mediaCtrlPlayer.Load(entry.Value);
                    yield break;
                }
            }

            m_videoPlayerController.mediaCtrlPlayer.Load(videoUrl);
        }

        public void videoFirstFrameReady() {
            LoadingIndicatorHandler.instance.ShowProgressIndicator(false);
        }

        private void videoActivityBack() {
            videoActivityDone();
            StartCoroutine(HideVideoPlayer());
            ShowWebView();
        }

        private void videoActivityDone() {
            // Callbacks are cleared before Stop so that stopping or unloading cannot raise OnEnd
            // and report an end a second time.
            m_videoPlayerController.mediaCtrlPlayer.OnReady = null;
            m_videoPlayerController.mediaCtrlPlayer.OnEnd = null;
            m_videoPlayerController.mediaCtrlPlayer.OnVideoFirstFrameReady = null;
            m_videoPlayerController.mediaCtrlPlayer.Stop();
            m_videoPlayerController.mediaCtrlPlayer.UnLoad();
        }


        /// <summary>
        /// Called when the video is done.  Video now sends percent watched and gameResultItemId to the microservice
        /// </summary>
        private void videoActivityEnded() {
            // Progress must be read before videoActivityDone unloads the player, since the
            // position and duration are lost afterwards.
            m_percent = GetProgress();
            videoActivityDone();

            Transmitter.instance.Send(new VideoAppCallEndSC(m_gameResultId));
        }

        public void videoActivityOnEnd() {
            videoActivityEnded();
        }

        public void videoActivityOnReady() {
            SetVideoDuration();

            // if webview is hidden then leave it hidden
            // otherwise hide it
            if (!UnityWebviewController.instance.m_Webview.IsHidden()) {
                HideWebViewForVideoAppCalls();
            }
        }

        /// <summary>
        /// Called when video starts.  This will now send video_start_time and resource_id to the microservice for logging.
        /// </summary>
        public void videoActivityStart() {
            showVideoActivity showVideo = JsonConvert.DeserializeObject<showVideoActivity> (m_activity_jsonObject);
            // A movieId of 0 is treated as missing, and no start event is sent.
            if (showVideo != null && showVideo.movieId != 0) {

                m_videoUrl = showVideo.videoPath;
                m_videoId = showVideo.movieId;

                // errorcode 500 was due to invalid pathid being passed
                string pathId = UnityWebviewController.instance.m_Webview.GetCookie (UnityWebviewController.m_primaryDomain, "pathid");

                Transmitter.instance.Send(new VideoAppCallStartSC(m_videoId, pathId));

            }else {
                Debug.LogError("videoStartActivity, parameters are null");
            }
        }

        private void videoWebBack() {
            videoWebDone();
        }

        private void videoWebDone() {
            // Unlike the activity path, the player is not unloaded here. HideVideoPlayer unloads
            // it when m_isLoaded is set.
            m_videoPlayerController.mediaCtrlPlayer.Stop();
            m_videoPlayerController.mediaCtrlPlayer.OnReady = null;
            m_videoPlayerController.mediaCtrlPlayer.OnEnd = null;
            m_videoPlayerController.mediaCtrlPlayer.OnVideoFirstFrameReady = null;
            StartCoroutine(HideVideoPlayer());
            ShowWebView();
        }

        private void videoWebEnded(){
            videoWebDone();

            string videoCompletionEventString = "videoEnded()";
            UnityWebviewController.instance.m_Webview.EvaluatingJavaScript(videoCompletionEventString);
            // The back button is disabled and its handler removed only after a natural end, not
            // after pressing back.
            m_videoPlayerController.BackButtonEnableDisable(false);
            m_videoPlayerController.clickAction -= BackButtonClicked;
        }

        private void videoWebOnEnd(){
            videoWebEnded();
        }

        private void videoWebOnReady() {
            SetVideoDuration();

            // if webview is hidden then leave it hidden
            // otherwise hide it
            if (!UnityWebviewController.instance.m_Webview.IsHidden()) {
                HideWebViewForVideoAppCalls();
            }
        }

        private IEnumerator HideVideoPlayer() {
            WindowsManager.instance.NativeBackButtonDefault();

            // m_isLoaded is set by ShowVideoPlayer. If the player was never shown, only the
            // instance is destroyed, and the orientation and webview stay as they are.
            if (m_isLoaded) {
                m_videoPlayerController.mediaCtrlPlayer.UnLoad();
                SetVideoDuration();

                // The orientation is restored for the current scene before the webview reappears,
                // so the page is not shown in landscape.
                yield return OrientationManager.Instance.SetOrientationForScene(SceneLoader.instance.currentSceneName);

                UnityWebviewController.instance.m_Webview.Show(false);

                Transmitter.instance.Send(new ChangeShellPanelSC(UnityWebviewController.instance.TargetPageNeedsShell()));

                Canvas[] canvases = m_videoPlayerController.mediaCtrlPlayer.GetComponentsInParent<Canvas>();
                if (canvases.Length > 0) {
                    // Depth -11 places the video camera behind the -9 it had while showing, which
                    // takes the player out of view.
                    canvases[0].worldCamera.depth = -11;
                }
                m_videoPlayerController.SetBool(false);
                // Clearing the flag also ends the UpdateVideoProgress loop.
                m_isLoaded = false;
            }

            Destroy(m_videoPlayer);

            yield return null;
        }

        public void HideWebViewForVideoAppCalls() {
            UnityWebviewController.instance.SetWebviewStatus(WebviewStatus.WebviewVideo);
            UnityWebviewController.instance.m_Webview.Hide(false);
        }

        public void ShowVideoPlayer() {
            m_isLoaded = true;
            SetupVideoPlayer();

            Canvas[] canvases = m_videoPlayerController.mediaCtrlPlayer.GetComponentsInParent<Canvas>();
            // This assumes the player has a parent Canvas. HideVideoPlayer checks the length, but
            // this method does not.
            canvases[0].worldCamera.depth = -9;              // Temporary, until we can put the entrie vid player on its own unique layer
        }

        private void ShowWebView() {
            UnityWebviewController.instance.SetWebviewStatus(WebviewStatus.WebviewSceneVisible);
            Transmitter.instance.Send(new ChangeShellPanelSC(true));
            UnityWebviewController.instance.m_Webview.Show(false);
        }

        private void SetupVideoPlayer() {
            m_videoPlayerController.SetBool(true);
            m_videoPlayerController.OnPlayPause(true);
            SetVideoDuration();

            // The progress coroutine runs once per frame for as long as m_isLoaded is true.
            StartCoroutine(UpdateVideoProgress());
        }

        private void SetVideoDuration() {
            // The duration comes in milliseconds and is shown as mm:ss, so 125000 ms gives 125 s,
            // shown as "02:05". Integer division drops any partial second.
            int meta = m_videoPlayerController.mediaCtrlPlayer.GetDuration() / 1000;
            int minute = meta / 60;
            int sec = meta - (minute * 60);
            m_videoPlayerController.SetTotalTime(minute.ToString("00") + ":" + sec.ToString("00"));
        }

        private void BackButtonClicked() {
            LoadingIndicatorHandler.instance.ShowProgressIndicator(false);

            // The flag set by the PlayVideo method that started this video decides which cleanup
            // runs.
            if (b_back_webview) {
                videoWebBack();
            } else {
                videoActivityBack();
            }
        }

        /// <summary>
        /// Update the video progress in the UI according to the unity video progress. Started when it is the video playing
        /// </summary>
        private IEnumerator UpdateVideoProgress() {
            while (m_isLoaded) {
                m_videoPlayerController.SetScrubberValue (GetProgress());
                SetTime(m_videoPlayerController.mediaCtrlPlayer.GetSeekPosition());

                yield return null;
            }
        }

        protected float GetProgress() {
            // Progress is computed only while the player's flag is on. Otherwise it is 0.
            if (m_videoPlayerController.GetBool()) {
                float duration = m_videoPlayerController.mediaCtrlPlayer.GetDuration();

                // A zero duration, before metadata is known, returns 0 instead of dividing by
                // zero.
                if (duration == 0.0f) {
                    return duration;
                }

                // This returns a fraction from 0 to 1, for example 30000 / 120000 = 0.25.
                return m_videoPlayerController.mediaCtrlPlayer.GetSeekPosition() / duration;
            }
            return 0.0f;
        }

        private void SetTime(int time) {
            // The position is in milliseconds and uses the same mm:ss format as SetVideoDuration.
            int meta = time / 1000;
            int minute = meta / 60;
            int sec = meta - (minute * 60);
            m_videoPlayerController.SetCurrentTime(minute.ToString("00") + ":" + sec.ToString("00"));
        }

        #endregion Video Controls

        /// <summary>
        /// Set custome debug log.
        /// </summary>
        private void SetCustomeDebugLog (string inDebugLog)
        {
        }


        /// <summary>
        /// Loads the video player prefab and finds its script controller
        /// </summary>
        public void LoadVideoPlayer () {

            m_videoPlayer = Instantiate (Resources.Load ("VideoPlayer")) as GameObject;

            // The prefab's controller is used only when no controller exists yet. Start already
            // assigns one, so this branch runs only if this is called before Start.
            if (m_videoPlayerController == null) {
                m_videoPlayerController = m_videoPlayer.GetComponent <VideoPlayerController> ();
            }

            m_videoPlayer.name = "VideoPlayer";

        }


        #region Media JSON Bridge Serialization Objects

        private class addSound : SiteToUnityCall {
            
            [JsonProperty("audioPath")]
            public string audioPath;

            [JsonProperty("soundId")]
            public int soundId;

            [JsonProperty("type")]
            public string type;
        }
            
        private class showVideo : SiteToUnityCall {
            
            [JsonProperty("videoPath")]
            public string videoPath;

            [JsonProperty("showControl")]
            public bool showControl;
            
        }

        private class getPlayerProperties : SiteToUnityCall {
            
            [JsonProperty("playerId")]
            public int playerId;
        }

        private class getAudioRecording : SiteToUnityCall {
            
            [JsonProperty("cid")]
            public string cid;

            [JsonProperty("type")]
            public string type;
        }

        private class startAudioRecording : SiteToUnityCall {
            
            [JsonProperty("cid")]
            public string cid;
            
            [JsonProperty("type")]
            public string type;
            
            [JsonProperty("uri")]
            public string uri;
            
            [JsonProperty("sectionName")]
            public string sectionName;
        }

        private class stopAudioRecording : SiteToUnityCall {
            [JsonProperty("cid")]
            public string cid;
        }

        private class setPlayerProperties : SiteToUnityCall {
            
            [JsonProperty("playerId")]
            public int playerId;
            
            [JsonProperty("property")]
            public string property;
            
            [JsonProperty("value")]
            public float value;
            
        }

        private class play : SiteToUnityCall {
            
            [JsonProperty("playerId")]
            public int playerId;
            
            [JsonProperty("position")]
            public float position;
            
            [JsonProperty("isVideo")]
            public string isVideo;
            
        }

        private class pause : SiteToUnityCall {
            
            [JsonProperty("playerId")]
            public int playerId;
            
            [JsonProperty("isVideo")]
            public string isVideo;
            
        }

        private class stop : SiteToUnityCall {
            
            [JsonProperty("playerId")]
            public int playerId;
            
            [JsonProperty("isVideo")]
            public string isVideo;
            
        }

        private class showVideoActivity : SiteToUnityCall {
            
            [JsonProperty("videoPath")]
            public string videoPath;
            
            [JsonProperty("movieId")]
            public int movieId;
            
            [JsonProperty("showControl")]
            public bool showControl;
        }

        private class flushCollection : SiteToUnityCall {
        }

        #endregion Media JSON Bridge Serialization Objects
    }
}
#endregion Class Implementation
