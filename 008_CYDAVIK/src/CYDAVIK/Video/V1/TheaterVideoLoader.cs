/*
 * Awake reads the play list from the scene's navigation parameters, then lets the base loader run,
 * then falls back to the single cid. Once the player prefab exists, each video goes through
 * StartActivity, playback, VideoEndSC and EndActivity, whose reply advances m_index. m_index and
 * m_gameResultId are the state shared along that chain. Every server call gets a copy of the
 * navigation parameters with "cid" set to the current entry.
 */
using System.Collections.Generic;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.Core.V1.Scenes;
using CYDAVIK.DalneTia.Activities.V1;
using CYDAVIK.WebServices.V1;
using Newtonsoft.Json;
using UnityEngine;
using static CYDAVIK.WebServices.V1.ServicesWrapperBase;

namespace CYDAVIK.Video.V1 {
    /// <summary>
    /// Loader of the "TheaterVideo" scene. It plays the videos named by the navigation parameters
    /// "cids" and "types" (JSON lists) one after another, each as its own activity: a type naming
    /// a music video starts as a MusicVideoPayload (movie path and lyrics), any other as an
    /// AnimationVideoPayload (video path). Each ended video sends VideoEndSC; after the last one
    /// the ticket machine gets the tickets of its end-activity answer.
    /// </summary>
    public class TheaterVideoLoader : VideoPlayerLoader {

        /// <summary>
        /// Parallel lists: m_types[i] gives the kind of m_cids[i]. Entries past the end of a
        /// shorter types list play as animation videos.
        /// </summary>
        private List<string> m_cids = new List<string>();
        private List<string> m_types = new List<string>();
        private int m_index;
        /// <summary>
        /// Game result id from the latest start answer; VideoEndSC and EndActivity send it back.
        /// </summary>
        private long m_gameResultId;
        private ActivityApiHandler m_activityApiHandler;
        private VideoPlayer m_player;

        protected override void Awake() {
            m_activityApiHandler = new ActivityApiHandler();
            Dictionary<string, string> parameters = SceneLoader.instance.navigateParameters;
            if (parameters.ContainsKey("cids")) {
                m_cids = JsonConvert.DeserializeObject<List<string>>(parameters["cids"]);
            }
            if (parameters.ContainsKey("types")) {
                m_types = JsonConvert.DeserializeObject<List<string>>(parameters["types"]);
            }
            base.Awake();
            // A single "cid" (as sent when a theater video ends) plays that one video.
            if (m_cids.Count == 0 && !string.IsNullOrEmpty(m_videoCid)) {
                m_cids.Add(m_videoCid);
            }
        }

        protected override void OnGetInstantiatedGameObject(bool isSuccess, GameObject obj, CYDAVIK.Assets.V2.AssetBundleRequest info) {
            base.OnGetInstantiatedGameObject(isSuccess, obj, info);
            // Nothing is played when loading failed or the list is empty.
            if (!isSuccess || obj == null || m_cids.Count == 0) {
                return;
            }
            m_player = InitControllerOfType<VideoPlayer>(obj);
            // Subscribed once; the same player is reused, so this fires for every video in the
            // list.
            m_player.OnVideoEnd += OnVideoEnd;
            StartCurrentVideo();
        }

        private bool IsMusicVideo() {
            // Case-insensitive substring test: "Music_Video" or "MUSIC" counts, "animation" does
            // not, and a null or missing type is not music.
            return m_index < m_types.Count && m_types[m_index] != null && m_types[m_index].ToLower().Contains("music");
        }

        private Dictionary<string, string> CurrentParameters() {
            // A copy, so setting "cid" leaves the scene's shared parameters unchanged.
            Dictionary<string, string> parameters = new Dictionary<string, string>(SceneLoader.instance.navigateParameters);
            parameters["cid"] = m_cids[m_index];
            return parameters;
        }

        private void StartCurrentVideo() {
            if (IsMusicVideo()) {
                m_activityApiHandler.StartActivity<CYDAVIKWebServicesResponse<MusicVideoPayload>>(CurrentParameters(), (response) => {
                    // A null or incomplete answer plays nothing, and the chain stops there without
                    // an error.
                    if (response != null && response.m_payload != null && response.m_payload.m_engineInfo != null) {
                        m_gameResultId = response.m_payload.m_game;
                        MusicVideoContentInfo content = response.m_payload.m_engineInfo.m_contentInfo;
                        // The player gets the activity id from the answer, not the cid from the
                        // list.
                        Play(content.m_moviePath, response.m_payload.m_engineInfo.m_activityInfo.m_id, content.m_lyrics, content.m_hasGlossary);
                    }
                });
            } else {
                m_activityApiHandler.StartActivity<CYDAVIKWebServicesResponse<AnimationVideoPayload>>(CurrentParameters(), (response) => {
                    if (response != null && response.m_payload != null && response.m_payload.m_engineInfo != null) {
                        m_gameResultId = response.m_payload.m_game;
                        Play(response.m_payload.m_engineInfo.m_contentInfo.m_videoPath, response.m_payload.m_engineInfo.m_activityInfo.m_id, null, false);
                    }
                });
            }
        }

        private void Play(string moviePath, int cid, MusicVideoLyrics lyrics, bool hasGlossary) {
            // Paths in the answers are relative, so the CDN content root is put in front.
            m_player.PlayVideo(WebServicesWrapper.instance.GetDomainWithKey(DomainKey.CdnContentRootUrl) + moviePath, cid, lyrics, hasGlossary);
        }

        private void OnVideoEnd() {
            VideoEndSC videoEnd = new VideoEndSC(m_gameResultId);
            // m_index still points at the video that ended; OnEndActivity advances it.
            videoEnd.m_cid = m_cids[m_index];
            videoEnd.m_parameters = CurrentParameters();
            Transmitter.instance.Send(videoEnd);

            // The next video starts only from this callback, so videos never overlap.
            m_activityApiHandler.EndActivity<CYDAVIKWebServicesResponse<EndActivityPayload>>(m_gameResultId, CurrentParameters(), OnEndActivity);
        }

        /// <summary>
        /// Goes on with the next video of the list; after the last one, the ticket machine shows.
        /// </summary>
        private void OnEndActivity(CYDAVIKWebServicesResponse<EndActivityPayload> response) {
            // Read before m_index moves on, so it is the cid of the video that just ended.
            int cid = m_cids[m_index].ToInt();
            m_index++;
            // With three cids, the answers after videos 0 and 1 start the next video. After video
            // 2, m_index is 3 and the tickets are sent.
            if (m_index < m_cids.Count) {
                StartCurrentVideo();
                return;
            }
            TicketMachineData data = new TicketMachineData();
            // A failed or empty answer still sends the ticket machine, with the count fields left
            // at their defaults.
            if (response != null && response.m_success && response.m_payload != null) {
                data.numberOfTickets = response.m_payload.points;
                data.totalNumOfTickets = response.m_payload.total_points;
                data.activityType = response.m_payload.meta_type;
                data.moreType = response.m_payload.meta_type;
                data.moreText = "More " + response.m_payload.meta_type;
            }
            data.continueImg = string.Empty;
            data.continueSound = string.Empty;
            data.continueUrl = SceneLoader.instance.navigateParameters.ContainsKey("continueTo") ? SceneLoader.instance.navigateParameters["continueTo"] : string.Empty;
            data.currentCid = cid;
            data.moreImage = "videos";
            data.moreSound = string.Empty;
            data.moreUrl = string.Empty;
            Transmitter.instance.Send(new TicketMachineDataSC(data));
        }
    }
}
