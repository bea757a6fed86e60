/*
 * Plays a one-shot cursor hint. Awake registers the component as the static instance and hides it.
 * Play shows it, waits one second and starts the cursor animation. It then polls every frame until
 * the animation stops, calls OnAnimationEnd if it is set, and hides the object again.
 */
namespace CYDAVIK.StudentHomepage.V1
{
    using System.Collections;
    using UnityEngine;

    public class StudentHomepageTutorial : MonoBehaviour
    {
        public delegate void OnAnimationEndDelegate();

        [SerializeField]
        private GameObject m_cursor;

        [SerializeField]
        private Animation m_cursorAnimation;

        public OnAnimationEndDelegate OnAnimationEnd;

        public static StudentHomepageTutorial instance { get; set; }

        private void Awake()
        {
            instance = this;
            this.m_cursor.SetActive(false);
            // Keeps the object hidden until Play runs. Deactivating the object also stops any
            // coroutine running on it.
            this.gameObject.SetActive(false);
        }

        public void HideCursor()
        {
            this.m_cursor.SetActive(false);
        }

        public void Play()
        {
            this.gameObject.SetActive(true);
            this.m_cursor.SetActive(false);
            StartCoroutine("CoHandAnimationDelay");
        }

        private IEnumerator CoHandAnimationDelay()
        {
            yield return new WaitForSeconds(1f);
            this.m_cursor.SetActive(true);
            this.m_cursorAnimation.Play();
            StartCoroutine("CoShutdownTimer");
        }

        private IEnumerator CoShutdownTimer()
        {
            while (true)
            {
                // The end callback runs before the object is deactivated, and the deactivation
                // also ends this loop.
                if (!this.m_cursorAnimation.isPlaying)
                {
                    if (this.OnAnimationEnd != null)
                    {
                        this.OnAnimationEnd();
                    }

                    this.gameObject.SetActive(false);
                    break;
                }

                yield return null;
            }
        }
    }
}
