/*
 * Holds the page-level learning-path view. It exposes the environment content root and the UI
 * canvas, lets callers turn the UI and biome cameras on or off, and removes every child under the
 * environment content.
 */
using CYDAVIK.LearningPath.V2.Data;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using CYDAVIK.IOC.V1.UI;
using System.Collections;

namespace CYDAVIK.LearningPath.V2
{
    public class LearningPathPageView : View, ILearningPathPageView
    {
        #region Private Inject Props

        [ChildReference("UICanvas/UICamera")]
        private Camera _uiCamera;

        [ChildReference("BiomeCanvas/BiomeCamera")]
        private Camera _biomeCamera;

        #endregion

        #region Public Properties

        [ChildReference("BiomeCanvas/Content")]
        public GameObject EnvironmentContent
        {
            get; protected set;
        }

        [ChildReference("UICanvas")]
        public GameObject UICanvas
        {
            get;
            set;
        }


        public bool IsUICameraEnabled
        {
            get { return _uiCamera.enabled; }
            set { _uiCamera.enabled = value; }
        }

        public bool IsBiomeCameraEnabled
        {
            get { return _biomeCamera.enabled; }
            set { _biomeCamera.enabled = value; }
        }

        #endregion

        #region Interface Handlers

        public override void Init()
        {
        }

        public void DestroyEnvironmentContent()
        {
            // Returns quietly when the content reference is missing.
            if (null == EnvironmentContent) { return; }

            var _transform = EnvironmentContent.transform;
            // The index climbs while i counts down from the child count; this works because
            // GameObject.Destroy defers destruction to the end of the frame, so the children keep
            // their positions during the loop.
            for (int i = (_transform.childCount), index = 0; i > 0; --i, ++index)
            {
                var child = _transform.GetChild(index).gameObject;

                GameObject.Destroy(child);
            }
        }

        #endregion

        UnityEngine.Coroutine ILearningPathView.StartCoroutine(IEnumerator co)
        {
            return StartCoroutine(co);
        }
        void ILearningPathView.StopCoroutine(IEnumerator co)
        {
            StopCoroutine(co);
        }

    }
}
