/*
 * Keeps the user's favorite activities as a JSON blob in PlayerPrefs. It loads the blob in Start,
 * or starts empty when the key is missing or blank. Callers first pick a current activity with
 * SetCurrentActivity or FavoriteActivity and then favorite or unfavorite it. Each change updates
 * the local list, then either calls the web service when the network is connected or queues an
 * offline event for later. Every change path ends in SaveChanges, so PlayerPrefs mirrors the list
 * after each call. SetOrder replaces the whole list, for example after a reorder.
 */
using CYDAVIK.Core.ConnectivityManager;
using CYDAVIK.OfflineExperience.Data;
using Newtonsoft.Json;
using UnityEngine;

namespace CYDAVIK.OfflineExperience
{
    public class FavoritesManager : MonoBehaviour
    {
        #region members

        /// <summary>
        /// Holds both the set of favorites and their order, because the list position is the order.
        /// </summary>
        FavoriteActivitiesJson m_order;
        OfflineActivityData m_currentActivty;

        readonly string ACTIVITY_ORDER_KEY = "FavoriteOrderJSon";

        #endregion

        #region functions
        void Start()
        {
            // An empty stored string is treated the same as a missing key, which avoids
            // deserializing blank JSON.
            if (PlayerPrefs.HasKey(ACTIVITY_ORDER_KEY) && !string.IsNullOrEmpty(PlayerPrefs.GetString(ACTIVITY_ORDER_KEY)))
            {
                m_order = JsonConvert.DeserializeObject<FavoriteActivitiesJson>(PlayerPrefs.GetString(ACTIVITY_ORDER_KEY));
            }
            else
            {
                m_order = new FavoriteActivitiesJson();
            }
        }

        void FavoriteCurrentActivity(bool p_isFavorite)
        {
            OfflineActivityData removeActivity = null;

            // With an empty list there is nothing to remove, so only the add path applies.
            if (m_order.m_favorites.Count == 0)
            {
                if (p_isFavorite)
                {
                    m_order.m_favorites.Add(m_currentActivty);

					if (ConnectivityManager.Instance.IsNetworkConnected())
					{
						OfflineExperienceWebServices.instance.AddFavorite(m_currentActivty.m_activityInfo.m_id);
					}
					else
					{
						OfflineEventsManager.instance.SendAddFavoriteEvent(m_currentActivty.m_activityInfo.m_id, string.Empty, string.Empty);
					}
                }
            }
            else
            {
                // The loop body does not depend on the loop item when adding, so the current
                // activity is added at most once. The break then stops the enumeration right after
                // the list changes.
                foreach (OfflineActivityData activity in m_order.m_favorites)
                {
                    if (!IsActivityFavorite(m_currentActivty.m_activityInfo.m_id))
                    {
                        if (p_isFavorite)
                        {
                            m_order.m_favorites.Add(m_currentActivty);

							if (ConnectivityManager.Instance.IsNetworkConnected())
							{
								OfflineExperienceWebServices.instance.AddFavorite(m_currentActivty.m_activityInfo.m_id);
							}
							else
							{
								OfflineEventsManager.instance.SendAddFavoriteEvent(m_currentActivty.m_activityInfo.m_id, string.Empty, string.Empty);
							}
                            break;
                        }
                    }
                    else if (!p_isFavorite && activity.m_activityInfo.m_id == m_currentActivty.m_activityInfo.m_id)
                    {
                        removeActivity = activity;
                    }
                }

                // Favoriting an activity already in the list, or unfavoriting one that is not in
                // it, reaches here with nothing to do, and the call only saves.
                if (removeActivity != null)
                {
                    m_order.m_favorites.Remove(removeActivity);

                    if (ConnectivityManager.Instance.IsNetworkConnected())
					{
						OfflineExperienceWebServices.instance.DeleteFavorite(m_currentActivty.m_activityInfo.m_id);
					}
					else
					{
						OfflineEventsManager.instance.SendDeleteFavoriteEvent(m_currentActivty.m_activityInfo.m_id);
					}
                }
            }

            SaveChanges();
        }

        /// <summary>
        /// A linear scan by activity id, so duplicate entries with one id still count as one
        /// favorite.
        /// </summary>
        public bool IsActivityFavorite(int p_id)
        {
            foreach (OfflineActivityData activity in m_order.m_favorites)
            {
                if (activity.m_activityInfo.m_id == p_id)
                {
                    return true;
                }
            }

            return false;
        }

        public void SaveChanges()
        {
            PlayerPrefs.SetString(ACTIVITY_ORDER_KEY, JsonConvert.SerializeObject(m_order));
            PlayerPrefs.Save();
        }

        public void SetCurrentActivity(OfflineActivityData p_currentActivty)
        {
            m_currentActivty = p_currentActivty;
        }

        /// <summary>
        /// Builds a minimal activity record from loose fields, setting only the ActivityInfo values
        /// that the favorites list stores.
        /// </summary>
        public void SetCurrentActivity(int p_id, string p_name, string p_url, string p_type, string p_icon, string p_iconOriginal, string p_iconText, string p_sound)
        {
            OfflineActivityData offlineActivityData = new OfflineActivityData();
            offlineActivityData.m_activityInfo = new OfflineActivityData.ActivityInfo();
            offlineActivityData.m_activityInfo.m_icon = p_icon;
            offlineActivityData.m_activityInfo.m_iconOriginal = p_iconOriginal;
            offlineActivityData.m_activityInfo.m_iconText = p_iconText;
            offlineActivityData.m_activityInfo.m_name = p_name;
            offlineActivityData.m_activityInfo.m_type = p_type;
            offlineActivityData.m_activityInfo.m_id = p_id;
            offlineActivityData.m_activityInfo.m_url = p_url;
            offlineActivityData.m_activityInfo.m_sound = p_sound;
            m_currentActivty = offlineActivityData;
        }

        public void FavoriteActivity(OfflineActivityData p_activity, bool p_isFavorite)
        {
            m_currentActivty = p_activity;
            FavoriteCurrentActivity(p_isFavorite);
        }

        public void FavoriteActivity(bool p_isFavorite)
        {
            FavoriteCurrentActivity(p_isFavorite);
        }

        /// <summary>
        /// The given object becomes the live list without a copy, so later changes made through
        /// either reference show up in both.
        /// </summary>
        public void SetOrder(FavoriteActivitiesJson p_order)
        {
            m_order = p_order;
            SaveChanges();
        }
        #endregion
    }
}
