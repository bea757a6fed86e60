/*
 * Keeps one object alive across scene loads, which clears the saved classroom choices through
 * ClassroomSaveState when the app resumes after more than an hour in the background.
 */
using UnityEngine;

namespace CYDAVIK.Classroom.V1
{
    public class ClassroomResetter : MonoBehaviour
    {
        private static ClassroomResetter m_instance = null;
        private float m_pauseTime;

        void Awake()
        {
            // A second instance destroys its own GameObject, so only the first one survives.
            if (m_instance != null)
            {
                Destroy(gameObject);
            }
            else
            {
                m_instance = this;
            }
        }

        void Start()
        {
            DontDestroyOnLoad(transform.gameObject);
        }

        private void OnApplicationPause(bool paused)
        {
            if (paused)
            {
                m_pauseTime = Time.realtimeSinceStartup;
            }
            else
            {
                // Uses real time, which keeps counting during the pause; e.g. paused at 100 s and
                // resumed at 3800 s gives 3700 > 3600, so the state is cleared.
                if (Time.realtimeSinceStartup - m_pauseTime > 3600 /* 1hr */)
                {
                    ClassroomSaveState.Clear();
                }
            }
        }
    }
}
