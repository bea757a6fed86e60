/*
 * Tracks a user's play-time limit by pairing a local countdown with server timer records. A new
 * member id in UserDataUpdatedSC (CN market only), a later non-parent navigation, or an extended,
 * disabled or refresh command fetches the server timer. Each reply goes through
 * InternalTimerLogic, which broadcasts reset, warning, expired, time-left or not-active commands
 * and restarts the countdown while the timer is active. When the countdown ends,
 * SERVER_TIME_UPDATE_INTERVAL of use is reported and the reply is handled the same way; once time
 * is up, expiry only polls. Parent-section scenes and app pauses stop the countdown.
 */
using UnityEngine;

using CYDAVIK.DalneTia.Client.Endpoints;
using CYDAVIK.WebServices.V1;
using CYDAVIK.DalneTia.Models.User;
using CYDAVIK.DalneTia.Models;
using CYDAVIK.DalneTia.UserData;
using CYDAVIK.DalneTia.Scenes;

using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.Core.V1.Utils;

public class UserTimeLimitController : MonoBehaviour
{
    /// <summary>
    /// This is both the local countdown length in seconds and the amount of use reported to the
    /// server each cycle.
    /// </summary>
    private const int SERVER_TIME_UPDATE_INTERVAL = 60;
    /// <summary>
    /// A server time left at or below this value, and at least 1, triggers the warning command.
    /// </summary>
    public const int TIME_LIMIT_WARNING_LENGTH = 60;

    /// <summary>
    /// Counts down by Time.deltaTime while enabled. It starts at 0 so the first ResetLocalTimer
    /// refills it, and it keeps a partly elapsed cycle across stops.
    /// </summary>
    private float userTimeLimitLocalTimer = 0f;

    private bool userTimeLimitTimerEnabled = false;
    /// <summary>
    /// Cleared only when ResetLocalTimer refills an expired countdown, which happens right after
    /// the warning check in each reply that follows an expired cycle. So the warning is sent again
    /// on every such reply while time left stays in range. A mid-cycle refresh leaves the flag set
    /// and does not resend it.
    /// </summary>
    private bool timeLimitWarningFired = false;
    /// <summary>
    /// Set only when a pause stops a running countdown. Resuming therefore restarts the countdown
    /// only in that case, not when it was already stopped, for example in a parent-section scene.
    /// </summary>
    private bool backgroundTriggeredStop = false;
    /// <summary>
    /// Set when the server reports time up. While it is set, expired cycles fetch the timer instead
    /// of reporting more use, and the next reply without time up first sends UserTimeLimitResetSC.
    /// </summary>
    private bool serverTimerExpired = false;

    /// <summary>
    /// Holds the last computed server time left and stays 0 until the first reply.
    /// </summary>
    private int serverTimeLeftForCurrentUser = 0;

    private string lastActiveTimerUserId = string.Empty;
    private string currentActiveTimerUserId = string.Empty;

    private void Awake()
    {
        Transmitter.instance.AddListener<UserDataUpdatedSC>(HandleSC);
        Transmitter.instance.AddListener<UserTimeLimitExtendedSC>(HandleSC);
        Transmitter.instance.AddListener<UserTimeLimitDisabledSC>(HandleSC);
        Transmitter.instance.AddListener<UserTimeLimitRefreshSC>(HandleSC);
        Transmitter.instance.AddListener<RequestUserTimeLeftSC>(HandleSC);
        Transmitter.instance.AddListener<NavigationEventRequestedSC>(HandleSC);
    }

    private void OnDestroy()
    {
        Transmitter.instance.RemoveListener<UserDataUpdatedSC>(HandleSC);
        Transmitter.instance.RemoveListener<UserTimeLimitExtendedSC>(HandleSC);
        Transmitter.instance.RemoveListener<UserTimeLimitDisabledSC>(HandleSC);
        Transmitter.instance.RemoveListener<UserTimeLimitRefreshSC>(HandleSC);
        Transmitter.instance.RemoveListener<RequestUserTimeLeftSC>(HandleSC);
        Transmitter.instance.RemoveListener<NavigationEventRequestedSC>(HandleSC);
    }

    public void HandleSC(UserDataUpdatedSC command)
    {
        if (MarketAndLanguage.GetMarketInfoString() == "CN")
        {
            Debug.Log("<color=green>Handling UserDataUpdatedSC event.</color>");

            // The previous id is kept only for this comparison. The first update after start
            // compares against the initial empty id, so any member id starts tracking.
            lastActiveTimerUserId = currentActiveTimerUserId;
            currentActiveTimerUserId = UserDataManager.MemberId;

            // The same member arriving again changes nothing, so repeated updates do not restart
            // the timer.
            if (currentActiveTimerUserId != lastActiveTimerUserId)
            {
                Debug.Log("<color=green>Different user detected.</color>");

                InitNewUser();
            }
        }
    }

    public void HandleSC(NavigationEventRequestedSC command)
    {
        // Navigation is ignored until a user has been recorded by an update in the CN market.
        if (!string.IsNullOrEmpty(currentActiveTimerUserId))
        {
            if (ELASceneChecker.IsSceneAParentSectionScene(command.m_scene))
            {
                Debug.Log("<color=green>Stopping timer for handling NavigationEventRequestedSC event, command.m_scene: " + command.m_scene + "</color>");
                StopLocalTimer();
            }
            else
            {
                // Leaving for any non-parent scene fetches the server timer. The countdown
                // restarts only if that reply says the timer is active.
                TryEnableUserTimer();
            }
        }
    }

    public void HandleSC(UserTimeLimitExtendedSC command)
    {
        StopAndRefresh();
    }

    public void HandleSC(UserTimeLimitDisabledSC command)
    {
        StopAndRefresh();
    }

    public void HandleSC(UserTimeLimitRefreshSC command)
    {
        StopAndRefresh();
    }

    private void StopAndRefresh()
    {
        // ResetLocalTimer refills only an expired countdown, so a refresh mid-cycle keeps the
        // remaining time. For example, 25 seconds left stay 25 when the reply restarts the
        // countdown.
        StopLocalTimer();
        ResetLocalTimer();
        TryEnableUserTimer();
    }

    private void InitNewUser()
    {
        StopLocalTimer();
        TryEnableUserTimer();
    }

    /// <summary>
    /// Nothing is enabled here directly. The countdown starts only in InternalTimerLogic when the
    /// fetched timer is active, and a failed fetch only logs.
    /// </summary>
    private void TryEnableUserTimer()
    {
        Debug.Log("<color=green>TryEnableUserTimer for user: " + currentActiveTimerUserId + "</color>");
        
        GetUserTimer();
    }

    #region EventCalls - Update/Get User Timer Activity

    private void GetUserTimer()
    {
        User.GetUserTimerActivity(currentActiveTimerUserId, OnGetUserTimerActivitySuccess, OnGetUserTimerActivityError, false);
    }

    private void OnGetUserTimerActivitySuccess(GetUserTimerActivity serverTimer)
    {
        Debug.Log("<color=green>OnGetUserTimerActivitySuccess serverTimer: " + serverTimer + "</color>");
        
        InternalTimerLogic(serverTimer.active, serverTimer.timeUp, serverTimer.timeLimit, serverTimer.timeUsed);
    }

    private void OnGetUserTimerActivityError(IEndpointError error)
    {
        Debug.LogError("<color=red>OnGetUserTimerActivityError returned an error: " + error + "</color>");
    }

    #endregion

    #region Life Cycle

    private void OnApplicationPause(bool paused)
    {
        Debug.Log("<color=green>OnApplicationPause called with [paused=" + paused + "]</color>");

        if (paused)
        {
            if (userTimeLimitTimerEnabled)
            {
                backgroundTriggeredStop = true;
                StopLocalTimer();
            }
        }
        else
        {
            if (backgroundTriggeredStop)
            {
                backgroundTriggeredStop = false;

                StartLocalTimer();
            }
        }
    }

    #endregion

    #region Update Timer

    private void Update()
    {
        // Time.deltaTime is scaled by Time.timeScale, so a zero time scale also halts the
        // countdown.
        TryTickUserTimeLimitTimer(Time.deltaTime);
    }

    private void TryTickUserTimeLimitTimer(float tickAmount)
    {
        if (userTimeLimitTimerEnabled)
        {
            userTimeLimitLocalTimer -= tickAmount;

            if (userTimeLimitLocalTimer <= 0.0f)
            {
                OnLocalTimerExpired();
            }
        }
    }

    private void OnLocalTimerExpired()
    {
        // The countdown stays at or below zero until a reply refills it. Without stopping first,
        // Update would call this method, and send another request, on every frame.
        StopLocalTimer();

        Debug.Log("<color=green>OnLocalTimerExpired. Calling API UpdateUserTimerActivity with " + SERVER_TIME_UPDATE_INTERVAL + " seconds for user: " + currentActiveTimerUserId + "</color>");

        if (!serverTimerExpired)
        {
            User.UpdateUserTimerActivity(currentActiveTimerUserId, SERVER_TIME_UPDATE_INTERVAL, OnUpdateUserTimerActivitySuccess, OnUpdateUserTimerActivityError, false);
        }
        else
        {
            //Only poll the server each timer cycle without adding used time, in effect paused
            TryEnableUserTimer();
        }
    }

    private void OnUpdateUserTimerActivitySuccess(UpdateUserTimerActivity serverTimer)
    {
        Debug.Log("<color=green>OnUpdateUserTimerActivityComplete serverTimer:</color> " + serverTimer);

        InternalTimerLogic(serverTimer.active, serverTimer.timeUp, serverTimer.timeLimit, serverTimer.timeUsed);
    }

    private void InternalTimerLogic(bool timerActive, bool timeUp, int timeLimit, int timeUsed)
    {
        if (timerActive)
        {
            // For example, a limit of 120 with 30 used gives 90, while 150 used gives -30, which
            // is clamped to 0.
            serverTimeLeftForCurrentUser = Mathf.Clamp((timeLimit - timeUsed), 0, timeLimit);

            if (!timeUp)
            {
                if (serverTimerExpired)
                {
                    // A reply without time up that follows an expired one first announces the
                    // reset.
                    OnUserTimeLimitReset(new UserTimeLimitResetSC());
                }

                serverTimerExpired = false;

                //Refire the warning event upon update if the timer is still active
                UserTimeLimitWarningCheck(serverTimeLeftForCurrentUser);
            }
            else
            {
                serverTimerExpired = true;

                OnUserTimeLimitExpired(new UserTimeLimitExpiredSC());
            }

            // Sent in both branches. It carries the flag set by this reply's warning check, before
            // ResetAndStartLocalTimer can clear it.
            OnUserTimeLimitTimeLeft(new UserTimeLimitTimeLeftSC(serverTimeLeftForCurrentUser, timeLimitWarningFired));

            // The countdown keeps running even when time is up, so later cycles keep polling the
            // server.
            ResetAndStartLocalTimer();
        }
        else
        {
            //Timer is turned off by a parent. Stop updating the server.
            StopLocalTimer();

            // No countdown runs after this. A later user change, non-parent navigation or refresh
            // command fetches the timer again.
            OnUserTimeLimitNotActive(new UserTimeLimitNotActiveSC());
        }
    }

    private void OnUpdateUserTimerActivityError(IEndpointError error)
    {
        Debug.LogError("<color=red>UpdateUserTimerActivity returned an error:</color> " + error);
    }

    #endregion

    #region Timer

    private void StartLocalTimer()
    {
        userTimeLimitTimerEnabled = true;
    }

    private void StopLocalTimer()
    {
        userTimeLimitTimerEnabled = false;
    }

    private void ResetLocalTimer()
    {
        // Mathf.Approximately also treats a tiny remainder near zero as expired.
        if (userTimeLimitLocalTimer <= 0.0f || Mathf.Approximately(userTimeLimitLocalTimer, 0f))
        {
            userTimeLimitLocalTimer = (float)SERVER_TIME_UPDATE_INTERVAL;
            timeLimitWarningFired = false;
        }
    }

    private void ResetAndStartLocalTimer()
    {
        Debug.Log("<color=green>ResetAndStartLocalTimer for user: " + currentActiveTimerUserId + "</color>");
        
        ResetLocalTimer();

        StartLocalTimer();
    }

    private void UserTimeLimitWarningCheck(int serverTimeleft)
    {
        // The range is 1 to TIME_LIMIT_WARNING_LENGTH inclusive: 45 warns and 61 does not. 0 does
        // not warn either and is left to the expired path.
        if (serverTimeleft <= TIME_LIMIT_WARNING_LENGTH && serverTimeleft >= 1 && timeLimitWarningFired == false)
        {
            timeLimitWarningFired = true;

            OnUserTimeLimitWarningReached(new UserTimeLimitWarningReachedSC(serverTimeleft));
        }
    }

    #endregion

    public void HandleSC(RequestUserTimeLeftSC command)
    {
        // Answers from the cached value without contacting the server.
        OnResponseUserTimeLeftSC(new ResponseUserTimeLeftSC(serverTimeLeftForCurrentUser));
    }

    #region Events

    /// <summary>
    /// Each protected virtual On method logs and broadcasts its command through the Transmitter,
    /// giving subclasses one place to intercept it.
    /// </summary>
    protected virtual void OnResponseUserTimeLeftSC(ResponseUserTimeLeftSC command)
    {
        Debug.Log("<color=green>OnResponseUserTimeLeftSC with userTimeLimitTimeLeft: " + command.userTimeLimitTimeLeft + "</color>");

        Transmitter.instance.Send(command);
    }

    protected virtual void OnUserTimeLimitTimeLeft(UserTimeLimitTimeLeftSC command)
    {
        Debug.Log("<color=green>OnUserTimeLimitTimeLeft with userTimeLimitTimeLeft: " + command.userTimeLimitTimeLeft + " and userTimeLimitWarningActive: " + command.userTimeLimitWarningActive + "</color>");

        Transmitter.instance.Send(command);
    }

    protected virtual void OnUserTimeLimitWarningReached(UserTimeLimitWarningReachedSC command)
    {
        Debug.Log("<color=green>OnUserTimeLimitWarningReached!</color>");

        Transmitter.instance.Send(command);
    }

    protected virtual void OnUserTimeLimitExpired(UserTimeLimitExpiredSC command)
    {
        Debug.Log("<color=green>OnUserTimeLimitExpired!</color>");

        Transmitter.instance.Send(command);
    }

    protected virtual void OnUserTimeLimitReset(UserTimeLimitResetSC command)
    {
        Debug.Log("<color=green>OnUserTimeLimitNotExpired!</color>");

        Transmitter.instance.Send(command);
    }

    protected virtual void OnUserTimeLimitNotActive(UserTimeLimitNotActiveSC command)
    {
        Debug.Log("<color=green>OnUserTimeLimitNotActive!</color>");

        Transmitter.instance.Send(command);
    }

    #endregion
}
