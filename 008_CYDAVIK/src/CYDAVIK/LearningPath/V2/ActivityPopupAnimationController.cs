/*
 * Drives a popup's Animator with up and down triggers and a Completed flag, and detects when a
 * close has finished by polling the base layer's current state. FixedUpdate watches for state
 * changes: entering PopupDown marks the popup as closing, and a later entry into PopupIdle while
 * closing raises PopupClosedEvent and deactivates the GameObject. Awake must have cached the
 * Animator before any Animate call.
 */
using System;
using UnityEngine;

namespace CYDAVIK.LearningPath.V2
{
	[RequireComponent(typeof(Animator))]
	public class ActivityPopupAnimationController : MonoBehaviour 
	{
		#region Variables
		
		private Animator m_animator;
		private int _prevAnimStateHash = 0;
		
		private readonly int _animhash_trigger_popupDown = Animator.StringToHash("PopupDown");
		private readonly int _animhash_trigger_popupUp = Animator.StringToHash("PopupUp");
		private readonly int _animhash_param_bool_completed = Animator.StringToHash("Completed");
		
		private readonly int _animhash_state_popupHold = Animator.StringToHash("PopupHold");
		private readonly int _animhash_state_popupHoldCompleted = Animator.StringToHash("PopupHoldCompleted");
		private readonly int _animhash_state_popupDown = Animator.StringToHash("PopupDown");
		private readonly int _animhash_state_popupIdle = Animator.StringToHash("PopupIdle");
		
		private bool _wasInTransition = false;
		private bool _isClosing = false;


		//================EVENTS================
		public event EventHandler PopupClosedEvent;
		//======================================
		
		#endregion Variables
		
		// --------------------------------------------------------------------------------------------
		public void AnimateUp()
		{
			AnimateUp( false );
		}

		public void AnimateUp( bool isCompleted )
		{
			// Both triggers are reset first, so a trigger still pending from an earlier call
			// cannot fire after this one. Completed is set before PopupUp, so it already holds its
			// value when that trigger is consumed.
			m_animator.ResetTrigger( _animhash_trigger_popupUp );
			m_animator.ResetTrigger( _animhash_trigger_popupDown );
			
			m_animator.SetBool(_animhash_param_bool_completed, isCompleted);
			m_animator.SetTrigger( _animhash_trigger_popupUp );
		}
		
		// --------------------------------------------------------------------------------------------
		public void AnimateDown()
		{
			m_animator.ResetTrigger( _animhash_trigger_popupUp );
			m_animator.ResetTrigger( _animhash_trigger_popupDown );			
			m_animator.SetTrigger( _animhash_trigger_popupDown );
		}
		
		private void Awake()
		{
			m_animator = GetComponent<Animator>();
		}
		
		private void FixedUpdate()
		{
			// Only layer 0 is checked, and the comparison acts once per state change rather than
			// on every step while a state lasts.
			int currentAnimState = m_animator.GetCurrentAnimatorStateInfo(0).shortNameHash;
			if( currentAnimState != _prevAnimStateHash )
			{
				_prevAnimStateHash = currentAnimState;
				
				// Reaching Idle ends a close only after PopupDown was seen; reaching Idle at first
				// start leaves _isClosing false and does nothing.
				if( currentAnimState == _animhash_state_popupIdle && _isClosing )
				{
					this.OnAnimateDownComplete();
					return;
				}
				
				if( currentAnimState == _animhash_state_popupDown )
				{
					_isClosing = true;
				}
			}
		}
		
		private void OnAnimateDownComplete()
		{
			// The handler is copied to a local before the null check, so the handler that was
			// checked is the one invoked.
			EventHandler handler = PopupClosedEvent;
			if( handler != null )	handler( this, EventArgs.Empty );

			// to disable animation containing gameobject. For example, ActivityPopup will manage PopupAnimationController as a property instance.
			// In this context, this gameobject is what ActivityPopupMultiActivityView contains and, therefore, it wouldn't be included in MultiActivityPopup hierarchy.
			// Activation of this gameobject won't be managed in other places, so it is safe to do so here.
			gameObject.SetActive(false); 
		}
	}

}
