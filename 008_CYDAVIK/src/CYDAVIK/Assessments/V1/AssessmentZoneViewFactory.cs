/*
 * Builds the assessment screens inside the UI layer's "FrameScaler" child and keeps one reference
 * to each, so callers get the same screen back. Home and experience come from Resources prefabs,
 * while completion and my-activity screens come from the injected view factory as view
 * controllers. Home and experience are built only when missing. The completion screen is torn down
 * and rebuilt on every request, and the my-activity controller is re-initialised if its object
 * still exists. DestroyView removes a screen; Unity's == then reports the destroyed object as
 * null, so the Is*Created flags turn false and the next create call builds it again.
 */
using CYDAVIK.Assessments.V1.Commands;
using CYDAVIK.Assessments.V1.Completion;
using CYDAVIK.Assessments.V1.MyActivity;
using CYDAVIK.Core.V1.UI;
using CYDAVIK.Core.Utils.V2;
using CYDAVIK.KrakenIoc.Core.V1;
using CYDAVIK.UIServices.V1.Interfaces;
using UnityEngine;

namespace CYDAVIK.Assessments.V1
{
	public class AssessmentZoneViewFactory : IAssessmentZoneViewFactory
	{
		/// <summary>
		/// Each prefab name is both the Resources load path and the name given to the spawned
		/// object.
		/// </summary>
		private const string AE_PREFAB_NAME = "AssessmentExperience";
		private const string HOME_PREFAB_NAME = "ParentAssessmentCenter";
		private const string MY_ACTIVITY_MAIN = "MyActivityMain";

		[Inject]
		private IViewFactory _viewFactory;

		private GameObject _experienceGameObject;
		private GameObject _homeGameObject;
		private GameObject _completionGameObject;
		/// <summary>
		/// Held as the controller rather than a GameObject because a reused screen has to be
		/// re-initialised through it.
		/// </summary>
		private IMyActivityViewController _myActivitiesViewController;

		public bool IsHomeCreated
		{
			get { return _homeGameObject != null; } 
		}

		public bool IsExperienceCreated
		{
			get { return _experienceGameObject != null; } 
		}

		public bool IsCompletionCreated
		{
			get { return _completionGameObject != null; } 
		}

		public GameObject CreateAssessmentExperienceView()
		{
			if (_experienceGameObject == null)
			{
				CreateAssessmentExperience();
			}
			
			return _experienceGameObject;
		}

		public GameObject CreateAssessmentCenterView()
		{
			if (_homeGameObject == null)
			{
				CreateAssessmentHome();
			}

			return _homeGameObject;
		}

		public GameObject CreateCompletionScreenView(string destinationKey, int assessmentId, int? instanceId, System.Action<int> callback)
		{
			// Any earlier completion screen is destroyed first, so only one is tracked at a time.
			if (_completionGameObject != null)
			{
				DestroyView(ZoneType.Completion);
			}
			
			// The player-complete destination gets the player completion controller; every other
			// key gets the Theme0 controller.
			if (destinationKey == AssessmentCenterConstants.DESTINATION_ASMTPLAYER_COMPLETE)
			{
				CreateAssessmentPlayerCompletion(assessmentId, instanceId, callback);
			}
			else
			{
				CreateAssessmentCompletion(assessmentId, instanceId, callback);
			}

			return _completionGameObject;
		}

		public IMyActivityViewController CreateMyActivitiesMainView(AssessmentNavigationDestination destination, int? id = null)
		{
			// The controller reference can outlive its GameObject after DestroyView, so both are
			// checked before reuse.
			if (_myActivitiesViewController == null || _myActivitiesViewController.GameObject == null)
			{
				CreateMyActivityMain(destination, id);
			}
			else
			{
				// On reuse only Init runs; the screen is not reparented and its sibling position
				// does not change.
				_myActivitiesViewController.Init(destination, id);
			}

			return _myActivitiesViewController;
		}

		private void CreateAssessmentHome()
		{
			Transform uiLayerTransform = UILayer.Find().transform;

			var prefab = Resources.Load(HOME_PREFAB_NAME);
			GameObject home = Object.Instantiate(prefab) as GameObject;
			// Passing false keeps the prefab's local position, rotation and scale relative to
			// FrameScaler instead of preserving its world placement.
			home.transform.SetParent(uiLayerTransform.Find("FrameScaler"), false);
			home.name = HOME_PREFAB_NAME;
			// As the first child the home screen draws beneath its siblings; the experience screen
			// below is made the last child so it draws on top.
			home.transform.SetAsFirstSibling();
			_homeGameObject = home;
		}

		private void CreateAssessmentExperience()
		{
			Transform uiLayerTransform = UILayer.Find().transform;

			var prefab = Resources.Load(AE_PREFAB_NAME);
			GameObject experience = Object.Instantiate(prefab) as GameObject;
			experience.transform.SetParent(uiLayerTransform.Find("FrameScaler"), false);
			experience.name = AE_PREFAB_NAME;
			experience.transform.SetAsLastSibling();
			_experienceGameObject = experience;
		}

		private void CreateAssessmentCompletion(int assessmentId, int? instanceId, System.Action<int> callback)
		{
			Transform uiLayerTransform = UILayer.Find().transform;

			ICompeltionScreenViewController viewController = _viewFactory.Create<ICompletionScreenTheme0ViewController>();
			
			// With a null controller nothing is parented or recorded, and only a warning is
			// logged.
			if (viewController == null)
			{
				CYDAVIKLog.LogWarning(AssessmentLogCat.Core, "Could not instantiate the completion screen");
				
				return;
			}

			viewController.Transform.SetParent(uiLayerTransform.Find("FrameScaler"), false);
			viewController.GameObject.name = "CompletionScreenPA";
			_completionGameObject = viewController.GameObject;
			
			// Init runs after parenting and naming, whereas CreateMyActivityMain initialises
			// before parenting.
			viewController.Init(assessmentId, instanceId, callback);
		}

		private void CreateAssessmentPlayerCompletion(int assessmentId, int? instanceId, System.Action<int> callback)
		{
			Transform uiLayerTransform = UILayer.Find().transform;

			ICompeltionScreenViewController viewController = _viewFactory.Create<IASMTPlayerCompletionViewController>();
			if (viewController == null)
			{
				CYDAVIKLog.LogWarning(AssessmentLogCat.Core, "Could not instantiate the completion screen");

				return;
			}

			viewController.Transform.SetParent(uiLayerTransform.Find("FrameScaler"), false);
			viewController.GameObject.name = "CompletionScreenASMTPlayer";
			_completionGameObject = viewController.GameObject;
			
			viewController.Init(assessmentId, instanceId, callback);
		}

		private void CreateMyActivityMain(AssessmentNavigationDestination destination, int? id)
		{
			Transform uiLayerTransform = UILayer.Find().transform;

			IMyActivityViewController viewController = _viewFactory.Create<IMyActivityViewController>();
			viewController.Init(destination, id);

			viewController.Transform.SetParent(uiLayerTransform.Find("FrameScaler"), false);
			viewController.GameObject.name = MY_ACTIVITY_MAIN;
			viewController.Transform.SetAsFirstSibling();
			_myActivitiesViewController = viewController;
		}

		/// <summary>
		/// Puts a panel on top of its siblings and resets it to fill its anchors: unit scale, zero
		/// offsets at both corners, and local z set to 0 while x and y are kept.
		/// </summary>
		private void NormalizeNewPanel(GameObject panel)
		{
			panel.transform.SetAsLastSibling();
			RectTransform myRectTransform = panel.GetComponent<RectTransform>();
			myRectTransform.localScale = Vector3.one;
			myRectTransform.offsetMin = Vector2.zero;
			myRectTransform.offsetMax = Vector2.zero;
			myRectTransform.transform.localPosition = new Vector3(myRectTransform.transform.localPosition.x, myRectTransform.transform.localPosition.y, 0);
		}

		public void DestroyView(ZoneType zoneType)
		{
			// Home, experience and completion each map to their own object. Both my-activity zone
			// types share the one my-activity screen, and any other value does nothing.
			switch (zoneType)
			{
				case ZoneType.Home:
					DestroyView(_homeGameObject);
					break;
				case ZoneType.Experince:
					DestroyView(_experienceGameObject);
					break;
				case ZoneType.Completion:
					DestroyView(_completionGameObject);
					break;
				case ZoneType.MyActivityHome:
				case ZoneType.MyActivitySkillIndex:
					DestroyView(_myActivitiesViewController == null ? null : _myActivitiesViewController.GameObject);
					break;
			}
		}

		private void DestroyView(GameObject gameObject)
		{
			// Covers the null cases, including a my-activity controller that was never created.
			if (gameObject != null)
			{
				GameObject.Destroy(gameObject);
			}
		}
	}
}
