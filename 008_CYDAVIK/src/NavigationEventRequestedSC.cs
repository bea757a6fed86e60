using System;
using System.Collections.Generic;
using CYDAVIK.Classroom.V1;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using UnityEngine;

/// <summary>
/// Request to go to a scene, a mapped page, a web page or an activity. The scene loader fills in
/// where the request came from (m_lastScene, m_lastParameters), so that the action stack can
/// reverse it: going back is a new request for that scene, flagged as a back action.
/// </summary>
public class NavigationEventRequestedSC : SynapseCommand, ISynapseReversalCommand
{
    public string m_scene;

    /// <summary>
    /// The name first requested, before the loader rewrote m_scene.
    /// </summary>
    public string m_originalSceneName;

    public Dictionary<string, string> m_parameters;

    public SerializableObject m_serializableParameters;

    /// <summary>
    /// The activity to start, when the request comes from the navigation resolver.
    /// </summary>
    public ActivityGroupInfo payload;

    /// <summary>
    /// The activity's engine location; the loader passes it on as the "game_engine" parameter.
    /// </summary>
    public string location;

    public bool m_doNotStack;

    public bool m_isBackAction;

    public string m_lastScene;

    public Dictionary<string, string> m_lastParameters;

    /// <summary>
    /// Called by the scene loader once the scene has loaded.
    /// </summary>
    public Action OnComplete;

    public NavigationEventRequestedSC() { }

    public NavigationEventRequestedSC(string scene, Dictionary<string, string> parameters = null, bool isBackAction = false)
    {
        m_scene = scene;
        m_parameters = parameters ?? new Dictionary<string, string>();
        m_isBackAction = isBackAction;
    }

    /// <summary>
    /// Takes an ActivityGroupInfo (scene is then the activity's location) or a SerializableObject
    /// (the parameters as an object). One constructor takes both, because typed overloads would
    /// make the common (scene, null) call ambiguous with the dictionary one.
    /// </summary>
    public NavigationEventRequestedSC(string scene, object payload) : this(scene)
    {
        if (payload is ActivityGroupInfo)
        {
            this.payload = (ActivityGroupInfo)payload;
            location = scene;
        }
        else
        {
            m_serializableParameters = payload as SerializableObject;
        }
    }

    public virtual void ReverseThisCommand()
    {
        if (string.IsNullOrEmpty(m_lastScene))
        {
            Debug.LogWarning("NavigationEventRequestedSC: no last scene to go back to from " + m_scene);
            return;
        }

        Transmitter.instance.Send(new NavigationEventRequestedSC(m_lastScene, m_lastParameters, true));
    }
}
