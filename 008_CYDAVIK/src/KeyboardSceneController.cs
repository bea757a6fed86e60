/*
 * Initializes the scene controller in Awake. In Start it creates a KeyboardModel, gives it to
 * NotesLoader, and registers that model and this object's View with Facade.
 */
using UnityEngine;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;

public class KeyboardSceneController : SceneController
{
    public NotesLoader m_NotesLoader;

    
    // Use this for initialization
    void Awake()
    {
        Init();
    }

    void Start()
    {
        // NotesLoader gets the model before Facade does, so both hold the same instance.
        m_NotesLoader.KeyboardModel = new KeyboardModel();
        Facade.instance.SetNewModel(m_NotesLoader.KeyboardModel);
        Facade.instance.SetNewView(GetComponent<View>());
        
    }

    
}
