/*
 * Runs one cutout puzzle session. Start requests the activity from the web API, and a successful
 * reply triggers a download of the payload's first asset bundle. The board is then built under the
 * UI's puzzle area, and the controller waits for the board's ready callback. That callback creates
 * the level selector, sets up the level and creates the pieces. Each piece reports its creation,
 * which puts its preview item in the toolbox, and its placement; GameOver fires when the placed
 * count equals the board's piece count. Choosing another level cancels the current activity and
 * starts it again to get a new game result id, and only then rebuilds the level.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Linq;
using System.IO;

using CYDAVIK.DalneTia.Activities.V1;
using CYDAVIK.WebServices.V1;
using CYDAVIK.Core.V1.UI;
using CYDAVIK.UnityAudio.V1;
using CYDAVIK.UI.V1;
using CYDAVIK.Analytics.V1;

using Newtonsoft.Json;
using CYDAVIK.Core.V1.Scenes;
using CYDAVIK.Core.Synapse.V1;

namespace CYDAVIK.Puzzles.V1.Cutout {
	
	public class CutoutGameControl : GameController {
		
		public event GameController.GameEventHandler GameOver;
		public CutoutBoard board { get { return m_board as CutoutBoard; } }
		
		public static readonly string CUTOUT_UI_BUNDLE_KEY = "cutoutpuzzlesui";
		
		/// <summary>
		/// Set in Awake and cleared in OnDestroy; the most recently awakened controller wins.
		/// </summary>
		public static CutoutGameControl instance { get { return m_instance; } } private static CutoutGameControl m_instance;
		
		private StartCutoutActivityPayload<CutoutLevel> m_cutoutPayload;
		private string m_cidBundleKey;
		
		private EventSystem m_eventSystem;
		
		private SoundConfigParamObject m_introSound;
		/// <summary>
		/// Decides whether the listen button replays the intro audio or the completion audio.
		/// </summary>
		private bool m_listenToIntroAudio;
		
		public static CutoutGameControl Create(Transform parent) 
		{
			
			GameObject go = new GameObject(CONTAINER_NAME);
			
			CutoutGameControl puzzle = go.AddComponent<CutoutGameControl>();
			
			go.transform.SetParent(parent);
			
			return puzzle;
		}
		
		/// <summary>
		/// Stops all sounds and asks to navigate to "CutoutMain" with the current navigation
		/// parameters, marked not to be stacked.
		/// </summary>
		public void HandleSC(PlayAgainSC command)
		{
			UnityAudioPlayerController.instance.StopAllSounds(false);
			
			var sc = new NavigationEventRequestedSC("CutoutMain", m_navigationParameters, false);
			sc.m_doNotStack = true;
			
			Transmitter.instance.Send<NavigationEventRequestedSC>(sc);
		}
		
		
		protected override void Awake()
		{
			base.Awake();
			
			m_instance = this;
			
			m_platform = PlatformHelper.PlatformName;
			
			// The matching RemoveListener is in OnDestroy. Without it, the transmitter would keep
			// calling a destroyed controller.
			Transmitter.instance.AddListener<PlayAgainSC>(HandleSC);
			
			Transmitter.instance.Send<ChangeShellPanelSC>(new ChangeShellPanelSC(false));
		}
		
		
		void Start() 
		{
			
			// Created here because Awake runs before Start, and OnActivityStart needs the handler
			// right away.
			m_apiHandler = new ActivityApiHandler();
			
			OnActivityStart(SceneLoader.instance.navigateParameters);
		}
		
		protected override void OnHintButtonClick() 
		{
			//No hint button for this puzzle
		}
		
		/// <summary>
		/// Intro audio takes priority: while m_listenToIntroAudio is true, completion audio is
		/// never replayed from this button. Both branches return if the sound is missing or already
		/// playing, so repeated taps don't stack copies. Both stop rollover audio before playing.
		/// </summary>
		protected override void OnListenButtonClick()
		{

			if (m_listenToIntroAudio)
			{

				if (m_introSound == null || UnityAudioPlayerController.instance.IsPlaying(m_introSound.m_uniqueId))
				{
					return;
				}

				UnityAudioPlayerController.instance.StopAllSounds(AudioGroupType.ROLLOVER_AUDIO);

				UnityAudioPlayerController.instance.PlaySound(m_introSound);

			}
			else if (m_isCompletionAudioLoaded)
			{

				if (m_puzzleCompletedSound == null || UnityAudioPlayerController.instance.IsPlaying(m_puzzleCompletedSound.m_uniqueId))
				{
					return;
				}

				UnityAudioPlayerController.instance.StopAllSounds(AudioGroupType.ROLLOVER_AUDIO);

				UnityAudioPlayerController.instance.PlaySound(m_puzzleCompletedSound);

			}

			
		}
		
		protected override void OnActivityStart(Dictionary<string, string> args, Dictionary<string, string> analyticsDict = null)
		{
			// The caller's dictionary is stored before any copy is made. pageDetail is added only
			// to the copy sent to the API, and OnLevelConfirm later writes "level" into the stored
			// dictionary.
			m_navigationParameters = args;

			if (!args.ContainsKey("pageDetail"))
			{
				args = new Dictionary<string, string>(args);
				args["pageDetail"] = "native member::native activities::native cutout puzzle";
			}

			m_apiHandler.StartActivity<CYDAVIKWebServicesResponse<StartCutoutActivityPayload<CutoutLevel>>>( args, OnStartActivityPayloadComplete );
		}
		
		
		/// <summary>
		/// A failed request reports the serialized response and stops, so no bundles load.
		/// </summary>
		public void OnStartActivityPayloadComplete(CYDAVIKWebServicesResponse<StartCutoutActivityPayload<CutoutLevel>> response)
		{
			
			CYDAVIKWebServicesResponse<StartCutoutActivityPayload<CutoutLevel>> payloadExample = response;
			
			if (!payloadExample.m_success)
			{
				OnErrorOccured("Payload request failed. JSON string=" + JsonConvert.SerializeObject(payloadExample));
				return;
			}

            UnityAnalyticsHandler.LogActivityStart(response.m_payload.m_engineInfo.m_activityInfo.m_id, 
												     response.m_payload.m_game, 
													 response.m_payload.m_engineInfo.m_activityInfo.m_type, 
													 null);
			
			Debug.LogWarning("Payload JSON string=" + JsonConvert.SerializeObject(payloadExample));
			m_cutoutPayload = payloadExample.m_payload;
			
			// Runs after m_cutoutPayload is set, because DownloadBundles reads it.
			DownloadBundles();
		}

		protected override void OnActivityEnd()
		{
			base.OnActivityEnd();

			m_listenToIntroAudio = false;
		}


		/// <summary>
		/// When the completion audio ends, the activity is ended with the current game result id.
		/// </summary>
		protected override void OnCompletionAudioEnd(string id)
		{
			m_apiHandler.EndActivity<CYDAVIKWebServicesResponse<EndPuzzleActivityPayload>>( m_gameResultId, m_navigationParameters, OnEndActivityRequestComplete );
		}
		
		/// <summary>
		/// Only the first bundle key is requested, and Initialize later reads the same key. An
		/// empty key set throws at keyArray[0].
		/// </summary>
		private void DownloadBundles() 
		{
			List<BundleLoadRequest> bundleRequestList = new List<BundleLoadRequest>();
			
			// Get Unity3D Asset Bundle from Puzzle Payload
			
			var keys = m_cutoutPayload.m_engineInfo.m_unityBundleInfo.m_bundleInfo.Keys;
			var keyArray = keys.ToArray();
			
			string cidBundleKey = keyArray[0];
			
			bundleRequestList.Add( new BundleLoadRequest( cidBundleKey, GameController.CID_VARIANT ) );
			
			ActivityBundleLoader.Instance.LoadBundles(bundleRequestList, OnBundlesDownloaded);
		}

		private void OnBundlesDownloaded(ActivityBundleLoader.DownloadStatus status) 
		{
			// Any status other than SUCCESS aborts with an error, so the board is never built.
			if (status != ActivityBundleLoader.DownloadStatus.SUCCESS)
			{ 
				OnErrorOccured("Jigsaw Puzzles can't start. Bundles download status " + status);
				return;
			}
			
			Initialize(m_cutoutPayload);
		}
		
		/// <summary>
		/// The order matters. The result id and bundle key come first, then the start level parsed
		/// from the navigation parameters and the payload, then base setup and audio. The board is
		/// created last, and its OnInitialized callback fires only after the board's asset-loading
		/// coroutine. Intro audio starts immediately, before the board is ready.
		/// </summary>
		private void Initialize(StartCutoutActivityPayload<CutoutLevel> puzzlePayload) 
		{
			m_gameResultId = puzzlePayload.m_game;

			m_cidBundleKey = puzzlePayload.m_engineInfo.m_unityBundleInfo.m_bundleInfo.Keys.ToList<string>().ElementAt(0);
			
			int startLevel = ParseForCurrentLevel(m_navigationParameters, puzzlePayload.m_engineInfo.m_contentInfo.m_level);
			
			base.Initialize(startLevel);
			
			InitializeAudio(puzzlePayload.m_engineInfo.m_contentInfo.m_genericPuzzleInfo.m_backgroundMusicPaths, puzzlePayload.m_engineInfo.m_contentInfo.m_puzzleCompletionAudioPath);

			// Find the game area parent
			PuzzleUiRoot uiRoot =m_uiLayer.gameObject.GetComponent<PuzzleUiRoot>();
			Transform actvityGameAreaParent = uiRoot.puzzleArea;

			m_board = CutoutBoard.Create();

			// Set the Parent
			m_board.transform.SetParent( actvityGameAreaParent, false );

			board.Initialize(puzzlePayload, OnInitialized);

			InitializeIntroAudio(puzzlePayload);

		}
		
		/// <summary>
		/// Creates the level selector before SetupLevel, because CreatePieces calls
		/// m_levelSelector.RequestHide. The gameplay-started message is sent only once the pieces
		/// exist.
		/// </summary>
		protected override void OnInitialized()
		{
			GameOver += OnGameOver;
			
			//level selector
			m_levelSelector = CutoutLevelSelector.Create();
			m_levelSelector.OnLevelAccept += OnLevelConfirm;
			SetupLevel( m_currentLevel );
			
			Transmitter.instance.Send(new PuzzleGameplayStartedSc(){gameController = this, board = m_board});
			
			LoadingIndicatorHandler.instance.ShowProgressIndicator(false);
			
			base.OnInitialized();

            // Analytics is logged only when the payload chain is fully present.
            if ( m_cutoutPayload != null && 
                m_cutoutPayload.m_engineInfo != null && 
                m_cutoutPayload.m_engineInfo.m_activityInfo != null )
            {
                UnityAnalyticsHandler.LogActivityLoaded("LoadActivity", m_cutoutPayload.m_engineInfo.m_activityInfo.m_engineType);
            }
        }
		/// <summary>
		/// The progress indicator is shown only for a real change; OnLevelConfirm ignores the same
		/// level in the same way.
		/// </summary>
		protected override void SwitchLevel(int newLevel)
		{
			if (newLevel != board.levelIndex)
				LoadingIndicatorHandler.instance.ShowProgressIndicator( true );
			
			OnLevelConfirm(newLevel);
		}
		
		public static CutoutGameControl Find() 
		{
			
			GameObject go = GameObject.Find(CONTAINER_NAME);
			
			CutoutGameControl puzzle = null;
			
			if( go != null) 
			{
				puzzle = go.GetComponent<CutoutGameControl>();
			}
			
			return puzzle;
		}
		
		protected override void FindBoard()
		{
			m_board = CutoutBoard.Find();
		}
		
		/// <summary>
		/// Choosing the current level does nothing. Otherwise toolbox input stays blocked until
		/// CreatePieces finishes rebuilding, and OnApiRequestUpdateGameResultId parses the "level"
		/// value written here.
		/// </summary>
		protected override void OnLevelConfirm(int level) 
		{
			if (level != board.levelIndex) {
				base.OnLevelConfirm(level);
			
				m_toolBox.BlockToolboxFromInput();
			
				// The proper way to resolve the gameResultId is to start and cancel
				// the 
				// activity without playing in this case we're calling start and the
				// cancel
				// activity method. The 2nd call to start is going to retrieve a new
				// gameResultId
				// and we can proceed
			
				m_apiHandler.CancelActivity <CYDAVIKWebServicesResponse<CYDAVIK.WebServices.V1.Payload>> ( m_gameResultId, m_navigationParameters, OnCancelComplete );
			
				//Setting correct navigation params
				m_navigationParameters["level"] = level.ToString();
			}
		}
		
		/// <summary>
		/// The cancel response is not inspected. Starting again with the stored parameters,
		/// including "level", fetches a new game result id.
		/// </summary>
		private void OnCancelComplete(CYDAVIKWebServicesResponse<CYDAVIK.WebServices.V1.Payload> payload)
		{
			m_apiHandler.StartActivity<CYDAVIKWebServicesResponse<StartCutoutActivityPayload<CutoutLevel>>>( m_navigationParameters,
			                                                                                              OnApiRequestUpdateGameResultId );
		}
		
		/// <summary>
		/// A null, failed or empty response reports an error and leaves the level unbuilt.
		/// int.Parse throws if "level" is missing or not numeric.
		/// </summary>
		protected  void OnApiRequestUpdateGameResultId( CYDAVIKWebServicesResponse<StartCutoutActivityPayload<CutoutLevel>> apiResponse ){
			if (apiResponse == null || !apiResponse.m_success || apiResponse.m_payload == null)
			{
				OnErrorOccured("Payload request failed. JSON string=" + JsonConvert.SerializeObject(apiResponse));
				return;
			}
			m_gameResultId = apiResponse.m_payload.m_game;
			
			SetupLevel(int.Parse(m_navigationParameters["level"]), true );
		}

		/// <summary>
		/// Each level gets a fresh position registry, so positions from the previous level don't
		/// carry over. The hide flag is not passed to the base call.
		/// </summary>
		protected override void SetupLevel(int level, bool hideLevelselector = false)
		{
			base.SetupLevel(level);
			
			//piece registry
			board.positionRegistry = new CutoutBoard.PiecePositionRegistry();
			CreatePieces();
			if(hideLevelselector)
				m_levelSelector.RequestHide();
		}

		/// <summary>
		/// Reads an optional "offsets" JSON text asset that maps a piece image name without
		/// extension to a Vector2. Pieces that are not listed get a zero offset. Entries are
		/// cloned, so the board's list never changes and rebuilding a level doesn't add offsets
		/// twice. For example, "pieces/leaf.png" with leaf mapped to (3,-2) turns m_X 120 and m_Y
		/// 40 into 123 and 38.
		/// </summary>
		private List<PieceInfo> CorrectPiecePositionByOffsets(List<PieceInfo> piecesInfo)
		{
			List<PieceInfo> correctedPiecesInfo = new List<PieceInfo>();

			// Get offsets.
			TextAsset offsetsFile = ActivityBundleLoader.Instance.GetAsset<TextAsset>(m_cidBundleKey, "offsets");
			
			Dictionary<string, Vector2> piecesOffsets = offsetsFile != null ?
				JsonConvert.DeserializeObject<Dictionary<string, Vector2>>(offsetsFile.text) :
				null;
			
			for (int i = 0, size = piecesInfo.Count; i < size; i = i + 1)
			{
				string pieceName = Path.GetFileNameWithoutExtension(piecesInfo[i].m_imagePath);
				
				Vector2 pieceOffset = piecesOffsets != null && piecesOffsets.ContainsKey(pieceName) ?
					piecesOffsets[pieceName] :
						Vector2.zero;
				
				PieceInfo pieceInfo = piecesInfo[i].Clone();
				
				pieceInfo.m_X += pieceOffset.x;
				pieceInfo.m_Y += pieceOffset.y;
				
				correctedPiecesInfo.Add(pieceInfo);
			}

			return correctedPiecesInfo;
		}
		
		protected override void CreatePieces() 
		{
			List<PieceInfo> pieceInfoCorrectedByOffsets = CorrectPiecePositionByOffsets(board.pieceInfo);

			int index = 0;
			// PieceCreated is subscribed before Initialize so the event is not missed. index is
			// the piece's position in the corrected list.
			foreach(PieceInfo info in pieceInfoCorrectedByOffsets) 
			{
				CutoutPiece piece = null;
				
				GameObject pieceGameObject = new GameObject("Piece_" + info.m_pieceId);
				
				piece = pieceGameObject.AddComponent<CutoutPiece>();
				
				piece.PieceCreated += OnPieceCreated;
				
				piece.Initialize(board, info, index++);
			}
			//set proper order
			
			//get children
			DragItem[] toolBoxChildren = m_toolBox.GetContainer().GetComponentsInChildren<DragItem>();
			
			List<int> siblingList = new List<int>();
			
			foreach (DragItem item  in toolBoxChildren)
			{
				siblingList.Add(item.gameObject.transform.GetSiblingIndex());
			}
			
			//get temporary random sibling indexes
			
			int randomIndex = 0;
			
			List<int> tempList = new List<int>();
			
			// This is random draw without replacement. For example, from [0,1,2], drawing position
			// 1 gives [1] and leaves [0,2], and so on until every index has been used once.
			while(siblingList.Count > 0)
			{
				randomIndex = UnityEngine.Random.Range(0, siblingList.Count);
				
				tempList.Add(siblingList[randomIndex]);
				
				siblingList.RemoveAt(randomIndex);
			}
			
			siblingList = tempList;
			
			for(int i = 0; i < toolBoxChildren.Length-1; i++)
			{
				toolBoxChildren[i].transform.SetSiblingIndex(siblingList[i]);
			}
			
			//snap to the top
			
			if (m_toolBox != null)
			{
				ScrollRect scrollRect = m_toolBox.GetComponentInChildren<ScrollRect>();
				
				if (scrollRect != null)
				{
					// Layout is rebuilt before and after setting the value 1, which is the top of
					// the scroll range, so the new content starts scrolled to the top.
					Canvas.ForceUpdateCanvases();
					scrollRect.verticalNormalizedPosition = 1f;
					Canvas.ForceUpdateCanvases();
				}
			}
			
			// Undoes the block from OnLevelConfirm and hides the indicator that SwitchLevel
			// showed.
			m_toolBox.UnblockToolboxFromInput();
			
			LoadingIndicatorHandler.instance.ShowProgressIndicator( false );
			
			m_levelSelector.RequestHide();
			
		}
		
		private void OnPieceCreated(CutoutPiece piece) 
		{
			//add puzzle reset items to container
			
			m_toolBox.AddToContainer( piece.previewDragItem.transform );
			
			
			
			piece.PiecePlaced += OnPiecePlaced;
		}
		
		
		private void OnPiecePlaced(CutoutPiece piece)
		{
			
			// GameOver fires only when the count equals numberPieces exactly.
			m_piecesPlaced++;
			
			if (m_piecesPlaced == board.numberPieces)
			{
				if (GameOver != null)
					GameOver();
			}  		
		}


		public void InitializeIntroAudio(StartCutoutActivityPayload<CutoutLevel> payload)
		{
			
			// Intro audio exists only when the start audio path is non-empty. The raw path is the
			// unique id that OnListenButtonClick checks, and contentUrl is prefixed to form the
			// clip location.
			if( payload != null && 
			   payload.m_engineInfo != null &&
			   payload.m_engineInfo.m_contentInfo != null &&
			   !string.IsNullOrEmpty(payload.m_engineInfo.m_contentInfo.m_activityStartAudioPath))
			{
				
				string clipName = payload.m_engineInfo.m_contentInfo.m_activityStartAudioPath;
				
				m_introSound = new SoundConfigParamObject();
				m_introSound.m_tag = SOUND_TAG;
				m_introSound.m_uniqueId = clipName;
				m_introSound.m_pathToClip = contentUrl + clipName;
				m_introSound.m_groupType = AudioGroupType.CONTENT_AUDIO;

				UnityAudioPlayerController.instance.PlaySound(m_introSound);
				m_listenToIntroAudio = true;

			}
			else
			{
				m_listenToIntroAudio = false;
			}

			PuzzleUiRoot uiRoot =m_uiLayer.gameObject.GetComponent<PuzzleUiRoot>();

			// The listen button is visible only when there is intro audio to replay.
			if (uiRoot.listenButton != null)
			{
				uiRoot.listenButton.gameObject.SetActive(m_listenToIntroAudio);
			}
		}

		public override void OnDestroy()
		{
			base.OnDestroy();
			
			// Clearing the listener and the static instance lets a later controller register
			// cleanly.
			Transmitter.instance.RemoveListener<PlayAgainSC>(HandleSC);
			
			m_instance = null;
		}
	}
}
