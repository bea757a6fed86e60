/*
 * Draws one prize tile: a toggle, an animator and an icon whose aspect ratio follows its texture.
 * Toggle changes are passed on through ToggleValueChangedCallback. The toggle is forced off
 * whenever the tile is enabled or disabled. Init must run before Image is assigned, because that
 * is where the aspect ratio fitter is found or added. Cleanup releases the icon texture.
 */
using TMPro;

using UnityEngine;
using UnityEngine.UI;

using CYDAVIK.IOC.V1.UI;
using System;

namespace CYDAVIK.LearningPath.V2
{
    public class PrizePopupItemView : CYDAVIK.IOC.V1.UI.View, IPrizePopupItemView
    {
        [ChildReference(null, null)]
        private Toggle _toggle;

        [ChildReference(null, null)]
        private Animator _animator;

        [ChildReference(null, null)]
        private RectTransform _rectTrans;

        [ChildReference("ButtonContent/Icon", null)]
        private RawImage _image;
        /// <summary>
        /// Set in Init, to the icon's existing fitter or to a newly added one.
        /// </summary>
        private AspectRatioFitter _arFitter;


        public PrizePopupItemView() : base()
        {

        }

        public Action<bool> ToggleValueChangedCallback { get; set; }

        public Texture Image
        {
            get
            {
                return _image.texture;
            }
            set
            {
                // Assigning null clears the icon without destroying the old texture or touching
                // the fitter. Only Cleanup destroys textures.
                if (value == null)
                {
                    _image.texture = null;
                    return;
                }

                _image.texture = value;

                // Width divided by height, for example 200x100 gives 2 and 100x200 gives 0.5.
                float aspectRatio = 1f;

                float width = value.width;
                float height = value.height;
                if (width > height)
                {
                    // Both branches compute the same width-to-height ratio, so the result does not
                    // depend on orientation.
                    aspectRatio = width / height;
                }
                else  // height >= width
                {
                    aspectRatio = width / height;
                }

                _arFitter.aspectRatio = aspectRatio;
                // FitInParent scales the icon to fit its parent while keeping this ratio.
                _arFitter.aspectMode = AspectRatioFitter.AspectMode.FitInParent;
            }
        }

        public override void Init()
        {
            base.Init();

            _toggle.onValueChanged.RemoveAllListeners();
            _toggle.onValueChanged.AddListener(this.OnToggleValueChangedHandler);

            // An existing fitter is reused, so calling Init again never stacks a second component
            // on the icon.
            _arFitter = _image.gameObject.GetComponent<AspectRatioFitter>();
            if (_arFitter != null)
            {
                return;
            }

            _arFitter = _image.gameObject.AddComponent<AspectRatioFitter>();
        }

        public void Cleanup()
        {
            // The texture is detached before it is destroyed, so the RawImage never keeps a
            // reference to a destroyed texture.
            Texture t = _image.texture;
            _image.texture = null;

            if (t != null)
                UnityEngine.Object.Destroy(t);
        }

        private void OnEnable()
        {
            // Turning the toggle off on enable and on disable means a reused tile never shows up
            // selected. If the toggle was on, this fires the callback with false.
            _toggle.isOn = false;
        }

        private void OnDisable()
        {
            _toggle.isOn = false;
        }

        private void OnToggleValueChangedHandler(bool value)
        {
            // With no callback assigned, toggle changes are dropped.
            if ((this.ToggleValueChangedCallback != null))
            {
                this.ToggleValueChangedCallback(value);
            }
        }

        /// <summary>
        /// This forwards to the MonoBehaviour methods, for callers that hold the view as
        /// ILearningPathView.
        /// </summary>
        Coroutine ILearningPathView.StartCoroutine(System.Collections.IEnumerator co)
        {
            return this.StartCoroutine(co);
        }

        void ILearningPathView.StopCoroutine(System.Collections.IEnumerator co)
        {
            this.StopCoroutine(co);
        }
    }
}
