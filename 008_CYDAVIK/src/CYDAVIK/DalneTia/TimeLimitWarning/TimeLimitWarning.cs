/*
 * Shows a time-left button that survives scene loads and follows the time-limit commands broadcast
 * on the Transmitter. Awake keeps the first instance, registers the five command handlers and
 * starts with the button hidden. A time-left command rotates the button, and shows it only while
 * the warning is active and the player is outside the parent section. Navigation into a
 * parent-section scene, an inactive or disabled limit, and logout each hide the button. Tapping it
 * opens the time-left popup through the windows manager.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

using CYDAVIK.Assets.V2;
using CYDAVIK.AppSession.V1;
using CYDAVIK.DalneTia.Scenes;
using CYDAVIK.DalneTia.Popups;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.Pages.V1;
using CYDAVIK.UI.V1;

namespace CYDAVIK.DalneTia.TimeLimitWarning
{
    public class TimeLimitWarning : BasePageWithParameters
    {
        public static TimeLimitWarning instance { get; private set; }

        /// <summary>
        /// Maps child object names to tap actions, and SetupPointerEventHandler looks them up by
        /// exact name. If the TimeLeftButton object in the prefab is renamed, it loses the popup
        /// action.
        /// </summary>
        private Dictionary<string, Action> m_childActions;

        private const string TIME_LEFT_BUTTON_PATH = "Buttons/ShellButtonHandler/TimeLeftButton";
        private GameObject timeLeftButtonGameObject;


        #region ONAWAKE/ONDESTROY/REFERENCE SETUP

        protected override void Awake()
        {
            // A later copy destroys its own GameObject and never registers listeners or replaces
            // instance, so the first instance is the one that persists across scenes.
            if (instance != null)
            {
                Destroy(gameObject);
            }
            else
            {
                Transmitter.instance.AddListener<UserTimeLimitTimeLeftSC>(HandleSC);
                Transmitter.instance.AddListener<NavigationEventRequestedSC>(HandleSC);
                Transmitter.instance.AddListener<UserTimeLimitNotActiveSC>(HandleSC);
                Transmitter.instance.AddListener<UserTimeLimitDisabledSC>(HandleSC);
                Transmitter.instance.AddListener<LogoutSC>(HandleSC);

                base.Awake();

                DontDestroyOnLoad(gameObject);

                instance = this;

                Transform timeLeftButtonTransform = transform.Find(TIME_LEFT_BUTTON_PATH);
                if (timeLeftButtonTransform != null)
                {
                    timeLeftButtonGameObject = timeLeftButtonTransform.gameObject;
                    if (timeLeftButtonGameObject == null)
                    {
                        Debug.LogError("TimeLimitWarning | Could not locate timeLeftButtonGameObject at path: " + TIME_LEFT_BUTTON_PATH);
                    }
                }
                // The button starts hidden and becomes visible only when a time-left command
                // arrives with the warning active.
                timeLeftButtonGameObject.SetActive(false);

                m_childActions = new Dictionary<string, Action>()
                {
                    { "TimeLeftButton", OnTimeLeftPressed },
                };
            }
        }

        protected override void OnDestroy()
        {
            Transmitter.instance.RemoveListener<UserTimeLimitTimeLeftSC>(HandleSC);
            Transmitter.instance.RemoveListener<NavigationEventRequestedSC>(HandleSC);
            Transmitter.instance.RemoveListener<UserTimeLimitNotActiveSC>(HandleSC);
            Transmitter.instance.RemoveListener<UserTimeLimitDisabledSC>(HandleSC);
            Transmitter.instance.RemoveListener<LogoutSC>(HandleSC);

            base.OnDestroy();
        }

        protected override void SetupPointerEventHandler(GameObject child, PointerEventHandler pointerEventHandler)
        {
            Action action;
            // Children whose names are not keys in m_childActions get no tap action.
            if (m_childActions.TryGetValue(child.name, out action))
            {
                pointerEventHandler.OnTapAction += action;
            }
        }

        #endregion

        public void OnTimeLeftPressed()
        {
            WindowsManager.instance.OpenUserTimeLimitTimeLeftPopup();
        }

        public void HandleSC(UserTimeLimitTimeLeftSC command)
        {
            // localEulerAngles takes degrees, and the time left is treated as a fraction of 60 and
            // scaled to a full turn. So 15 gives 90 and 30 gives 180, while 90 gives 540 and is
            // clamped to 360.
            float radians = (command.userTimeLimitTimeLeft / 60.0f) * 360.0f;
            // Only the z rotation changes; the x and y angles are copied from the current
            // rotation.
            timeLeftButtonGameObject.transform.localEulerAngles = new Vector3(timeLeftButtonGameObject.transform.localEulerAngles.x, timeLeftButtonGameObject.transform.localEulerAngles.y, Mathf.Clamp(radians, 0, 360));

            if (command.userTimeLimitWarningActive)
            {
                // Inside the parent section an active warning leaves the button's visibility as it
                // already is.
                if (!ELASceneChecker.IsInParentSection())
                {
                    timeLeftButtonGameObject.SetActive(true);
                }
            }
            else
            {
                timeLeftButtonGameObject.SetActive(false);
            }
        }

        public void HandleSC(NavigationEventRequestedSC command)
        {
            // Entering a parent-section scene hides the button. Navigating elsewhere does not
            // reshow it; that waits for the next time-left command with the warning active.
            if (ELASceneChecker.IsSceneAParentSectionScene(command.m_scene))
            {
                timeLeftButtonGameObject.SetActive(false);
            }
        }

        public void HandleSC(UserTimeLimitNotActiveSC command)
        {
            timeLeftButtonGameObject.SetActive(false);
        }

        public void HandleSC(UserTimeLimitDisabledSC command)
        {
            timeLeftButtonGameObject.SetActive(false);
        }

        public void HandleSC(LogoutSC command)
        {
            timeLeftButtonGameObject.SetActive(false);
        }

    }
}
