/*
 * Waits five seconds after this component starts, then loads the scene named NewFirstScene by
 * name.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace CYDAVIK.Core.V1.Scenes
{
    public class GoToNewFirstScene : MonoBehaviour
    {
        void Start()
        {
            StartCoroutine(GoToAfterTime());
        }

        static public IEnumerator GoToAfterTime()
        {
            yield return new WaitForSeconds(5);
            SceneManager.LoadScene("NewFirstScene");
        }
    }
}
