/*
 * Keeps a back stack of reversible commands and answers the native back button by reversing the
 * most recent one. Awake subscribes the HandleSC overloads on Transmitter and OnDestroy removes
 * the same set. Reversible commands arrive wrapped in HandleReversableCommandSC; each may trim
 * repeated entries, clear the stack when it navigates to a reset scene, or be pushed unless it
 * repeats the top scene. Back presses are ignored while popups are open, while the webview or
 * SceneLoader refuse, while a loading indicator shows, or when offline with an empty stack. The
 * popup flag and webview delegate are shared state set by other commands.
 */
using CYDAVIK.AppSession.V1;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.UI.V1;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Debug = UnityEngine.Debug;

namespace CYDAVIK.Core.V1.Scenes
{
	class ActionStack : MonoBehaviour
	{
		/// <summary>
		/// A popped navigation to one of these scenes is not reversed; it is pushed back and
		/// ActionStackIsEmptySC is sent instead.
		/// </summary>
		List<string> m_scenesToExit = new List<string>() { "TeacherLanding" };
		Stack<ISynapseReversalCommand> m_reversableCommands;

		private bool m_popupsActive = false;

		private Func<bool> m_webviewCanGoBackDelegate;

		void Awake()
		{
			m_reversableCommands = new Stack<ISynapseReversalCommand>();
			Transmitter.instance.AddListener<LogoutSC>(HandleSC);
			Transmitter.instance.AddListener<EndSessionSC>(HandleSC);
			Transmitter.instance.AddListener<NativeBackButtonPressedSC>(HandleSC);
			Transmitter.instance.AddListener<HandleReversableCommandSC>(HandleSC);
			Transmitter.instance.AddListener<PopupInstantiatedSC>(HandleSC);
			Transmitter.instance.AddListener<AllPopupsDestroyedSC>(HandleSC);
			Transmitter.instance.AddListener<WebviewCanGoBackSC>(HandleSC);
			Transmitter.instance.AddListener<ClearActionStackSC>(HandleSC);
		}

		void OnDestroy()
		{
			Transmitter.instance.RemoveListener<LogoutSC>(HandleSC);
			Transmitter.instance.RemoveListener<EndSessionSC>(HandleSC);
			Transmitter.instance.RemoveListener<NativeBackButtonPressedSC>(HandleSC);
			Transmitter.instance.RemoveListener<HandleReversableCommandSC>(HandleSC);
			Transmitter.instance.RemoveListener<PopupInstantiatedSC>(HandleSC);
			Transmitter.instance.RemoveListener<AllPopupsDestroyedSC>(HandleSC);
			Transmitter.instance.RemoveListener<WebviewCanGoBackSC>(HandleSC);
			Transmitter.instance.RemoveListener<ClearActionStackSC>(HandleSC);
		}

		/// <summary>
		/// After one frame, pops the top entry and reverses it. Example: with [A, B] (B on top), B
		/// is popped, one entry remains, so B is reversed. With only [A], the pop leaves zero, so A
		/// is pushed back and the empty signal is sent. The bottom entry is therefore never
		/// reversed.
		/// </summary>
		IEnumerator WaitOneFrameForBackButton()
		{
			yield return null;
            if (m_reversableCommands.Count == 0)
            {
                Transmitter.instance.Send<ActionStackIsEmptySC>(new ActionStackIsEmptySC());
            }
            else
            {
                ISynapseReversalCommand reversingCommand = m_reversableCommands.Pop();

                string sceneToCheck = null;
                if (reversingCommand is NavigationEventRequestedSC)
                {
                    sceneToCheck = (reversingCommand as NavigationEventRequestedSC).m_scene;
                }

                if (m_reversableCommands.Count == 0 || m_scenesToExit.Contains(sceneToCheck))
                {
                    Transmitter.instance.Send<ActionStackIsEmptySC>(new ActionStackIsEmptySC());
                    m_reversableCommands.Push(reversingCommand);
                }
                else
                {
                    if (reversingCommand != null)
                        reversingCommand.ReverseThisCommand();
                }
            }
		}

		public void HandleSC(NativeBackButtonPressedSC command)
		{
			// With no delegate registered, the webview never blocks going back.
			bool webviewCanGoBack = true;
			if(m_webviewCanGoBackDelegate != null)
			{
				webviewCanGoBack = m_webviewCanGoBackDelegate.Invoke();
			}
			
			// Any one of these conditions drops the press, so no coroutine starts and the stack is
			// untouched.
			if (m_popupsActive || !webviewCanGoBack || !SceneLoader.instance.CanGoBack() ||
				(LoadingIndicatorHandler.instance != null && LoadingIndicatorHandler.instance.IsShowing()) ||
				(!ConnectivityManager.ConnectivityManager.Instance.IsNetworkConnected() && m_reversableCommands.Count == 0))
			{
				return;
			}

			StartCoroutine(WaitOneFrameForBackButton());
		}

		public void HandleSC(PopupInstantiatedSC command)
		{
			m_popupsActive = true;
		}

		public void HandleSC(AllPopupsDestroyedSC command)
		{
			m_popupsActive = false;
		}

		public void HandleSC(WebviewCanGoBackSC command)
		{
			m_webviewCanGoBackDelegate = command.m_canGoBackDelegate;
		}

		public void HandleSC(LogoutSC command)
		{
			ClearActionStack();
		}

		public void HandleSC(EndSessionSC command)
		{
			ClearActionStack();
		}

		public void HandleSC(ClearActionStackSC command)
		{
			ClearActionStack();
		}

		public void HandleSC(HandleReversableCommandSC command)
		{
			// Trimming runs before the popup check, so repeated entries are removed even while
			// popups are open, though nothing new is pushed then.
			bool clearing = ExecuteClearingCommand(command);

			if (m_popupsActive)
			{
				return;
			}

			NavigationEventRequestedSC castCommand = command.reversableCommand as NavigationEventRequestedSC;


			if (castCommand != null && ShouldClear(castCommand))
			{
				ClearActionStack();
			}

			// A command that reports ShouldClear is never pushed. A non-navigation command leaves
			// castCommand null, and ShouldStack then returns true.
			if (!clearing && ShouldStack(castCommand))
			{
				m_reversableCommands.Push(command.reversableCommand);
			}
		}

		/// <summary>
		/// Pops entries from the top while their exact runtime type equals ClearType and stops at
		/// the first other type. It returns the command's ShouldClear flag. Example: [Nav, Assess,
		/// Assess] with ClearType Assess becomes [Nav].
		/// </summary>
		bool ExecuteClearingCommand(HandleReversableCommandSC command)
		{
			IClearingCommand castCommand = command.reversableCommand as IClearingCommand;
			bool result = false;
			if (castCommand != null)
			{
				result = castCommand.ShouldClear;
				// Clear previous repeating commands (needed for navigating in assessment, so we don't get a back stack with 20 assessment pages)
				while (m_reversableCommands.Count > 0)
				{
					ISynapseReversalCommand peen = m_reversableCommands.Peek();
					// This is an exact type match, so subclasses of ClearType are not removed.
					if (peen.GetType() != castCommand.ClearType)
					{
						break;
					}

					m_reversableCommands.Pop();
				}
			}

			return result;
		}

		/// <summary>
		/// Uses the original scene name when set, otherwise m_scene. Back actions never clear, and
		/// only scenes SceneLoader lists as reset scenes do.
		/// </summary>
		bool ShouldClear(NavigationEventRequestedSC command)
		{
			string sceneName = string.Empty;
			if (command == null)
			{
				return false;
			}

			if (!string.IsNullOrEmpty(command.m_originalSceneName))
			{
				sceneName = command.m_originalSceneName;
			}
			else
			{
				sceneName = command.m_scene;
			}

			return command != null && command.m_isBackAction == false && SceneLoader.instance.IsSceneInResetScenes(sceneName);
		}

		public bool ShouldStack(NavigationEventRequestedSC command)
		{
			if (m_reversableCommands.Count == 0)
			{
				return true;
			}

			if (command == null)
			{
				return true; // ie a non back-scene event command
			}

			ISynapseReversalCommand lastEvent = m_reversableCommands.Peek();
			NavigationEventRequestedSC castCommand = lastEvent as NavigationEventRequestedSC;

			// && binds tighter than ||, so this reads (top is a navigation to the same scene) ||
			// m_doNotStack || m_isBackAction.
			if (castCommand != null && castCommand.m_scene.Equals(command.m_scene) || command.m_doNotStack || command.m_isBackAction)
			{
				return false;
			}
			return true;
		}

		public void PrintStack()
		{
			// Stack enumeration runs from top to bottom, the same order as popping.
			foreach (ISynapseReversalCommand cmd in m_reversableCommands)
			{
				Debug.Log(cmd.Print());
			}
		}

		/// <summary>
		/// Pushes directly and skips the ShouldStack and clearing checks.
		/// </summary>
		public void AddActionIntoStack(ISynapseReversalCommand command)
		{
			m_reversableCommands.Push(command);
		}

		/// <summary>
		/// Also clears SceneLoader's last scenes, keeping both histories empty together.
		/// </summary>
		internal void ClearActionStack()
		{
			m_reversableCommands.Clear();
			SceneLoader.instance.ClearLastScenes();
		}
	}
}
