/*
 * View contract for a store category button. It holds separate selected and unselected Button,
 * Image and label sets, with setters for text and texture, a Select(bool) toggle, and coroutine
 * start and stop methods exposed through the view.
 */
using CYDAVIK.IOC.V1.UI;
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace CYDAVIK.Shopping.V1.Interface
{
    public interface IGenericCategoryView : IView
    {
        Button UnselectedButton { get; set; }
        Image UnselectedImage { get; set; }
        TextMeshProUGUI UnselectedLabel { get; set; }

        Button SelectedButton { get; set; }
        Image SelectedImage { get; set; }
        TextMeshProUGUI SelectedLabel { get; set; }

        void SetLabelText(string text);
        void SetImageTexture(Texture2D texture);

        void Select(bool selected);

        Coroutine CoroutineStart(IEnumerator routine);
        void CoroutineStop(IEnumerator routine);
    }
}
