/*
 * Scene-level glue for a paint-by activity. It keeps the start payload, has commands build the
 * model and load the document, and sends the activity-starting signal. It also shows or hides the
 * end-dialog blocker, preloads one sound per palette color and plays it on request, and turns a
 * play-again signal into navigation. The play-again listener is added in Awake and removed in
 * OnDestroy.
 */
using System.Collections.Generic;
using CYDAVIK.Analytics.V1;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.Core.V1.Audio;
using CYDAVIK.Core.V1.Doodle;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using CYDAVIK.UnityAudio.V1;
using UnityEngine;
using UnityEngine.UI;
using CYDAVIK.DalneTia.Activities.V1;

namespace CYDAVIK.Art.V1.PaintByMVC
{
    //PaintBySceneController responds to game events and dispatches commands to be executed by the controller
	public class PaintBySceneController : DrawingSceneController, IMonoListener<SelectPaletteOC>, IMonoListener<PaintByPlayColorAudioOC>
    {
        /// <summary>
        /// LayerViewParent toggles this blocker through SetEndDialogBlocker while the end dialog is
        /// open.
        /// </summary>
        [SerializeField] Image m_endDialogBlocker;
		protected StartPaintByActivityPayload<PaintByLevel> m_paintByPayload;
        protected string soundNowPlayingID;
		protected AudioPlayerController m_audioPlayerController;
		/// <summary>
		/// Keyed by exact Color value; two palette entries with the same color make Add throw.
		/// </summary>
		protected Dictionary<Color, SoundConfigParamObject> m_sounds;
        protected Color m_lastPlayedSoundColor;

        protected PaintByActivityController m_bridge;

        /// <summary>
        /// Looked up lazily and cached. When no controller exists, Find logs an error and returns
        /// null.
        /// </summary>
        public PaintByActivityController bridge
        {
            get
            {
                if (m_bridge == null)
                {
                    m_bridge = PaintByActivityController.Find();
                }

                return m_bridge;
            }
        }
                
        void Awake()
        {
            Init();
            // Init is the inherited setup and runs before the play-again listener is registered.
            Transmitter.instance.AddListener<PlayAgainSC>(HandleSC);
        }

        private void OnDestroy()
        {
            Transmitter.instance.RemoveListener<PlayAgainSC>(HandleSC);
        }

        void Start()
        {
        }

        public void SetEndDialogBlocker(bool active)
        {
            if (m_endDialogBlocker != null)
            {
                m_endDialogBlocker.gameObject.SetActive(active);
            }
            else
            {
                Debug.LogError("endDialogBlocker was not found");
            }
        }

        /// <summary>
        /// Order matters: the model is created before the document is loaded into it, and the
        /// starting signal goes out last.
        /// </summary>
        public void CreateModelAndDocumentUsingJSON(StartPaintByActivityPayload<PaintByLevel> paintByPayload, int difficulty)
        {
            m_paintByPayload = paintByPayload;
            
            //Create model
            Facade.instance.Run(new PaintByCreateNewModelIC());
            //Create document progress from JSON
            Facade.instance.Run(new PaintByLoadDocumentFromPayloadIC(paintByPayload, difficulty));
            
            Transmitter.instance.Send(new ArtActivityStartingSC());
        }

        public void HandleSC(PlayAgainSC command)
        {
            Dictionary<string, string> parametersToSend = new Dictionary<string, string>();
            if (m_paintByPayload != null && m_paintByPayload.m_engineInfo != null && m_paintByPayload.m_engineInfo != null)
            {
                // The "cid" parameter is the activity id from the stored payload.
                parametersToSend.Add("cid", m_paintByPayload.m_engineInfo.m_activityInfo.m_id.ToString());
            } else
            {
                Debug.LogError("Error when generating NavigationEventRequestedSC, activity start payload is null!");
            }

            NavigationEventRequestedSC navigationRequestedSC = new NavigationEventRequestedSC("PaintByMain", parametersToSend);
            // m_doNotStack is set to true for this navigation to the main paint-by screen.
            navigationRequestedSC.m_doNotStack = true;
            Transmitter.instance.Send(navigationRequestedSC);
        }

        public override float HandleOC(EndActivityOC command)
        {
            // Ending is handed to the activity controller; a missing controller makes bridge
            // return null.
            bridge.HandleEndActivity();
            return 0;
        }

        public float HandleOC(SelectPaletteOC command)
		{
			// The map is rebuilt on every palette selection: cleared if it exists, otherwise
			// created.
			if (m_sounds != null)
			{
				m_sounds.Clear();
			}
			else
			{
				m_sounds = new Dictionary<Color, SoundConfigParamObject>();
			}

			foreach (SerializableObject colorObj in command.palette.children.Values)
			{
				ColorInfo colorInfo = colorObj as ColorInfo;
                string soundPath = colorInfo.audioPath;

				var soundConfig = new SoundConfigParamObject();
				// The clip path is the shared content URL plus the color's audio path, and the
				// unique id is built from that same path.
				soundConfig.m_pathToClip = ActivityControllerBase.contentUrl + soundPath;
				soundConfig.m_groupType = AudioGroupType.ROLLOVER_AUDIO;
				soundConfig.m_uniqueId = ActivityControllerBase.BuildAudioUniqueId(soundPath);
				soundConfig.m_tag = "activitycontrolleraudio";
				soundConfig.m_playOneShot = true;

				// Each clip is preloaded now so playback on a tap does not wait for loading.
				UnityAudioPlayerController.instance.PreloadSound(soundConfig);

				m_sounds.Add(colorInfo.color, soundConfig);
			}

			return 0;
		}

        public float HandleOC(PaintByPlayColorAudioOC command)
        {
			// The previous color's sound is stopped before the new one plays. For example, after
			// red and then a blue command: red stops, blue plays and blue is recorded.
			if (m_sounds != null && m_sounds.ContainsKey(m_lastPlayedSoundColor))
			{
				UnityAudioPlayerController.instance.StopSound(m_sounds[m_lastPlayedSoundColor]);
				m_lastPlayedSoundColor = command.color;
			}

			if (m_sounds != null && m_sounds.ContainsKey(command.color))
			{
				UnityAudioPlayerController.instance.PlaySound(m_sounds[command.color]);
                m_lastPlayedSoundColor = command.color;
			}

            return 0;
        }
    }
}
