/*
 * Scales this object uniformly so that its RectTransform height matches rootRectTransform's
 * height, after waiting for the end of the first frame.
 */
namespace CYDAVIK.Art.V1
{
    using System.Collections.Generic;
    using System.Collections;
    using UnityEngine;

    public class TicketMachineScaler : MonoBehaviour
    {
        public RectTransform rootRectTransform = null;

        void Start()
        {
            StartCoroutine(InitTicketMachine());
        }
        IEnumerator InitTicketMachine()
        {
            // Waiting until the end of the frame lets layout finish, so both rect heights are
            // final when they are read.
            yield return new WaitForEndOfFrame();
            InitScaleOfTicketMachine();
        }
        private void InitScaleOfTicketMachine()
        {
            RectTransform rectTransform = this.gameObject.GetComponent<RectTransform>();

            float thisTransformHeight = rectTransform.rect.height;

            float rootTransformHeight = rootRectTransform.rect.height;

            // For example, a root 1080 high over this 540 high gives 2. A zero-height rect here
            // gives an infinite factor.
            float scaleFactor = rootTransformHeight / thisTransformHeight;

            this.gameObject.transform.localScale = new Vector3(scaleFactor, scaleFactor, scaleFactor);

            // Z is multiplied by the same factor through the GetZ and SetZ helpers.
            rectTransform.SetZ(rectTransform.GetZ() * scaleFactor);
        }
    }
}
