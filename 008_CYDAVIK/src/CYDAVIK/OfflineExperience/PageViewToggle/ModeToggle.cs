using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace CYDAVIK.OfflineExperience.PageViewToggle
{
    /// <summary>
    /// Toggle script to invoke two sets of UnityEvents with cooldown
    /// </summary>
    public class ModeToggle : MonoBehaviour
    {
        /// <summary>
        /// Event when turning toggle on
        /// </summary>
        [SerializeField]
        UnityEvent toggleA;
        /// <summary>
        /// Event when turning toggle off
        /// </summary>
        [SerializeField]
        UnityEvent toggleB;
        /// <summary>
        /// Event when user attempts to press toggle button
        /// </summary>
        [SerializeField]
        UnityEvent onTogglePress;
        /// <summary>
        /// Event when cooldown is finished
        /// </summary>
        [SerializeField]
        UnityEvent onCooldownEnd;
        /// <summary>
        /// Amount of time toggle button will be unresponsive after one event is completed
        /// </summary>
        [SerializeField]
        float coolDown;
        /// <summary>
        /// Animator to trigger animation on current set of actions 
        /// </summary>
        [SerializeField]
        Animator toggleAnimator;

        // Has user already pressed button?
        bool isCoolingDown;
        // Which action set should be invoked?
        bool toggled;

        /// <summary>
        /// When user presses button, invoke event set A or B and start coroutine to cooldown
        /// </summary>
        public void ToggleMode()
        {
            // Presses during cooldown are dropped entirely, and onTogglePress does not fire.
            if (isCoolingDown)
                return;
            onTogglePress.Invoke();
            // toggled starts false, so the first accepted press runs toggleA.
            toggled = !toggled;
            if (toggled)
            {
                //idle
                toggleA.Invoke();
            }
            else
            {
                //select
                toggleB.Invoke();
            }
            // The animator is set after both events, so it mirrors the state they acted on.
            toggleAnimator.SetBool("Toggled", toggled);
            // StartCoroutine runs CoolDown up to its first yield before returning, so the flag is
            // already set when this method ends.
            StartCoroutine(CoolDown());
        }

        /// <summary>
        /// Cooldown button to disable re-activation after it has been pressed
        /// </summary>
        /// <returns></returns>
        IEnumerator CoolDown()
        {
            isCoolingDown = true;
            // Uses scaled time, so with Time.timeScale at 0 the cooldown never ends. Deactivating
            // the GameObject stops the coroutine and leaves isCoolingDown true.
            yield return new WaitForSeconds(coolDown);
            isCoolingDown = false;
            // Fires after the flag clears, so listeners can toggle again straight away.
            onCooldownEnd.Invoke();
        }
    }
}
