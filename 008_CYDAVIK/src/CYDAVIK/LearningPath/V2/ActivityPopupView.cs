/*
 * Positions an activity popup beside a target RectTransform and stretches a full-size overlay
 * behind it. Init attaches an ActivityPopupAnimationController and listens for its close event.
 * Show records the target, moves to it, lays out the dynamic container, activates the object and
 * starts the up animation; Hide only starts the down animation. While _target is set, Update
 * re-runs the side and pivot layout every frame. When the close animation ends, the callback runs,
 * then _target and IsCompleted are reset. Callers must set IsCompleted before Show, because the
 * pivot offsets and AnimateUp both read it.
 */
using UnityEngine;
using UnityEngine.UI;
using CYDAVIK.IOC.V1.UI;
using System;
using CYDAVIK.LearningPath.V2.Data;
using System.Collections;

namespace CYDAVIK.LearningPath.V2
{
    public class ActivityPopupView : View, IActivityPopupView
    {
        [ChildReference("Pointer", null)]
        private RectTransform _pointer;
        
        [ChildReference("Overlay", null)]
        private RectTransform _overlay;

        [ChildReference("DynamicContainer", null)]
        private RectTransform _dynamicContainer;

        [ChildReference("DynamicContainer/PopupContainer", null)]
        private RectTransform _popupContainer;

        [ChildReference("DynamicContainer/PopupContainer/ImageBG/DropShadow", null)]
        private GameObject _dropShadow;

        [ChildReference("DynamicContainer/PopupContainer/ImageBG/OuterGlow", null)]
        private GameObject _outerGlow;

        [ChildReference("DynamicContainer/PopupContainer/ImageBG/OuterBG", null)]
        private GameObject _outerBackground;

        [ChildReference("Overlay", null)]
        public Button OverlayButton { get; protected set; }
        
        [ChildReference("DynamicContainer/PopupContainer/SingleActivity", null)]
        public GameObject SingleActivity { get; protected set; }
        
        [ChildReference("DynamicContainer/PopupContainer/MultiActivity", null)]
        public GameObject MultiActivity { get; protected set; }

        public bool IsCompleted { get; set; }
        public Action CloseCompleteCallback { get; set; }

        private ActivityPopupAnimationController _animController;
        private RectTransform _target;

        /// <summary>
        /// Threshold on the target's anchoredPosition.y. Below it, the container's pivot sits low,
        /// so the popup extends mostly upward. At or above it, the pivot is mirrored, so the popup
        /// extends mostly downward.
        /// </summary>
        private const float CEILING = -30f;
        /// <summary>
        /// Fraction of the container's height below the anchor point when the popup is a preview.
        /// At 0.235, 23.5% of the height lies below the anchor and the rest above. The mirrored
        /// case uses 1 - 0.235 = 0.765.
        /// </summary>
        private const float PIVOTOFFSET_INCOMPLETE = 0.235f;
        private const float PIVOTOFFSET_COMPLETED = 0.35f;

        public override void Init()
        {
            base.Init();
            // Show and Hide both call into this controller, so Init must run before either. Each
            // call adds another component.
            _animController = gameObject.AddComponent<ActivityPopupAnimationController>();
            _animController.PopupClosedEvent += OnPopupClosedEvent;
        }

        /// <summary>
        /// Clearing _target stops Update from re-laying out a closed popup. Resetting IsCompleted
        /// means the next Show uses preview offsets unless the caller sets the flag again.
        /// </summary>
        private void OnPopupClosedEvent(object sender, EventArgs eventArgs)
        {
            if(CloseCompleteCallback != null)
            {
                CloseCompleteCallback();
            }
            _target = null;
            IsCompleted = false;
        }

        public void Show(RectTransform target)
        {
            _target = target;
            // The view's own world position is set only here; Update later changes only the
            // container's side and pivot.
            transform.position = target.position;
            AdjustDynamicContainer(target);

            // The object is activated before AnimateUp so the animation runs on an active object.
            gameObject.SetActive(true);
            _animController.AnimateUp(IsCompleted);

            // The overlay is resized to cover the parent's whole rect. This requires the parent to
            // have a RectTransform.
            RectTransform parent = transform.parent.GetComponent<RectTransform>();
            Vector2 position = SwitchToRectTransform(parent, _overlay);
            _overlay.anchoredPosition = position;
            _overlay.sizeDelta = new Vector2(parent.rect.width, parent.rect.height);
            LayoutRebuilder.ForceRebuildLayoutImmediate(_overlay);
        }

        /// <summary>
        /// Returns the anchoredPosition that puts to's pivot at from's position. It projects from's
        /// world position to screen space with a null camera, converts that screen point into a
        /// local point of to, and offsets it by to's current anchoredPosition.
        /// </summary>
        private Vector2 SwitchToRectTransform(RectTransform from, RectTransform to)
        {
            Vector2 localPoint;
            Vector2 fromPivotDerivedOffset = new Vector2(from.rect.width * from.pivot.x + from.rect.xMin, from.rect.height * from.pivot.y + from.rect.yMin);
            Vector2 screenP = RectTransformUtility.WorldToScreenPoint(null, from.position);

            screenP += fromPivotDerivedOffset; 
            RectTransformUtility.ScreenPointToLocalPointInRectangle(to, screenP, null, out localPoint);
            Vector2 pivotDerivedOffset = new Vector2(to.rect.width * to.pivot.x + to.rect.xMin, to.rect.height * to.pivot.y + to.rect.yMin);
            // localPoint is measured from to's pivot. Adding the current anchoredPosition turns it
            // into an absolute anchoredPosition for to.
            return to.anchoredPosition + localPoint - pivotDerivedOffset;
        }

        public void Hide()
        {
            _animController.AnimateDown();
        }

        private void Update()
        {
            if(_target != null)
            {
                AdjustDynamicContainer(_target);
            }
        }

        /// <summary>
        /// Picks the side and vertical pivot from the target's anchoredPosition. For example,
        /// target (-120, -50) with IsCompleted false gives pivot y 0.235 (since -50 &lt; -30),
        /// pivot x 0, anchors x 1 and pointer scale 1, so the container opens to the right. Target
        /// (40, 10) gives pivot y 0.765, pivot x 1, anchors x 0 and a pointer flipped by scale -1,
        /// so it opens to the left.
        /// </summary>
        private void AdjustDynamicContainer(RectTransform target)
        {
            if (target == null)
            {
                Debug.Log("ActivityPopupView.AdjustDynamicContainer() - Activity preview popup target is null".LC1());
                return;
            }

            Vector2 dynamicContainerPivot = _dynamicContainer.pivot;
            Vector2 dynamicContainerAnchorMin = _dynamicContainer.anchorMin;
            Vector2 dynamicContainerAnchorMax = _dynamicContainer.anchorMax;
            Vector3 pointerScale = _pointer.localScale;

            if (target.anchoredPosition.y < CEILING)
            {
                dynamicContainerPivot.y = IsCompleted ? PIVOTOFFSET_COMPLETED : PIVOTOFFSET_INCOMPLETE;
            }
            else
            {
                dynamicContainerPivot.y = 1f - (IsCompleted ? PIVOTOFFSET_COMPLETED : PIVOTOFFSET_INCOMPLETE);
            }

            if (target.anchoredPosition.x < 0f)
            {
                dynamicContainerPivot.x = 0f;
                dynamicContainerAnchorMin.x = 1f;
                dynamicContainerAnchorMax.x = 1f;
                pointerScale.x = 1f;
            }
            else
            {
                dynamicContainerPivot.x = 1f;
                dynamicContainerAnchorMin.x = 0f;
                dynamicContainerAnchorMax.x = 0f;
                pointerScale.x = -1f;
            }

            _dynamicContainer.pivot = dynamicContainerPivot;
            _dynamicContainer.anchorMin = dynamicContainerAnchorMin;
            _dynamicContainer.anchorMax = dynamicContainerAnchorMax;

            // With a zero anchoredPosition the pivot point sits exactly on the chosen anchor.
            // Copying the popup container's size makes the pivot fractions apply to the popup's
            // real height.
            _dynamicContainer.anchoredPosition = Vector2.zero;
            _dynamicContainer.sizeDelta = _popupContainer.rect.size;
            _pointer.localScale = pointerScale;
        }

        /// <summary>
        /// These explicit interface members forward to MonoBehaviour's coroutine methods on this
        /// view.
        /// </summary>
        Coroutine ILearningPathView.StartCoroutine(IEnumerator co)
        {
            return StartCoroutine(co);
        }
        
        void ILearningPathView.StopCoroutine(IEnumerator co)
        {
            StopCoroutine(co);
        }        
    }
}
