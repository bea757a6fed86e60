/*
 * Shows and toggles a favorite heart for one activity. Init stores the starting state and,
 * optionally, the activity. Each time the object is enabled, it waits for the Animator to
 * initialize and then pushes the stored state to it. ToggleFavorite flips the state, animates it,
 * and passes it to the scene's FavoritesManager, first selecting this button's activity there when
 * one was given.
 */
using System.Collections;
using UnityEngine;
using CYDAVIK.OfflineExperience.Data;

namespace CYDAVIK.OfflineExperience.UnifiedPrefabs
{
    public class HeartButtonToggle : MonoBehaviour
    {
        [SerializeField] Animator ani;

        bool isFavorite = false;

        OfflineActivityData m_activity;

        /// <summary>
        /// A null activity keeps whatever activity was stored earlier, so only the favorite flag
        /// changes.
        /// </summary>
        public void Init (bool p_isFavorite, OfflineActivityData p_activity = null)
        {
            if (p_activity != null)
            {
                m_activity = p_activity;
            }

            isFavorite = p_isFavorite;
        }

        public void OnEnable()
        {
            StartCoroutine(WaitAndInit());
        }

        public void ToggleFavorite()
        {
            if (m_activity != null)
            {
                // SetCurrentActivity runs before FavoriteActivity below, so the manager holds this
                // activity when the new state arrives.
                FindObjectOfType<FavoritesManager>().SetCurrentActivity(m_activity);
            }

            isFavorite = !isFavorite;

            // The state is flipped before animating and reporting, so the Animator and the manager
            // both receive the new value.
            ani.SetBool("IsFavorite", isFavorite);
            FavoriteCurrentActivity(isFavorite);
        }

        IEnumerator WaitAndInit()
        {
            yield return new WaitUntil(() => ani.isInitialized);
            ani.SetTrigger("Init");
            ani.SetBool("IsFavorite", isFavorite);
        }

        public void FavoriteCurrentActivity(bool p_isFavorite)
        {
            FindObjectOfType<FavoritesManager>().FavoriteActivity(p_isFavorite);
        }
    }
}
