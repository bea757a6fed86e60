/*
 * Base page component that wires named button groups to handler classes found by reflection. The
 * first Awake scans every loaded type for ButtonHandlerClassAttribute and fills the static
 * buttonHandlerMap, which all pages then share. AddHandlerToAndRegisterButtons walks a group
 * container and gives each button under a matching group the mapped ButtonHandler type and a
 * PointerEventHandler. Disabling the page stops its GAF animations, and
 * HighlightButtonsFromLeftToRight steps through the buttons by horizontal position.
 */
using CYDAVIK.DalneTia.Webview;
using CYDAVIK.Analytics.V1;
using CYDAVIK.WebServices.V1;
using GAF.Core;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

namespace CYDAVIK.Pages.V1
{
	public class BasePage : MonoBehaviour
	{
		protected const string CONTENT_URL = "http://content.example";

		/// <summary>
		/// Maps group name to handler class; it is built once and then reused by every page for the
		/// rest of the run.
		/// </summary>
		protected static Dictionary<string, System.Type> buttonHandlerMap = null;

		protected bool available = false;
		/// <summary>
		/// These clips are stopped when the page is disabled, and destroyed entries are skipped.
		/// </summary>
		protected List<GAFMovieClip> m_animations = new List<GAFMovieClip>();

		protected List<GameObject> buttons = new List<GameObject>();

		protected virtual void Awake()
		{
			if (buttonHandlerMap == null)
			{
				buttonHandlerMap = new Dictionary<string, System.Type>();

				Assembly[] assemblies = System.AppDomain.CurrentDomain.GetAssemblies();
				foreach (Assembly assembly in assemblies)
				{
					System.Type[] types = assembly.GetTypes();
					foreach (System.Type type in types)
					{
						// Because inherit is false, only a class that carries the attribute itself
						// is registered, and only its first such attribute is read.
						object[] attributes = type.GetCustomAttributes(typeof(ButtonHandlerClassAttribute), false);
						if (attributes != null && attributes.Length > 0)
						{
							try
							{
								ButtonHandlerClassAttribute classAttribute = attributes[0] as ButtonHandlerClassAttribute;
								// On a duplicate group name the error is logged and the type
								// registered first keeps the key.
								if (buttonHandlerMap.ContainsKey(classAttribute.buttonGroupName))
								{
									Debug.LogErrorFormat("The key '{0}' already exists. Please set a different ButtonHandlerClassAttribute to the class '{1}'.", classAttribute.buttonGroupName, type);
								}
								else
								{
									buttonHandlerMap.Add(classAttribute.buttonGroupName, type);
								}
							}
							catch (System.Exception e)
							{
								Debug.LogException(e);
							}
						}
					}
				}
			}
		}

		protected virtual void Start()
		{
			// Requires UnityWebviewController.instance to exist when the page starts.
			UnityWebviewController.instance.m_Webview.CleanCookie("lastactivityarea");
		}

		protected virtual void OnDisable()
		{
			DisableAudioAndAnimation();
		}

		protected virtual void DisableAudioAndAnimation()
		{
			foreach(GAFMovieClip clip in m_animations)
            {
				if(clip != null)
                {
					clip.stop();
                }
            }
        }

		protected void AddHandlerToAndRegisterButtons(string subFolderName = null)
		{
			GameObject buttonsGroup = this.gameObject;
			// With no subfolder, the page object itself holds the groups; a missing subfolder is
			// logged and nothing is registered.
			if (subFolderName != null)
			{
				Transform buttonsGroupTransform = transform.Find(subFolderName);
				if (buttonsGroupTransform == null)
				{
					Debug.LogError("Cannot find Object subFolderName =  " + subFolderName + ". Child count for " + transform.name + " is " + transform.childCount + ".");
					return;
				}

				buttonsGroup = buttonsGroupTransform.gameObject;
			}

			AddHandlerToAndRegisterButtons(buttonsGroup);
		}

		protected void AddHandlerToAndRegisterButtons(GameObject buttonsGroup)
		{
			if(buttonsGroup == null)
            {
				Debug.LogWarning("buttonsGroup is null");
				return;
            }

			// Expected hierarchy: the container, then children named after a group key, then the
			// button objects under them. Children with other names are skipped, and nothing below
			// the buttons is visited.
			foreach (Transform childGroup in buttonsGroup.transform)
			{
				System.Type buttonHandlerType = null;
				if (buttonHandlerMap.TryGetValue(childGroup.gameObject.name, out buttonHandlerType))
				{
					foreach (Transform child in childGroup.transform)
					{
						if (buttons == null)
						{
							Debug.LogWarning("BasePage.AddHandlerToAndRegisterButtons - buttons is null");
						}
						buttons.Add(child.gameObject);
						AddButtonHandler(child.gameObject, buttonHandlerType);
						AddPointerEventHandler(child.gameObject);
					}
				}
			}
		}

		private void AddButtonHandler(GameObject child, System.Type buttonHandlerType)
		{
			ButtonHandler button = child.gameObject.GetComponent<ButtonHandler>();
			// An object that already has any ButtonHandler keeps it, even one of another type. The
			// mapped type must derive from ButtonHandler, and Initialize runs only when the
			// handler is added here.
			if (button == null)
			{
				if (buttonHandlerType != null)
				{
					button = child.gameObject.AddComponent(buttonHandlerType) as ButtonHandler;
					button.Initialize();
				}
				else
				{
					Debug.LogError("handler type not found colliderSubGroup = " + child.transform.parent);
				}
			}
		}

		protected virtual void AddPointerEventHandler(GameObject child)
		{
			PointerEventHandler pointerEvent = child.GetComponent<PointerEventHandler>();

			if (pointerEvent == null)
			{
				pointerEvent = child.AddComponent<PointerEventHandler>();
			}

			// Subclasses customise the handler through SetupPointerEventHandler, which runs after
			// useTapRate is set.
			pointerEvent.useTapRate = true;

			SetupPointerEventHandler(child, pointerEvent);
		}

		protected virtual void SetupPointerEventHandler(GameObject child, PointerEventHandler pointerEventHandler)
		{

		}

		public void SetAlphaToObjects(List<GameObject> objects)
		{
			foreach (GameObject tGo in objects)
			{
				Image objImg = tGo.GetComponent<Image>();
				if (objImg != null)
				{
					Color objColor = objImg.color;
					objColor.a = 0; //set alpha to 0.
					objImg.color = objColor;
				}
			}//eo foreach 
		}

		protected List<ButtonHandler> GetFirstInstanceOfEachUniqueButtonName()
		{
			Dictionary<string, ButtonHandler> uniqueButtonHandlers = new Dictionary<string, ButtonHandler>();
			ButtonHandler[] allButtonHandlers = GetComponentsInChildren<ButtonHandler>();
			foreach (ButtonHandler buttonHandler in allButtonHandlers)
			{
				// Handlers are keyed by GameObject name, so copies sharing a name count once and
				// the first one found represents them.
				if (!uniqueButtonHandlers.ContainsKey(buttonHandler.name))
				{
					uniqueButtonHandlers.Add(buttonHandler.name, buttonHandler);
				}
			}
			return new List<ButtonHandler>(uniqueButtonHandlers.Values);
		}

		protected List<ButtonHandler> GetAllButtonsWithName(string name)
		{
			List<ButtonHandler> resultButtonHandlers = new List<ButtonHandler>();
			ButtonHandler[] allButtonHandlers = GetComponentsInChildren<ButtonHandler>();
			foreach (ButtonHandler buttonHandler in allButtonHandlers)
			{
				if (buttonHandler.name.Equals(name))
				{
					resultButtonHandlers.Add(buttonHandler);
				}
			}
			return resultButtonHandlers;
		}

		protected IEnumerator HighlightButtonsFromLeftToRight(bool disableTouchUntilComplete = true)
		{
			List<ButtonHandler> uniqueButtonHandlers = GetFirstInstanceOfEachUniqueButtonName();
			// Orders the representatives by world x position, left to right.
			uniqueButtonHandlers.Sort(delegate (ButtonHandler a, ButtonHandler b) { return Mathf.FloorToInt(a.transform.position.x - b.transform.position.x); });
			for (int i = 0; i < uniqueButtonHandlers.Count; i++)
			{
				// All buttons sharing the name are handled together: ChangeEffectAlpha is called
				// on each, the routine waits one second, and then it calls ChangeEffectAlpha again
				// with the two flags swapped before moving to the next name.
				List<ButtonHandler> allButtonsWithGivenName = GetAllButtonsWithName(uniqueButtonHandlers[i].name);
				foreach(ButtonHandler buttonHandler in allButtonsWithGivenName)
                {
					yield return buttonHandler.ChangeEffectAlpha(buttonHandler.gameObject, 1.0f, true, false);
				}
				yield return new WaitForSeconds(1.0f);
				foreach (ButtonHandler buttonHandler in allButtonsWithGivenName)
				{
					yield return buttonHandler.ChangeEffectAlpha(buttonHandler.gameObject, 1.0f, false, true);
				}
			}
			yield return null;
		}

		protected virtual void OnBackActionEvent()
		{

		}
	}
}
