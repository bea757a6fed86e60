/*
 * Drives the learning path page through an asynchronous chain: it loads environment data, then the
 * environment bundle, then instantiates the environment, builds the avatar and places it on the
 * path. Initialize starts the chain with the default environment. A
 * LearningPathEnvironmentChangeCommand restarts it for the home, next or previous environment, and
 * the stored _direction decides where the avatar starts. Load failures, timeouts and a failed
 * avatar build show the build-path error popup. LearningPathToggleLoadIndicator switches the
 * loading overlay and the UI and biome cameras at each stage.
 */
using System;
using System.Collections.Generic;
using CYDAVIK.IOC.V1.Assets;
using CYDAVIK.IOC.V1.UI;
using CYDAVIK.KrakenIoc.Core.V1;
using CYDAVIK.KrakenIoc.Core.V1.Interfaces;
using CYDAVIK.LearningPath.V2.Audio;
using CYDAVIK.LearningPath.V2.Core;
using CYDAVIK.LearningPath.V2.Data;
using CYDAVIK.LearningPath.V2.Payload;
using CYDAVIK.LearningPath.V2.Utils;
using CYDAVIK.UI.V1;
using UnityEngine;

namespace CYDAVIK.LearningPath.V2
{
	/// <summary>
	/// The core controller for the LearningPath Page.
	/// </summary>
	public class LearningPathPageViewController
		: LearningPathViewControllerBase<ILearningPathPageView>,
		  ILearningPathPageViewController
	{
		#region Injected components

		/// <summary>
		/// The [Inject] fields are filled by the container, which the bindings in
		/// LearningPathPageContext supply, and stay null until injection runs.
		/// </summary>
		[Inject]
		private ILearningPathEnvironmentService _environmentManager = null;

		[Inject]
		private ILearningPathResourceManager _resourceManager = null;

		[Inject]
		private ILearningPathAudioManager _learningPathAudioManager = null;

		[Inject]
		private ICommandDispatcher _commandDispatcher = null;

		[Inject]
		private IAssetResolver _assetResolver = null;

		[Inject]
		private IAssetFactory _assetFactory = null;

		[Inject]
		private ILearningPathAvatarBuilder _avatarBuilder = null;

		[Inject]
		private IAvatarNavigatonController _avatarNavigatonController = null;

		#endregion

		/// <summary>
		/// Created in OnViewSetup on the view's UI canvas; OnEnvironmentInfoLoadComplete relies on
		/// it already existing.
		/// </summary>
		private ILearningPathUIViewController _uiController;

		private IEnvironmentViewController _environmentViewController;

		private IActivityPopupViewController _activityPreviewController;

		/// <summary>
		/// The environment most recently loaded; OnEnvironmentResourcesLoaded reads its user and
		/// environment info.
		/// </summary>
		private ILearningPathEnvironment _data;
		/// <summary>
		/// Defaults to Home, the first enum value, so the load started by Initialize places the
		/// avatar at the user's saved point.
		/// </summary>
		private LearningPathEnvironmentChangeCommand.NavigateTo _direction;

		public LearningPathPageViewController()
		{
		}

		#region ILearningPathPageViewController

		public void Initialize()
		{
			// Shows the loading overlay and hides both cameras while the old content is cleared
			// and the default environment loads.
			LearningPathToggleLoadIndicator(true, false, false);
			View.DestroyEnvironmentContent();
			_environmentManager.LoadDefaultEnvironment(OnEnvironmentInfoLoadComplete, OnEnvironmentInfoLoadFailure, OnEnvironmentInfoLoadTimeout);
		}

		private void OnEnvironmentInfoLoadComplete(ILearningPathEnvironment environment)
		{
			Debug.Log(string.Format("LearningPathPageViewController.OnEnvironmentLoadComplete - {0}".LC_GREEN(), environment.EnvironmentInfo.Name));
			_data = environment;

			_uiController.Init(environment);
			_resourceManager.ColorizePalette(_data.EnvironmentInfo.Name);
			_learningPathAudioManager.StartBackgroundMusic(environment.EnvironmentInfo.ShortName);

			string key;
			// Uses the manifest key of whichever entry the dictionary enumerator yields first, so
			// BundleInfo must hold at least one entry.
			using (Dictionary<string, LearningPathBundleInfoOnlyPayload>.Enumerator iter = environment.UnityBiomeBundleInfo.BundleInfo.GetEnumerator())
			{
				iter.MoveNext();
				key = iter.Current.Value.Manifest.Key;
			}

			_resourceManager.DownloadEnvironmentBundle(key, OnEnvironmentBundleLoaded);

		}

		private void OnEnvironmentBundleLoaded(string bundleName)
		{
			// Expects the bundle to contain assets named "environment" and "ThumbnailData".
			GameObject environmentAsset = _assetResolver.FromBundle<GameObject>(bundleName, "environment");
			GameObject thumbnailContainer = _assetResolver.FromBundle<GameObject>(bundleName, "ThumbnailData");

			_resourceManager.AddEnvironmentThumbnailsToResourceManager(thumbnailContainer);

			OnEnvironmentResourcesLoaded(environmentAsset);
		}

		private void OnEnvironmentInfoLoadFailure()
		{
			Debug.LogError("LearningPathPageViewController.OnEnvironmentLoadFailure");

			// On failure the overlay is hidden and the UI camera turned on, but the biome camera
			// stays off.
			LearningPathToggleLoadIndicator(false, true, false);
			_commandDispatcher.Dispatch<ShowBuildPathErrorPopupCommand>(new ShowBuildPathErrorPopupCommand());
		}

		private void OnEnvironmentInfoLoadTimeout()
		{
			Debug.LogError("LearningPathPageViewController.OnEnvironmentLoadTimeout");

			LearningPathToggleLoadIndicator(false, true, false);
			_commandDispatcher.Dispatch<ShowBuildPathErrorPopupCommand>(new ShowBuildPathErrorPopupCommand());
		}

		//Finishing a step in the download process
		private void OnEnvironmentResourcesLoaded(GameObject prefab)
		{
			// A null prefab only logs an error and returns; the overlay and cameras are left as
			// they were.
			if (prefab == null)
			{
				Debug.LogError("LearningPathPageViewController.OnEnvironmentPrefabLoaded() - prefab is null");
				return;
			}

			Debug.Log("LearningPathPageViewController.OnEnvironmentPrefabLoaded()".LC_MAGENTA());
			// The instantiated copy becomes the environment view, parented under
			// View.EnvironmentContent.
			var environmentGo = UnityEngine.Object.Instantiate(prefab);
			_environmentViewController = CreateViewOn<IEnvironmentViewController>(environmentGo);
			_environmentViewController.SetParent(View.EnvironmentContent);
			_environmentViewController.Init(_data);

			ILearningPathAvatar avatar = _avatarBuilder.BuildAvatar(View.EnvironmentContent, _data.UserInfo.SpriteSheet, _data.EnvironmentInfo.Name);
			if (avatar == null)
			{
				Debug.LogError("LearningPathPageViewController.OnEnvironmentResourcesLoaded - AvatarBuilder returned null");
				LearningPathToggleLoadIndicator(false, true, false);
				_commandDispatcher.Dispatch<ShowBuildPathErrorPopupCommand>(new ShowBuildPathErrorPopupCommand());
				return;
			}

			_avatarNavigatonController.Init(avatar);
			// Loading is complete here: the overlay is hidden and both cameras are enabled.
			LearningPathToggleLoadIndicator(false, true, true);

			switch (_direction)
			{
				case LearningPathEnvironmentChangeCommand.NavigateTo.Home:
					// Home resumes from the user's saved point index and then moves one step
					// forward. Next starts at the path start and Previous starts at the path end,
					// stepping forward or back respectively.
					_avatarNavigatonController.SetCurrentNavIndex(_data.UserInfo.PointIndex);
					_avatarNavigatonController.MoveToNextIndex();
					break;

				case LearningPathEnvironmentChangeCommand.NavigateTo.Next:
					_avatarNavigatonController.SetCurrentPositionToStart();
					_avatarNavigatonController.MoveToNextIndex();
					break;

				case LearningPathEnvironmentChangeCommand.NavigateTo.Previous:
					_avatarNavigatonController.SetCurrentPositionToEnd();
					_avatarNavigatonController.MoveToPreviousIndex();
					break;
			}

			_uiController.TriggerAbcMouseAnimation();
		}

		#endregion

		#region IViewController

		public override void OnViewSetup(IView view)
		{
			base.OnViewSetup(view);

			AddCommandDispatcherListeners();

			// The UI controller is created here so that it exists before Initialize's load
			// callback calls Init on it.
			_uiController = _viewFactory.Create<ILearningPathUIViewController>(View.UICanvas);

			// Places the page root at (-2000, -2000, 0) in world space.
			view.transform.position = new Vector3(-2000f, -2000f, 0f);
		}

		public override void OnViewDestroy()
		{
			base.OnViewDestroy();

			// Removes the listener added in OnViewSetup, so the destroyed controller no longer
			// handles environment change commands.
			RemoveCommandDispatcherListeners();

			_learningPathAudioManager.Shutdown();
		}

		#endregion

		#region Command Listeners
		private void AddCommandDispatcherListeners()
		{
			_commandDispatcher.AddListener<LearningPathEnvironmentChangeCommand>(LearningPathEnvironmentChangeHandler);
		}

		private void RemoveCommandDispatcherListeners()
		{
			_commandDispatcher.RemoveListener<LearningPathEnvironmentChangeCommand>(LearningPathEnvironmentChangeHandler);
		}

		/// <summary>
		/// Tears down the current path and environment content immediately, then defers the new
		/// load to a coroutine.
		/// </summary>
		private void LearningPathEnvironmentChangeHandler(LearningPathEnvironmentChangeCommand command)
		{
			LearningPathToggleLoadIndicator(true, false, false);
			_avatarNavigatonController.ClearPath();
			View.DestroyEnvironmentContent();

			// The controller is not a MonoBehaviour, so the coroutine runs on the view.
			View.StartCoroutine(ChangeEnvironmentCoroutine(command));

		}

		private void LearningPathToggleLoadIndicator(bool showOverlay, bool showUI, bool showBiome)
		{
			// The overlay is shown through a shared LoadingIndicatorHandler instance; the two
			// cameras belong to this page's view.
			LoadingIndicatorHandler.instance.ShowProgressIndicator(showOverlay);

			View.IsBiomeCameraEnabled = showBiome;
			View.IsUICameraEnabled = showUI;
		}

		#endregion

		#region change environment

		private System.Collections.IEnumerator ChangeEnvironmentCoroutine(LearningPathEnvironmentChangeCommand command)
		{
			// Waits until the end of the frame, so the load request comes after the rest of this
			// frame's work, including the teardown started by the handler.
			yield return new UnityEngine.WaitForEndOfFrame();

			try
			{
				// Set before the load call, because OnEnvironmentResourcesLoaded reads _direction
				// when the asynchronous chain finishes.
				_direction = command.m_navCommand;
				switch (command.m_navCommand)
				{
					case LearningPathEnvironmentChangeCommand.NavigateTo.Next:
						_environmentManager.LoadNextEnvironment(OnEnvironmentInfoLoadComplete, OnEnvironmentInfoLoadFailure, OnEnvironmentInfoLoadTimeout);
						break;

					case LearningPathEnvironmentChangeCommand.NavigateTo.Previous:
						_environmentManager.LoadPreviousEnvironment(OnEnvironmentInfoLoadComplete, OnEnvironmentInfoLoadFailure, OnEnvironmentInfoLoadTimeout);
						break;

					case LearningPathEnvironmentChangeCommand.NavigateTo.Home:
					// Home and any unlisted value both load the default environment.
					default:
						_environmentManager.LoadDefaultEnvironment(OnEnvironmentInfoLoadComplete, OnEnvironmentInfoLoadFailure, OnEnvironmentInfoLoadTimeout);
						break;
				}
			}
			catch (Exception ex)
			{
				// Catches only exceptions thrown while the load request is made; exceptions in
				// later callbacks are not caught here.
				Debug.LogException(ex);
			}
		}
		#endregion

	}

}
