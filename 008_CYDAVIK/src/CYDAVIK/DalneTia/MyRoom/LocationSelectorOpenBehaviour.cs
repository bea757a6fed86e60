/*
 * Forwards the Animator's enter and exit of the open state to LocationSelector.Instance, so the
 * selector knows when its open animation starts and ends.
 */
using UnityEngine;

namespace CYDAVIK.DalneTia.MyRoom
{
    public class LocationSelectorOpenBehaviour : StateMachineBehaviour
    {
        public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            LocationSelector.Instance.AnimationOpenEnter();
        }

        public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            LocationSelector.Instance.AnimationOpenExit();
        }
    }
}
