/*
 * Drives a heart-shaped mood meter whose fill shows a mood value from 0 to 100. UpdateValue either
 * fills at once or first plays the heart spawn particles, waits in a LateUpdate coroutine until
 * they die out, then tweens the fill. When a tween ends on a full heart the meter becomes
 * pressable and pulses. Pressing it stops the pulse and raises MoodMeterPressed, provided the pet
 * and interaction controllers are idle. IsBusy covers the time before the fill starts and is
 * reported through BusyStateChanged.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.UIServices.V1.Core;
using CYDAVIK.UIServices.V1.Interfaces;
using CYDAVIK.PetPark.V1.Interfaces;
using CYDAVIK.KrakenIoc.Core.V1;
using DG.Tweening;
using MovementEffects;

namespace CYDAVIK.PetPark.V1
{
    public class MoodMeterController : ViewController<IMoodMeterView>, IMoodMeterController
    {
        [Inject]
        protected IPetInteractionController _interactionController;

        [Inject]
        protected IPetController _petController;

        public event Action MoodMeterPressed;

        private const float _heightMax = 62.94f;
        private const float _heightMin = 10.9f;

        private float _value;
        /// <summary>
        /// True only after a fill tween finishes at full value; it gates presses.
        /// </summary>
        private bool _enabled;

        private bool _isBusy;
        public bool IsBusy
        {
            get { return _isBusy; }
            // The event fires only on a real change, so setting the same value again raises
            // nothing.
            private set
            {
                if (_isBusy != value)
                {
                    _isBusy = value;
                    if (BusyStateChanged != null)
                    {
                        BusyStateChanged(_isBusy);
                    }
                }
            }
        }
        public event PetParkControllerStateChangeHandler BusyStateChanged;

        public override void OnViewSetup(IView view)
        {
            base.OnViewSetup(view);
            Setup();
        }

        public override void OnViewDestroy()
        {
            CleanUp();
        }

        protected void ButtonMoodMeterPressed()
        {
            // Ignored unless the meter is full and both injected controllers are idle.
            if (_enabled == true && !_interactionController.IsBusy && !_petController.IsBusy)
            {
                PulseStop();
                if (MoodMeterPressed != null)
                {
                    MoodMeterPressed();
                }
            }
        }
        protected void Setup()
        {
            _enabled = false;
            SetupComponentsButtons();
            View.HeartCollider.enabled = false;
        }

        public void Reset()
        {
            _enabled = false;
            View.HeartCollider.enabled = false;
            PulseStop();
        }

        public virtual void UpdateValue(int newValue, bool immediate = false, Action completeCallback = null)
        {
            if (View.GameObject.activeInHierarchy == false)
            {
                View.GameObject.SetActive(true);
            }

            IsBusy = true;

            // Example: 50 gives 0.5, and the cast to float makes 37 give 0.37 rather than 0; 150
            // clamps to 1 and -20 clamps to 0.
            float result = (float)newValue / 100;
            _value = Mathf.Clamp01(result);

            if (immediate == true)
            {
                UpdateFill(completeCallback); 
            }
            else
            {
                View.HeartSpawnParticles.Play();
                // The collider is on only while particles fly; OnFillUpdateComplete turns it off
                // again.
                View.HeartCollider.enabled = true;
                Timing.RunCoroutine(WaitThenUpdateFill(completeCallback), Segment.LateUpdate);
            }
        }

        public void SetHeartSpawnPosition(Vector3 worldPosition)
        {
            View.HeartSpawnParticles.transform.position = worldPosition;
        }

        private void UpdateFill(Action completeCallback)
        {
            // Busy ends as the tween starts, and completeCallback runs now rather than after the
            // half-second tween, so _enabled changes only later in OnFillUpdateComplete.
            IsBusy = false;
            float duration = 0.5f;
            View.HeartFill.DOFillAmount(_value, duration).OnComplete(OnFillUpdateComplete);

            if (completeCallback != null)
            {
                completeCallback();
            }
        }

        protected IEnumerator<float> WaitThenUpdateFill(Action completeCallback)
        {
            // Checks once per LateUpdate until IsAlive reports no live particles.
            while (View.HeartSpawnParticles.IsAlive() == true)
            {
                yield return 0;
            }
            UpdateFill(completeCallback);
        }

        protected void OnFillUpdateComplete()
        {
            // Only a value of exactly 1 after clamping turns on presses and the pulse.
            if (_value >= 1)
            {
                _enabled = true;
                PulseStart();
            }
            else
            {
                _enabled = false;
            }
            View.HeartCollider.enabled = false;
        }

        protected void PulseStart()
        {
            View.Pulse.Play();
        }

        protected void PulseStop()
        {
            View.Pulse.Stop();
        }

        protected void CleanUp()
        {
            CleanUpButtons();
        }
        protected void SetupComponentsButtons()
        {
            View.ButtonMoodMeter.onClick.AddListener(ButtonMoodMeterPressed);
        }

        protected void CleanUpButtons()
        {
            View.ButtonMoodMeter.onClick.RemoveListener(ButtonMoodMeterPressed);
        }
    }
}
