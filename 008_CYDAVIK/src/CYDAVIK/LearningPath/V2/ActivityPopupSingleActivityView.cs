/*
 * Unity view for the single-activity popup, showing its template container and a row of star
 * toggles that reflect a play count. Init collects the toggles, so PlayCount and DisableStars need
 * Init to have run first.
 */
using CYDAVIK.IOC.V1.UI;

using UnityEngine.UI;

using Toggle = UnityEngine.UI.Toggle;

using UnityEngine;

namespace CYDAVIK.LearningPath.V2
{
    public class ActivityPopupSingleActivityView : View, IActivityPopupSingleActivityView, ILearningPathView
    {
        [ChildReference("ActivityStars")]
        private GameObject m_starsContainer = null;
         
        private Toggle[] m_stars = null;
        
        [ChildReference("ActivityContainer")]
        public UnityEngine.GameObject ActivityContainer { get; protected set; }

        private int m_playcount;
        public int PlayCount
        {
            get
            {
                return m_playcount;
            }
            
            set
            {
                // Counts of zero or less are stored as 0 and hide the stars. Otherwise the first
                // PlayCount toggles are switched on (a count of 2 with 3 stars turns 2 on), and a
                // count above the number of toggles turns them all on.
                if (value <= 0)
                {
                    m_playcount = 0;
                    m_starsContainer.SetActive(false);
                }
                else
                {
                    m_playcount = value;
                    m_starsContainer.SetActive(true);
                    for (int i = 0; i < m_stars.Length; i++)
                        m_stars[i].isOn = (i < m_playcount);
                }
            }
        }

        public void DisableStars()
        {
            for (int i = 0; i < m_stars.Length; i++)
                m_stars[i].isOn = false;
                
            m_starsContainer.SetActive(false);
        }

        public override void Init()
        {
            // GetComponentsInChildren without includeInactive finds only toggles on active
            // objects.
            m_stars = m_starsContainer.GetComponentsInChildren<Toggle>();
        }
      
        UnityEngine.Coroutine ILearningPathView.StartCoroutine(System.Collections.IEnumerator co)
        {
            return StartCoroutine(co);
        }

        void ILearningPathView.StopCoroutine(System.Collections.IEnumerator co)
        {
            StopCoroutine(co);
        }
    }
}
