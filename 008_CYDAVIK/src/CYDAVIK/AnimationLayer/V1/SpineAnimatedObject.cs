/*
 * Drives a Spine skeleton drawn as a UI graphic, playing single animations or queued sequences on
 * two tracks and reporting completion through per-track callbacks. Awake allocates the per-track
 * arrays, Start hooks the animation state's Complete and Event notifications, and Play or
 * PlaySequence store the callbacks that OnComplete and OnEventCall later consume. OnComplete
 * counts finite loops down to zero before firing and clearing the single-animation callback. It
 * fires the sequence callback once the finished entry's animation is still the one current on its
 * track. Hit tests map screen points into the graphic's local space and test them against the
 * skeleton's bounding-box attachments.
 */
using CYDAVIK.AnimationLayer.V1;
using CYDAVIK.AnimationLayer.V1.Interfaces;
using Spine;
using Spine.Unity;
using UnityEngine;
using UnityEngine.EventSystems;

namespace CYDAVIK.AnimationLayer.V1
{
    public class SpineAnimatedObject : SkeletonGraphic, IAnimatedObject, IPointerClickHandler
    {
        public event System.Action Clicked;

        /// <summary>
        /// Length of every per-track array, so a track number given to Play, PlaySequence or
        /// ClearTrack, or reported by an entry in OnComplete, must be 0 or 1 or the array access
        /// throws.
        /// </summary>
        private const int NUM_TRACKS = 2;
        private AnimationCompleteHandler[] _onCompleteCallback;
        private AnimationCompleteHandler[] _onSequenceCompleteCallback;
        private AnimationEventHandler[] _onEventCallback;
        /// <summary>
        /// Loops left per track: negative means endless, zero means the current pass is the last,
        /// and positive values are counted down by OnComplete.
        /// </summary>
        private int[] _loopsForTracks;

        private Camera _mainCamera;

        private SkeletonBounds _skeletonBounds;


        protected override void Awake()
        {
            base.Awake();
            _onCompleteCallback = new AnimationCompleteHandler[NUM_TRACKS];
            _onSequenceCompleteCallback = new AnimationCompleteHandler[NUM_TRACKS];
            _onEventCallback = new AnimationEventHandler[NUM_TRACKS];
            _loopsForTracks = new int[NUM_TRACKS];
        }

        protected override void Start()
        {
            _skeletonBounds = new SkeletonBounds();

            // A 0.15 second crossfade for animation pairs with no explicit mix; PlaySequence
            // queues each later entry with a delay of the same magnitude, -0.15.
            state.Data.DefaultMix = 0.15f;
            state.TimeScale = 1;

            state.Complete += OnComplete;
            state.Event += OnEventCall;

            _mainCamera = Camera.main;

            base.Start();

            // Sizes the rect to the skeleton data's dimensions times the asset scale; for example
            // 400 by 600 at scale 0.01 gives 4 by 6.
            rectTransform.sizeDelta = new Vector2(this.SkeletonData.Width, this.SkeletonData.Height) * this.SkeletonDataAsset.scale;
        }

        #region IAnimatedObjectMethods
        //NOTE:Loops indicates the amount of times it should loop, by default (-1) the animation loops indefinitely
        //NOTE:onCompleteCallback will always be null for infinitely looping animations.
        public void Play( string animationName, int loops = -1, AnimationCompleteHandler onCompleteCallback = null, int trackNumber = 0 )
        {
            // Dropping a pending sequence callback keeps an earlier PlaySequence on this track
            // from firing it when this animation completes.
            _onSequenceCompleteCallback[trackNumber] = null;
            state.TimeScale = 1;
            // Only loops == 0 plays without Spine looping; finite counts loop and rely on
            // OnComplete to switch Loop off. With loops = 2 the first completion drops the count
            // to 1 and the second drops it to 0, turns Loop off and fires the callback, so the
            // animation plays twice; loops = 1 and loops = 0 both play once.
            bool shouldLoop = (loops == 0) ? false : true;
            _loopsForTracks[trackNumber] = loops;
            state.SetAnimation(trackNumber, animationName, shouldLoop);

            // An endless count never reaches zero in OnComplete, so the callback could never fire;
            // it is reported and discarded.
            if (loops < 0 && onCompleteCallback != null)
            {
                Debug.LogWarningFormat("SpineAnimatedObject cannot have a complete callback when loops are set to infinite (-1). Callback: {0}.{1}", onCompleteCallback.Method.ReflectedType,
                    onCompleteCallback.Method.Name);
                _onCompleteCallback[trackNumber] = null;
            }
            else
            {
                _onCompleteCallback[trackNumber] = onCompleteCallback;
            }
        }

        /// <summary>
        /// Plays a sequence of animations, enqueueing further animations.
        /// Ignores any onCompleteCallback set in Play(), because it will no longer apply, but keeps only the sequence complete.
        /// Does NOT loop the animations yet.
        /// </summary>
        /// <param name="animationNames">The names of all animations to play in sequence.</param>
        /// <param name="onSequenceComplete">When the entire sequence has completed.</param>
        /// <param name="trackNumber">The track to play the sequence on; optional.</param>
        public void PlaySequence(string[] animationNames, AnimationCompleteHandler onSequenceComplete = null, int trackNumber = 0)
        {
            // The single-animation callback is cleared so it cannot fire on this sequence's
            // completions; animationNames needs at least one entry, since the first is read
            // unchecked.
            _onCompleteCallback[trackNumber] = null;
            state.TimeScale = 1;
            state.SetAnimation(trackNumber, animationNames[0], false);
            for (int i = 1; i < animationNames.Length; i++)
            {
                state.AddAnimation(trackNumber, animationNames[i], false, -0.15f);
            }

            if (onSequenceComplete != null)
            {
                _onSequenceCompleteCallback[trackNumber] = onSequenceComplete;
            }
        }

        public bool CheckAnimation(string animationName, int track = 0)
        {
            // Compares by name only, so any entry playing the same animation matches; an empty
            // track returns false.
            TrackEntry current = state.GetCurrent(track);
            if (current == null)
            {
                return false;
            }
            else if (animationName == current.animation.name)
            {
                return true;
            }

            return false;
        }

        public void Pause()
        {
            // Freezes every track at once; Play and PlaySequence set the scale back to 1,
            // PlayOnTrack does not.
            state.TimeScale = 0;
        }

        public void Stop()
        {
            // Mixes all tracks out to empty over DefaultMix, leaving stored callbacks and loop
            // counts untouched.
            state.SetEmptyAnimations(state.Data.DefaultMix);
        }


        public void ClearTrack( int trackNumber = 0 )
        {
            // Empties the track with no mix and resets all of its callbacks, with the loop count
            // back to -1.
            state.SetEmptyAnimation(trackNumber, 0);
            _onCompleteCallback[trackNumber] = null;
            _onEventCallback[trackNumber] = null;
            _onSequenceCompleteCallback[trackNumber] = null;
            _loopsForTracks[trackNumber] = -1;
        }

        public void SetSkin(string skinName)
        {
            //Spine:String repeats unless cleared
            Skin skin = null;
            this.Skeleton.SetSkin( skin );
            this.Skeleton.SetSkin(skinName);
        }

        public void PlayOnTrack(string animationName, int trackNumber)
        {
            state.SetAnimation(trackNumber, animationName, true);
        }

        public bool IsTrackBusy(int track = 0)
        {
            TrackEntry current = state.GetCurrent(track);
            if (current != null)
            {
                return true;
            }
            return false;
        }

        #endregion //IAnimatedObjectMethods

        /// <summary>
        /// For point hit tests, refer to: http://esotericsoftware.com/spine-unity#Mesh-Colliders
        /// </summary>
        public bool HitTest(Vector3 hitPoint)
        {
            Vector2 viewportResolution = new Vector2(_mainCamera.pixelWidth, _mainCamera.pixelHeight);
            Vector2 localPoint = ScreenToUITransformLocal(hitPoint, viewportResolution, this);

            const bool updateAabb = true;
            // Bounds are rebuilt from the current pose on each call; the cheap axis-aligned box
            // test rejects misses before the polygon test, which yields the hit attachment or
            // null.
            _skeletonBounds.Update(Skeleton, updateAabb);
            if (!_skeletonBounds.AabbContainsPoint(localPoint.x, localPoint.y))
            {
                return false;
            }
            var hitBoundingBox = _skeletonBounds.ContainsPoint(localPoint.x, localPoint.y);
            var hitTarget = hitBoundingBox != null;
            return hitTarget;
        }

        /// <summary>
        /// For line segment hit tests, call HitTest(hitPointA, hitPointB).
        /// </summary>
        public bool HitTest(Vector3 pointA, Vector3 pointB)
        {
            Vector2 viewportResolution = new Vector2( _mainCamera.pixelWidth, _mainCamera.pixelHeight);
            Vector2 localPointA = ScreenToUITransformLocal( pointA, viewportResolution, this);
            Vector2 localPointB = ScreenToUITransformLocal( pointB, viewportResolution, this);

            const bool updateAabb = true;
            _skeletonBounds.Update(Skeleton, updateAabb);
            if (!_skeletonBounds.AabbIntersectsSegment(localPointA.x, localPointA.y, localPointB.x, localPointB.y))
            {
                return false;
            }
            var hitBoundingBox = _skeletonBounds.IntersectsSegment(localPointA.x, localPointA.y, localPointB.x, localPointB.y);
            var hitTarget = hitBoundingBox != null;
            return hitTarget;
        }

        public void OnPointerClick( PointerEventData eventData )
        {
            // Raised for any pointer click the event system delivers to this graphic; no HitTest
            // is applied.
            if( Clicked != null )
                Clicked();
        }

        /// <summary>
        /// Rescales from the camera's pixel size to the canvas pixel rect, then into local units:
        /// with a 1920-pixel camera and a 960-pixel canvas, screen x 800 becomes 400 before the
        /// inverse transform and the division by reference pixels per unit.
        /// </summary>
        private static Vector2 ScreenToUITransformLocal( Vector2 screenPoint, Vector2 viewportResolution, SkeletonGraphic skeletonGraphic )
        {
            Rect pixelRect = skeletonGraphic.canvas.pixelRect;
            Vector2 scaledUISpacePoint = new Vector2(
                screenPoint.x * pixelRect.width / viewportResolution.x,
                screenPoint.y * pixelRect.height / viewportResolution.y);

            Vector2 localPoint = skeletonGraphic.rectTransform.InverseTransformPoint( scaledUISpacePoint ) / skeletonGraphic.canvas.referencePixelsPerUnit;

            return localPoint;
        }

        public void Kill()
        {
            // Destroys only this component, not its GameObject, and does so at once rather than at
            // frame end.
            Object.DestroyImmediate(this);
        }

        public void SetEventCallBack(AnimationEventHandler callback)
        {
            // Only track 0 gets an event callback; OnComplete clears it when track 0's loop count
            // reaches zero.
            _onEventCallback[0] = callback;
        }

        /// <summary>
        /// Callback hook from Spine integration.
        /// </summary>
        private void OnComplete(TrackEntry trackEntry)
        {
            var trackIndex = trackEntry.TrackIndex;
            if (_loopsForTracks[trackIndex] > 0)
            {
                _loopsForTracks[trackIndex]--;
                if (_loopsForTracks[trackIndex] == 0)
                {
                    trackEntry.Loop = false;
                }
            }

            // Also reached directly for loops == 0. The callback is cleared before it runs, so a
            // callback that calls Play again on this track keeps the new callback it installs.
            if (_loopsForTracks[trackIndex] == 0)
            {
                if (_onCompleteCallback[trackIndex] != null)
                {
                    var onComplete = _onCompleteCallback[trackIndex];
                    _onCompleteCallback[trackIndex] = null;
                    onComplete();
                }

                if (_onEventCallback[trackIndex] != null)
                {
                    _onEventCallback[trackIndex] = null;
                }
            }

            //If completed animation and ALL animation queue, perform on complete callback
            TrackEntry current = state.GetCurrent(trackIndex);
            // The sequence counts as finished when the completed animation's name matches the
            // current entry's, meaning no other queued animation has taken over the track.
            if (trackEntry.Animation.Name == current.Animation.Name)
            {
                if (_onSequenceCompleteCallback[trackIndex] != null)
                {
                    _onSequenceCompleteCallback[trackIndex]();
                    _onSequenceCompleteCallback[trackIndex] = null;
                }
            }
        }

        /// <summary>
        /// Callback hook from Spine integration.
        /// </summary>
        private void OnEventCall(TrackEntry trackEntry, Spine.Event e)
        {
            // Forwards only the event's string value to the callback stored for the entry's track.
            if (_onEventCallback != null && _onEventCallback[trackEntry.TrackIndex] != null)
            {
                _onEventCallback[trackEntry.TrackIndex](e.stringValue);
            }
        }
    }
}
