/*
 * Creates a StudentHomepageControl on a new empty GameObject during Awake and waits in a coroutine
 * until that control reports ready. Then it adds the StudentHomepageMain scene to the SceneLoader
 * as a stack-reset scene.
 */
using CYDAVIK.Core.V1.Scenes;
using CYDAVIK.StudentHomepage.V1;
using System.Collections;
using UnityEngine;

public class StudentHomeLandingPageLoader : MonoBehaviour
{
    StudentHomepageControl m_control;
    private void Awake()
    {
        ManualLoad();
    }
    public string GetPersistentSceneName()
    {
        return "StudentHomepageMain";
    }
    public IEnumerator WaitForStartPersistentScene()
    {
        GameObject go = new GameObject();
        m_control = go.AddComponent<StudentHomepageControl>();
        // WaitUntil checks this once per frame, so the scene is only registered after IsReady
        // becomes true.
        yield return new WaitUntil(() => {
            bool temp = true; // UnityEqualityComparer.UnityEquals will result in a warning due to comparing GameObjects. Complier will never complain on temp boolean
            return m_control.IsReady == temp;
        });
        SceneLoader.instance.AddStackResetScene(GetPersistentSceneName());
    }

    private void ManualLoad()
    {
        StartCoroutine(WaitForStartPersistentScene());
    }
}
