/*
 * Builds the home page for a classroom-linked account. Start requests two popup prefabs. Each
 * callback attaches a ClassroomLinkedPopup, which hides itself and registers its own buttons. Only
 * after both popups exist does CheckLoaded register the page's buttons in the top and bottom rows.
 * This keeps the learning path and classroom taps from reaching a popup field that is still null.
 * If either load fails, those buttons are not wired here. The learning path and classroom buttons
 * show their popups, and my lessons sends a navigation request.
 */
using System.Collections.Generic;
using CYDAVIK.Assets.V2;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.Pages.V1;
using UnityEngine;

namespace CYDAVIK.DalneTia.ClassroomLinkedHomepage
{
	public class ClassroomLinkedHomepage : BasePage
	{
		private const string LEARNING_PATH_BUTTON = "ButtonLearningPath";
		private const string CLASSROOM_BUTTON = "ButtonClassroom";
		private const string MY_LESSONS_BUTTON = "ButtonMyLessons";

		private ClassroomLinkedPopup m_learningPathPopup;
		private ClassroomLinkedPopup m_classroomPopup;

		private readonly List<string> m_buttonParents = new List<string>
		{
			"Content/UIPanel/BottomRow",
			"Content/UIPanel/TopRow"
		};
		
		protected override void Start()
		{
			BundleStorage.instance.GetInstantiatedGameObject("Pages/ClassroomLinkedAccountUI/ClassroomLinkedAccount_LearningPathPopup", OnGetInstantiatedGameObjectLearningPath);
			BundleStorage.instance.GetInstantiatedGameObject("Pages/ClassroomLinkedAccountUI/ClassroomLinkedAccount_ClassroomPopup", OnGetInstantiatedGameObjectClassroom);
		}

		private void CheckLoaded()
		{
			if (m_learningPathPopup != null && m_classroomPopup != null)
			{
				foreach (var parents in m_buttonParents)
				{
					AddHandlerToAndRegisterButtons(parents);
				}
			}
		}

		public void OnGetInstantiatedGameObjectLearningPath(bool isSuccess, GameObject obj, AssetBundleRequest info)
		{
			// Sent before the success check, so the shell panel command goes out even when this
			// popup fails to load. Only this callback sends it.
			Transmitter.instance.Send(new ChangeShellPanelSC(true));
			if (isSuccess == false || obj == null)
			{
				Debug.LogError("Can not load object " + (info != null ? info.bundleName : "null") + "in class " + GetType().Name);
				return;
			}
			
			m_learningPathPopup = obj.AddComponent<ClassroomLinkedPopup>();
			// These are the hierarchy paths inside the popup that are searched for its confirm and
			// close buttons.
			m_learningPathPopup.Initialize(new List<string>
			{
				"Content/UIPanel/Body/ImagePanel/Spacer",
				"Content/UIPanel"
			});

			CheckLoaded();
		}
		
		public void OnGetInstantiatedGameObjectClassroom(bool isSuccess, GameObject obj, AssetBundleRequest info)
		{
			if (isSuccess == false || obj == null)
			{
				Debug.LogError("Can not load object " + (info != null ? info.bundleName : "null") + "in class " + GetType().Name);
				return;
			}
			
			m_classroomPopup = obj.AddComponent<ClassroomLinkedPopup>();
			m_classroomPopup.Initialize(new List<string>
			{
				"Content/UIPanel"
			});

			CheckLoaded();
		}

		protected override void SetupPointerEventHandler(GameObject child, PointerEventHandler pointerEventHandler)
		{
			// Children with any other name keep whatever tap action they already had.
			switch (child.name)
			{
				case LEARNING_PATH_BUTTON:
					pointerEventHandler.OnTapAction = OnLearningPathButtonTap;
					break;
				case CLASSROOM_BUTTON:
					pointerEventHandler.OnTapAction = OnClassroomButtonTap;
					break;
				case MY_LESSONS_BUTTON:
					pointerEventHandler.OnTapAction = OnMyLessonsButtonTap;
					break;
			}
		}

		private void OnLearningPathButtonTap()
		{
			m_learningPathPopup.Enable();
		}

		private void OnClassroomButtonTap()
		{
			m_classroomPopup.Enable();
		}

		private void OnMyLessonsButtonTap()
		{
			Transmitter.instance.Send(new NavigationEventRequestedSC("MyLessons"));
		}
	}
}
