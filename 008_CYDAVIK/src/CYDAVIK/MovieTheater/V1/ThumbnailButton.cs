/*
 * Unity UI component that reacts to pointer clicks on a movie thumbnail. An ORDINARY button logs
 * the url from its assigned MovieButtonInfo, and a PLAY_ALL button asks the assigned
 * MoviesDynamicGridPage for its video ids and logs how many there are.
 */
using DG.Tweening;
using UnityEngine;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Events;

namespace CYDAVIK.MovieTheater.V1 {
    public class ThumbnailButton : MonoBehaviour, IPointerClickHandler {

        public enum ButtonType {
            ORDINARY,
            PLAY_ALL
        }

        private MovieButtonInfo m_movieButtonInfo = null;

        public MovieButtonInfo buttonInfo {
            get { return m_movieButtonInfo; }
            set { m_movieButtonInfo = value; }
        }

        public MoviesDynamicGridPage mvDynGridMenu { get; set; } = null;

        public ButtonType type { get; set; } = ButtonType.ORDINARY;

        /// <summary>
        /// An ORDINARY click reads buttonInfo.buttonStruct, so buttonInfo must be assigned first,
        /// because it starts as null.
        /// </summary>
        public void OnPointerClick(PointerEventData eventData) {
            if (type == ButtonType.ORDINARY) {
                Debug.Log("Button Id: " + buttonInfo.buttonStruct.url);
            } else {
                Debug.Log("Play All");
                // The grid page has to be set on a PLAY_ALL button; if it is missing, the click
                // only logs an error.
                if (mvDynGridMenu != null) {
                    string[] lectureIds = mvDynGridMenu.GetVideosIds();
                    Debug.Log("Movies count: " + lectureIds.Length);
                } else Debug.LogError("MoviesDynamicGridMenu doesn't set for button!");
            }
        }
    }
}
