/*
 * Drives one pet's animation: view setup creates a Pet GameObject, and Load fetches spine data and
 * builds an animated object that loops idles while a mood expression plays on track 1. Action
 * methods clear track 1, play their animation and store one completion callback. TransitionToIdle
 * runs that callback, resumes idle, restores the expression and clears IsBusy. Clicks are raised
 * as Clicked only while not busy. Reset kills the animated object, so Load must run again before
 * any Play method.
 */
using CYDAVIK.AnimationLayer.V1;
using CYDAVIK.AnimationLayer.V1.Interfaces;
using CYDAVIK.PetPark.V1.Interfaces;
using CYDAVIK.UIServices.V1.Core;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;
using CYDAVIK.KrakenIoc.Core.V1;

namespace CYDAVIK.PetPark.V1
{
    public class PetController : ViewController<IPetView>, IPetController
    {
        [Inject] protected IAnimatedObjectFactory _animatedObjectFactory;
        [Inject] protected IWebServicesProviderWithCancel _webService;
        [Inject] protected IPetParkAudioService _audioService;
        [Inject] protected IPetParkConstants _constants;
        
        /// <summary>
        /// Holds one pending callback; a later Play call replaces one that has not run yet.
        /// </summary>
        private AnimationCompleteHandler _completeCallback;

        public event PetControllerEventHandler Clicked;
        public event PetParkControllerStateChangeHandler BusyStateChanged;

        private bool _isBusy;
        private IPetInfo _petInfo;

        /// <summary>
        /// Raises BusyStateChanged only on a real change; PlayCelebrate and PlayPetting set it true
        /// and TransitionToIdle sets it false.
        /// </summary>
        public bool IsBusy
        {
            get { return _isBusy; }
            private set
            {
                if (_isBusy != value)
                {
                    _isBusy = value;
                    if (BusyStateChanged != null) BusyStateChanged(_isBusy);
                }
            }
        }

        protected SpineDataLoader _spineDataLoader;
        protected IAnimatedObject _animatedObject;

        public override void OnViewSetup(UIServices.V1.Interfaces.IView view)
        {
            base.OnViewSetup(view);
            Setup();
        }

        public override void OnViewDestroy()
        {
            base.OnViewDestroy();  
            CleanUp();  
        }

        /// <summary>
        /// The animation names and expression map made here are needed by every later load and play
        /// call.
        /// </summary>
        protected virtual void Setup()
        {
            _animNames = new PetAnimationConstants();
            IsBusy = false;
            SetupGameObject();
            SetUpExpressionMap();
        }

        protected virtual void SetupGameObject()
        {
            // worldPositionStays false keeps the new object's local transform relative to the
            // view.
            View.Pet = new GameObject("Pet");
            View.Pet.transform.SetParent(View.Transform, false);
        }
        
        private void SetUpExpressionMap()
        {
            // UpdateExpresion looks up the pet's expression here, so a value outside these four
            // keys throws KeyNotFoundException.
            _expressionMap = new Dictionary<string, string>
            {
                {_constants.API_EXPRESSION_HAPPY, _constants.ANIMATION_EXPRESSION_HAPPY},
                {_constants.API_EXPRESSION_NEUTRAL, _constants.ANIMATION_EXPRESSION_NEUTRAL},
                {_constants.API_EXPRESSION_MEH, _constants.ANIMATION_EXPRESSION_MEH},
                {_constants.API_EXPRESSION_SAD, _constants.ANIMATION_EXPRESSION_SAD}
            };
        }

        public virtual void Load(IPetInfo petInfo)
        {
            _petInfo = petInfo;
            LoadSpineData();
        }

        /// <summary>
        /// An earlier loader is cleaned up and replaced before the new load starts; the result
        /// arrives in LoadSpineDataComplete.
        /// </summary>
        protected void LoadSpineData()
        {
            if (_spineDataLoader != null)
            {
                _spineDataLoader.CleanUp();
                _spineDataLoader = null;
            }
            _spineDataLoader = new SpineDataLoader(_webService);
            _spineDataLoader.Load(_petInfo.AnimationInfo, LoadSpineDataComplete);
        }

        /// <summary>
        /// On failure nothing happens and no error is raised, so any previous animated object
        /// stays.
        /// </summary>
        protected void LoadSpineDataComplete(bool success)
        {
            if (success) 
                LoadAnimatedObject();
        }
        
        protected void LoadAnimatedObject()
        {
            SpineAnimatedObjectFactoryArguments animationArguments =
                new SpineAnimatedObjectFactoryArguments();
            animationArguments.Atlas = _spineDataLoader.Atlas;
            animationArguments.Skeleton = _spineDataLoader.SkeletonData;
            animationArguments.Texture = _spineDataLoader.Texture;
            animationArguments.StartingAnimation = _animNames.GetIdle(0);

            GameObject container = View.Pet;

            _animatedObject = _animatedObjectFactory.Create(animationArguments, container);
            
            _animatedObject.SetSkin("Default Skin");
            _animatedObject.Clicked += OnAnimatedObjectClicked;

            // The loader is cleaned only after its atlas, skeleton and texture have gone to the
            // factory.
            _spineDataLoader.CleanUp();

            PlayIdle();
            UpdateExpresion();
        }

        public void PlayIdle()
        {
            // Passes itself as the completion handler, so each finished random idle starts
            // another.
            _animatedObject.Play(_animNames.GetRandomIdle(), 1, PlayIdle);
        }

        public void DoneWashing()
        {
            _animatedObject.PlaySequence(_animNames.WASH_COMPLETE_SEQUENCE, TransitionToIdle);
        }

        /// <summary>
        /// Clicks are ignored from here until TransitionToIdle runs the callback and clears IsBusy.
        /// </summary>
        public void PlayCelebrate(AnimationCompleteHandler callback)
        {
            _animatedObject.ClearTrack(1);
            _animatedObject.Play(_animNames.CELEBRATE, 1, TransitionToIdle);
            _audioService.PlayCommonNonPreloadedSoundById(_constants.GENERAL_ACTION_TYPE_CELEBRATE);
            _completeCallback = callback;
            IsBusy = true;
        }

        public void PlayHungry()
        {
            // Ends on the first idle instead of the random idle loop.
            _animatedObject.Play(_animNames.HUNGRY, 1, TransitionToNonRandomIdle);
        }
        
        public void PlayThirsty()
        {
            _animatedObject.Play(_animNames.THIRSTY, 1, TransitionToNonRandomIdle);
        }

        /// <summary>
        /// Leaves IsBusy unchanged, so clicks still pass through during the sequence.
        /// </summary>
        public void PlayPlaytime(AnimationCompleteHandler callback, AnimationEventHandler evCallback)
        {
            _animatedObject.ClearTrack(1);
            _animatedObject.PlaySequence(_animNames.PLAYTIME_SEQUENCE, TransitionToIdle);
            _animatedObject.SetEventCallBack(evCallback);
            _completeCallback = callback;
        }

        public void PlayEating(AnimationCompleteHandler callback, AnimationEventHandler evCallback)
        {
            _animatedObject.ClearTrack(1);
            _animatedObject.PlaySequence(_animNames.EATING_SEQUENCE, TransitionToIdle);
            _animatedObject.SetEventCallBack(evCallback);
            _completeCallback = callback;
        }

        public void PlayDrinking(AnimationCompleteHandler callback, AnimationEventHandler evCallback)
        {
            _animatedObject.ClearTrack(1);
            _animatedObject.PlaySequence(_animNames.EATING_SEQUENCE, TransitionToIdle);
            _animatedObject.SetEventCallBack(evCallback);
            _completeCallback = callback;
        }

        /// <summary>
        /// Does not go through TransitionToIdle: no callback runs, IsBusy stays as it was, the
        /// expression is not restored, and it ends on IDLE_STAND.
        /// </summary>
        public void PlayDirty()
        {
            _animatedObject.ClearTrack(1);
            _animatedObject.PlaySequence(_animNames.DIRTY_SEQUENCE, OnDirtyAnimationTransitionComplete);
        }

        public void PlayPetting(AnimationCompleteHandler callback)
        {
            _animatedObject.ClearTrack(1);
            _animatedObject.Play(_animNames.PETTING, 1, TransitionToIdle);
            _completeCallback = callback;
            IsBusy = true;
        }

        /// <summary>
        /// The first call (no current expression) records it and lets CheckCurrentExpresion show
        /// it; an unchanged expression does nothing; otherwise the old-to-new transition plays on
        /// track 1, after which PlayCurrentExpression holds the new one.
        /// </summary>
        public void UpdateExpresion()
        {
            var newExpression = _expressionMap[_petInfo.PetExpression];
           
            if (string.IsNullOrEmpty(curExpression))
            {
                curExpression = newExpression;
                CheckCurrentExpresion();
                return;
            }

            if (newExpression.Equals(curExpression))
            {
                return;
            }

            _animatedObject.PlaySequence(_animNames.GetTransitionSequence(curExpression, newExpression),
                PlayCurrentExpression, 1);
            // Set after the sequence is queued so that PlayCurrentExpression, run on completion,
            // plays the new expression.
            curExpression = newExpression;
        }

        public bool HitTest (Vector3 point)
        {
            return _animatedObject.HitTest(point);
        }

        public bool HitTest (Vector3 pointA, Vector3 pointB)
        {
            return _animatedObject.HitTest(pointA, pointB);
        }

        private void OnAnimatedObjectClicked()
        {
            if (!IsBusy && Clicked != null)
                Clicked();
        }

        /// <summary>
        /// Unhooks clicks and disposes the loader but, unlike Reset, does not kill the animated
        /// object.
        /// </summary>
        protected virtual void CleanUp()
        {
            if (_animatedObject != null) _animatedObject.Clicked -= OnAnimatedObjectClicked;
            if (_spineDataLoader != null)
            {
                _spineDataLoader.CleanUp();
                _spineDataLoader = null;
            }
        }

        private void OnDirtyAnimationTransitionComplete()
        {
            _animatedObject.Play(_animNames.IDLE_STAND);
        }
       
        private void TransitionToIdle()
        {
            TransitionToIdle(true);
        }
        
        private void TransitionToNonRandomIdle()
        {
            TransitionToIdle(false);
        }

        private void TransitionToIdle(bool randomIdle)
        {
            // The callback runs once and is cleared before idle resumes, so IsBusy is still true
            // while it runs.
            if (_completeCallback != null)
            {
                _completeCallback();
                _completeCallback = null;
            }
            if (randomIdle)
            {
                PlayIdle();
            }
            else
            {
                // No completion handler is passed, so the random idle loop is not resumed here.
                _animatedObject.Play(_animNames.GetIdle(0));
            }
            // Puts back the expression that the action's ClearTrack(1) removed.
            CheckCurrentExpresion();
            IsBusy = false;
        }

        /// <summary>
        /// Animation name of the shown expression, not the API value; null before the first
        /// UpdateExpresion and after Reset.
        /// </summary>
        private string curExpression;
        private Dictionary<string, string> _expressionMap;
        private PetAnimationConstants _animNames;
        /// <summary>
        /// If track 1 is free and the expression is not neutral, plays the neutral-to-current
        /// transition and then holds the expression; otherwise plays the expression directly unless
        /// track 1 already shows it.
        /// </summary>
        public void CheckCurrentExpresion()
        {
            if (!_animatedObject.IsTrackBusy(1) && curExpression != _animNames.NEUTRAL)
            {
                _animatedObject.PlaySequence(_animNames.GetTransitionSequence(_animNames.NEUTRAL, curExpression),
                    PlayCurrentExpression, 1);
            }
            else if (!_animatedObject.CheckAnimation(curExpression, 1))
            {
                PlayCurrentExpression();
            }
        }

        public void PlayCurrentExpression()
        {
            // Plays on track 1 with no completion handler.
            _animatedObject.Play(curExpression, -1, null, 1);
        }

        /// <summary>
        /// IsBusy and the stored callback are left as they are; the pet's sounds are released by
        /// their shared tag.
        /// </summary>
        public void Reset()
        {
            if (_animatedObject != null)
            {
                _animatedObject.Clicked -= OnAnimatedObjectClicked;
                _animatedObject.Kill();
                _animatedObject = null;
            }

            curExpression = null;
            _audioService.ReleaseSoundByTag(_constants.AUDIO_PET_PREFIX);
        }
    }
}
