using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// SceneLoadedActionHandler is a ABCMouse specific component.
/// </summary>
public class SceneLoadedActionHandler: MonoBehaviour
{
    static SceneLoadedActionHandler m_instance;
    Dictionary<string, List<Action>> m_sceneLoadActions = new Dictionary<string, List<Action>>();

    public static SceneLoadedActionHandler instance {
        get { return m_instance;  }
    }

    protected virtual void Awake() {
        // Only the component is destroyed; its GameObject remains.
        if (m_instance != null) {
            Debug.LogError("SceneLoadedActionHandler: Instance already exists. Deleting redundant controller.");
            Destroy(this);
            return;
        }
        m_instance = this; 
    }

    /// <summary>
    /// Actions for the mapped scene run first, then those for the original name when it differs;
    /// when both names are the same, the actions run once.
    /// </summary>
    public void SceneLoaded(NavigationEventRequestedSC command) {
        //Iterate through list of actions and execute all the actions registered to it

        if (m_sceneLoadActions.ContainsKey(command.m_scene))
        {
            foreach (Action action in m_sceneLoadActions[command.m_scene])
            {
                action();
            }
        }

        if (command.m_originalSceneName != command.m_scene && m_sceneLoadActions.ContainsKey(command.m_originalSceneName))
        {
            foreach (Action action in m_sceneLoadActions[command.m_originalSceneName])
            {
                action();
            }
        }
    }

    public void RegisterAction(string scene, Action action)
    {
        if (string.IsNullOrEmpty(scene) || action == null)
        {
            Debug.LogError("Invalid input to SceneLoader Register Action");
            return;
        }

        // Duplicates are allowed, so registering the same action twice makes it run twice.
        if (m_sceneLoadActions.ContainsKey(scene))
        {
            m_sceneLoadActions[scene].Add(action);
        }
        else
        {
            List<Action> list = new List<Action>();
            list.Add(action);
            m_sceneLoadActions.Add(scene, list);
        }
    }

}
