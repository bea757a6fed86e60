using System;
using UnityEngine;

using CYDAVIK.DalneTia.Models.UserDataPayload;
using CYDAVIK.DalneTia.UserData;
using CYDAVIK.DalneTia.Shell;
using CYDAVIK.AppSession.V1;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.Core.V1.Utils;

using System.Runtime.CompilerServices;
using Newtonsoft.Json;

namespace CYDAVIK.StudentHomepage.V1
{
	/// <summary>
	/// Singleton that stores each learner's last active time in PlayerPrefs, keyed as "LastLogout_"
	/// plus the user id, and reports whether that time falls within the past hour.
	/// </summary>
	public class LastSessionControl : MonoBehaviour
	{
		private const string kLastLogout = "LastLogout_";
		private static LastSessionControl m_instance = null;

		private string m_UserID = System.String.Empty;

		/// <summary>
		/// Stays false until HasLogoutInTheLastHour runs, so no time is saved before the first
		/// check for this session.
		/// </summary>
		private bool m_CheckedOnce = false;

		public void setUserId(string szUserID)
		{
			this.m_UserID = szUserID;
		}
		/// <summary>
		/// Gets the instance of the Singleton.
		/// </summary>
		/// <value>The instance of the Singleton Object.</value>
		public static LastSessionControl instance
		{
			get { return m_instance; }
		}

		/// <summary>
		/// Awake initializes the Singleton object the first time it is referenced.
		/// </summary>
		private void Awake()
		{
			if ( m_instance != null )
			{
				//if there is more than one Singleton Object, only keep one.
				Destroy(this);
			}
			else
			{
				m_instance = this;

				// Listeners are added only by the instance that is kept, so duplicates never
				// subscribe.
				Transmitter.instance.AddListener<LogoutSC>(HandleSC);
                Transmitter.instance.AddListener<UserDataUpdatedSC>(HandleSC);
			}
		}

		/// <summary>
		/// Called just prior to destruction and cleans up the Singleton Object instance reference.
		/// </summary>
		private void OnDestroy()
		{
			Transmitter.instance.RemoveListener<LogoutSC>(HandleSC);
            Transmitter.instance.RemoveListener<UserDataUpdatedSC>(HandleSC);
		}

		/// <summary>
		/// Writes the current local time for the current user. Does nothing before the first check
		/// or when no user id is set.
		/// </summary>
		public void SaveTimeToPlayerPref() 
		{
            if (!m_CheckedOnce)
            {
                return;
            }
            if ( !string.IsNullOrEmpty(m_UserID))
			{
				DateTime currentTime = DateTime.Now;
                // Stored without a time zone or culture marker; it is read back with
                // Convert.ToDateTime, which uses the current culture.
                PlayerPrefs.SetString( kLastLogout + m_UserID, currentTime.ToString("yyyy-M-d HH:mm:ss") );
            }
		}
		// Whencalling this on changeuser, it should end the current session by saving the playerprefs into the previous account;
        public void HandleSC(UserDataUpdatedSC command)
        {
			AccountData currentUser = UserDataManager.instance.GetCurrentUser();
			// Runs only on a real switch from one known user to another; the first user set, or
			// the same user again, is ignored.
			if (currentUser != null && this.m_UserID != currentUser.m_id 
                && !string.IsNullOrEmpty(m_UserID))
			{
				
                ChangeUser();
				
			}
        }
		// Only for changing user, should no longer have logic in logout (for student)
		public void ChangeUser()
		{
            // Without a homepage control, nothing is saved and no flag is set.
            if (StudentHomepageControl.instance != null)
			{
                // Saved while m_UserID still holds the old user, so the time goes to the account
                // being left.
                SaveTimeToPlayerPref();
				Debug.LogWarning("Change VO: Change User");
				StudentHomepageControl.instance.b_ChangeUserLastSession = true;
			}
				
		}
		// This is for student and teacher
        public void HandleSC(LogoutSC command)
        {
			// Clearing the id makes later focus, pause or quit saves no-ops until setUserId is
			// called again.
			m_UserID = string.Empty;
        }
        #region Java Methods
		void OnApplicationQuit()
		{
            SaveTimeToPlayerPref();
        }
		void OnApplicationFocus( bool focusStatus)
		{
			// Runs on both gaining and losing focus, so the stored time is refreshed on every
			// focus change.
			SaveTimeToPlayerPref();
        }
		void OnApplicationPause(bool pauseStatus)
		{
			SaveTimeToPlayerPref();
        }
        #endregion

		public bool HasLogoutInTheLastHour()
		{
            // This should always be called first. 
            //This is for not assuming that the user has logged out for the first time they launch the app
            m_CheckedOnce = true;
            if (string.IsNullOrEmpty(m_UserID))
			{
                Debug.LogError("UserID is empty!");
				// An empty user id is treated as a recent logout.
				return true;
			}
            string lastTimeAndDate = PlayerPrefs.GetString(kLastLogout + m_UserID, string.Empty);

            DateTime lastDateTime = new DateTime(1900,1,1); // Mon Jan 01 1900
            try
            {
                // An empty or unparsable string throws here; the catch clears lastTimeAndDate so
                // it is handled like a first login.
                lastDateTime = Convert.ToDateTime(lastTimeAndDate);
            }
            catch( Exception e)
            {
                Debug.LogError(e.Message+"\nlastTimeAndDate: "+lastTimeAndDate);
                lastTimeAndDate = string.Empty;
            }
            DateTime currentDateTime = DateTime.Now;

            Debug.Log("lastDateTime: " + lastDateTime.ToString("u"));
            Debug.Log("currentDateTime: " + currentDateTime.ToString("u"));

			if (string.IsNullOrEmpty(lastTimeAndDate))
			{
				Debug.Log("LastSessionControl HaasLogoutInTheLastHour = true. empty lastTimeAndDate");
                SaveTimeToPlayerPref();  // Since it is empty, this is a first login. Save it in playerprefs
				return true;
			}
            // Both bounds are needed: a stored time in the future gives a negative span and
            // returns false. Example: last 10:00, now 10:45 gives 0.75 hours, so true; now 11:00
            // gives 1.0 hours, so false.
            if ((currentDateTime - lastDateTime).TotalHours < 1 )
            { 
                if( (currentDateTime - lastDateTime).TotalHours > 0)
                {
                    Debug.Log("LastSessionControl HaasLogoutInTheLastHour = true. current time - last dateTime less than one hour");
                    return true;
                }
            }
            return false;
        }
    }
}
