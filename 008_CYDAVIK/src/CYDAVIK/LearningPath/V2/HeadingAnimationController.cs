/*
 * Polls layer 0 of this GameObject's Animator on each physics step, maps the current state's
 * short-name hash to AnimState, and reacts only when that state changes. FadeIn and FadeOut set
 * Animator triggers. FadeOut also stores a callback that FixedUpdate invokes when the animator
 * next reaches the Hold state. Awake must run before either public method, because it caches the
 * Animator both of them use.
 */
using System;
using UnityEngine;

namespace CYDAVIK.LearningPath.V2
{
	/// <summary>
	/// Script to controls simple animation states for a MonoBehavior. Hook up to an Animator controller using a State Machine Stratplugin
	/// </summary>
	public class HeadingAnimationController : MonoBehaviour
	{
		#region protected

		protected enum AnimState
		{
			None,
			Idle,
			FadeIn,
			FadeOut,
			Hold
		}

		#endregion

		#region private fields
		/// <summary>
		/// Hashes of state short names, compared in GetState against shortNameHash; the trigger
		/// hashes below reuse two of these strings but refer to Animator parameters.
		/// </summary>
		private readonly int _animhash_state_fadeIn = Animator.StringToHash("FadeIn");
		private readonly int _animhash_state_fadeOut = Animator.StringToHash("FadeOut");
		private readonly int _animhash_state_hold = Animator.StringToHash("Hold");
		private readonly int _animhash_state_Idle = Animator.StringToHash("Idle");

		private readonly int _animhash_trigger_fadeOut = Animator.StringToHash("FadeOut");
		private readonly int _animhash_trigger_fadeIn = Animator.StringToHash("FadeIn");

		private Action _onFadeoutComplete;
		private Animator _animator;
		private AnimState _prevState;
		private AnimState _curState;
		private bool _isInTransition;
		#endregion

		#region public
		/// <summary>
		/// Call the 'Fadein trigger'
		/// </summary>
		public void FadeIn()
		{
			// _curState is the value sampled in the last FixedUpdate, so this check can trail the
			// animator by one physics step.
			if (_curState == AnimState.Idle)
			{
				return;
			}

			_animator.SetTrigger(_animhash_trigger_fadeIn);
		}

		/// <summary>
		/// Call the 'FadeOut trigger
		/// </summary>
		/// <param name="onFadeOutComplete"></param>
		public void FadeOut(Action onFadeOutComplete)
		{
			_onFadeoutComplete = onFadeOutComplete;
			_animator.SetTrigger(_animhash_trigger_fadeOut);
		}
		#endregion

		#region unity

		void Awake()
		{
			_animator = GetComponent<Animator>();
		}
		protected virtual void FixedUpdate()
		{
			var curStateHash = _animator.GetCurrentAnimatorStateInfo(0).shortNameHash;
			_curState = GetState(curStateHash);

			// _prevState starts as None, the enum default, so the first known state sampled counts
			// as a change.
			if (_curState == _prevState)
			{
				return;
			}

			switch (_curState)
			{
				case AnimState.Hold:
					// The callback is cleared after it runs, so one FadeOut call invokes it at
					// most once; a second FadeOut before Hold replaces the stored callback.
					if (_onFadeoutComplete != null)
					{
						_onFadeoutComplete();
					}

					_onFadeoutComplete = null;
					break;
			}

			_prevState = _curState;
		}
		#endregion

		#region private

		private AnimState GetState(int stateHash)
		{
			if (stateHash == _animhash_state_fadeIn)
			{
				return AnimState.FadeIn;
			}

			if (stateHash == _animhash_state_fadeOut)
			{
				return AnimState.FadeOut;
			}

			if (stateHash == _animhash_state_hold)
			{
				return AnimState.Hold;
			}

			if (stateHash == _animhash_state_Idle)
			{
				return AnimState.Idle;
			}

			// Any hash that matches none of the four states, including a state with another name,
			// maps to None.
			return AnimState.None;
		}
		#endregion



	}
}
