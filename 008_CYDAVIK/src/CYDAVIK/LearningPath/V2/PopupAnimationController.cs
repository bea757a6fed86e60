/*
 * Drives a popup's Animator with up and down triggers. By polling the current state of layer 0 in
 * each FixedUpdate, it notices when the animator re-enters the idle state and then fires the
 * callback given to AnimateDown once. Awake takes the Animator from the same GameObject, so one
 * must be present there. Subclasses can hook OnAnimateUp and OnAnimateDown, which run before each
 * trigger is set.
 */
using System;
using UnityEngine;

namespace CYDAVIK.LearningPath.V2
{
  public class PopupAnimationController : MonoBehaviour
  {
    protected     Animator                _animator;
    private       AnimState               _curState;
    private       AnimState               _prevState;
    private       Action                  _onAnimateDownCompleteCallback;
    private readonly int _animhash_trigger_popupDown = Animator.StringToHash("PopupDown");
    private readonly int _animhash_trigger_popupUp   = Animator.StringToHash("PopupUp");
    private readonly int _animhash_state_popupIdle   = Animator.StringToHash("PopupIdle");
    private readonly int _animhash_state_popupDown   = Animator.StringToHash("PopupDown");
    private readonly int _animhash_state_popupUp     = Animator.StringToHash("PopupUp");
    private readonly int _animhash_state_popupHold   = Animator.StringToHash("PopupHold");
    public void AnimateUp()
    {
      OnAnimateUp();
      _animator.SetTrigger(_animhash_trigger_popupUp);
    }

    public void AnimateDown(Action onAnimateDownCompleteCallback)
    {
      OnAnimateDown();
      // Replaces any callback still pending from an earlier AnimateDown.
      _onAnimateDownCompleteCallback = onAnimateDownCompleteCallback;
      _animator.SetTrigger(_animhash_trigger_popupDown);
    }

    protected virtual void OnAnimateUp()
    {
      
    }
    protected virtual void OnAnimateDown()
    {
      
    }

    /*  PRIVATE  */
    private void Awake()
    {
      _animator = this.gameObject.GetComponent<Animator>();
    }

    protected virtual void FixedUpdate()
    {
      // Only state changes matter, and the callback fires on entering PopupIdle. A down animation
      // that never reaches idle never completes the hide, and entering idle with no pending
      // callback does nothing.
      int stateHash = _animator.GetCurrentAnimatorStateInfo(0).shortNameHash;
      _curState     = GetState(stateHash);
      // we only want on transitions
      if (_prevState == _curState) return;

      switch(_curState)
      {
        case AnimState.PopupIdle:
          _onAnimateDownCompleteCallback?.Invoke();
          _onAnimateDownCompleteCallback = null;
          break;

        default: break;
      }

      _prevState = _curState;
    }

    /// <summary>
    /// State hashes outside the four known names map to None, which counts as a transition like any
    /// other state.
    /// </summary>
    protected AnimState GetState(int stateHash)
    {
      if (stateHash == _animhash_state_popupIdle) return AnimState.PopupIdle;
      if (stateHash == _animhash_state_popupDown) return AnimState.PopupDown;
      if (stateHash == _animhash_state_popupUp) return AnimState.PopupUp;
      if (stateHash == _animhash_state_popupHold) return AnimState.PopupHold;

      return AnimState.None;
    }

    protected enum AnimState
    {
      None   = 0,
      PopupIdle = 1,
      PopupDown = 2,
      PopupUp   = 3,
      PopupHold = 4
    }
  }
}
