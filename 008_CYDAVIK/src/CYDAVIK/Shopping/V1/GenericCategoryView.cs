/*
 * Holds the category button's two visual states, normal and pressed, each a button, image and text
 * label found by child path, and keeps both showing the same text and sprite. It also lets plain
 * controller classes start and stop coroutines on this component.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using CYDAVIK.IOC.V1.UI;
using CYDAVIK.Shopping.V1.Interface;

namespace CYDAVIK.Shopping.V1
{
    public class GenericCategoryView : View, IGenericCategoryView
    {

        // ViewProperties

        [ChildReference("Category Normal", null)]
        public Button UnselectedButton { get; set; }

        [ChildReference("Category Normal/Category Image", null)]
        public Image UnselectedImage { get; set; }

        [ChildReference("Category Normal/Category text", null)]
        public TextMeshProUGUI   UnselectedLabel  { get; set; }

        [ChildReference("Category Press", null)]
        public Button SelectedButton { get; set; }

        [ChildReference("Category Press/Category Image", null)]
        public Image SelectedImage { get; set; }

        [ChildReference("Category Press/Category text", null)]
        public TextMeshProUGUI   SelectedLabel   { get; set; }




        // Assign Data

        public void SetLabelText(string text) {

            UnselectedLabel.text = text;
            SelectedLabel.text = text;
        }

        public void SetImageTexture(Texture2D texture) {

            // Sprite.Create takes a normalized pivot, so (0, 0) is bottom-left; the sprite spans
            // the whole texture and is shared by both images.
            Vector2 origin = new Vector2(0.0f, 0.0f);
            Rect       size   = new Rect(0.0f, 0.0f, texture.width, texture.height);
            var sprite = Sprite.Create(texture, size, origin);

            UnselectedImage.sprite = sprite;
            SelectedImage.sprite = sprite;
        }

        /// <summary>
        /// Shows exactly one of the two buttons.
        /// </summary>
        public void Select(bool selected) {
            UnselectedButton.gameObject.SetActive(!selected);
            SelectedButton.gameObject.SetActive(selected);
        }


        // Coroutine

        public Coroutine CoroutineStart(IEnumerator routine) {
            return StartCoroutine(routine);
        }

        /// <summary>
        /// Stopping by IEnumerator only works with the same instance passed to CoroutineStart,
        /// which is why the controller keeps it.
        /// </summary>
        public void CoroutineStop(IEnumerator routine) {
            StopCoroutine(routine);
        }
    }
}
