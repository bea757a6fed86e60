/*
 * Forwards the Animator's enter and exit of the close state to LocationSelector.Instance, so the
 * selector knows when its close animation starts and ends.
 */
using UnityEngine;

namespace CYDAVIK.DalneTia.MyRoom
{
    public class LocationSelectorCloseBehaviour : StateMachineBehaviour
    {
        public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            LocationSelector.Instance.AnimationCloseEnter();
        }

        public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            LocationSelector.Instance.AnimationCloseExit();
        }
    }
}
