/*
 * View for one activity card. It exposes the label text, a background toggle, the thumbnail
 * texture and the open button's click handler to its controller. Start sets the root
 * RectTransform's sizeDelta to zero, which makes the card's size equal to the area its anchors
 * span in the parent.
 */
using UnityEngine;
using UnityEngine.UI;
using CYDAVIK.IOC.V1.UI;
using TMPro;
using UnityEngine.Events;
using System.Collections;

namespace CYDAVIK.LearningPath.V2
{
    public class ActivityTemplateView : View, IActivityTemplateView
    {
        [ChildReference(null, null)]
        private RectTransform m_rectTrans;

        [ChildReference(null, null)]
        private Button m_openActivityButton;

        [ChildReference("ButtonContent/ImageBG", null)]
        private GameObject m_imageBg;

        [ChildReference("ButtonContent/Label", null)]
        private TMP_Text m_text;

        [ChildReference("ButtonContent/ActivityThumbnail", null)]
        private RawImage m_image;    

        public string HeadingText
        {
            get
            {
                return m_text.text;
            }
            set
            {
                m_text.text = value;
            }
        }

        /// <summary>
        /// Reads and writes activeSelf on the background object, so the value ignores whether
        /// parent objects are active.
        /// </summary>
        public bool ImageBgEnabled
        {
            get
            {
                return m_imageBg.activeSelf;
            }

            set
            {
                m_imageBg.SetActive(value);
            }
        }

        public override void Init()
        {

        }

        public void SetPreviewImage(Texture2D thumb)
        {
            m_image.texture = thumb;
        }

        /// <summary>
        /// All existing listeners are removed first, so repeated calls leave at most the latest
        /// handler. Passing null simply clears the button.
        /// </summary>
        public void SetOpenActivityButtonOnClick(UnityAction onClick)
        {
            m_openActivityButton.onClick.RemoveAllListeners();

            if (onClick == null)
                return;

            m_openActivityButton.onClick.AddListener(onClick);
        }

        private void Start()
        {
            // A zero sizeDelta means no extra size beyond the anchors, so the card fills whatever
            // the anchors cover.
            m_rectTrans.sizeDelta = Vector2.zero;
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
        }

        /// <summary>
        /// Forwards the interface's coroutine calls to this MonoBehaviour.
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
