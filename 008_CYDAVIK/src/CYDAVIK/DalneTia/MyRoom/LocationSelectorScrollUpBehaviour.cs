/*
 * Forwards the Animator's enter and exit of the scroll-up state to LocationSelector.Instance, so
 * the selector knows when that scroll animation starts and ends.
 */
using UnityEngine;

namespace CYDAVIK.DalneTia.MyRoom
{
    public class LocationSelectorScrollUpBehaviour : StateMachineBehaviour
    {
        public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            LocationSelector.Instance.AnimationScrollUpEnter();
        }

        public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            LocationSelector.Instance.AnimationScrollUpExit();
        }
    }
}
