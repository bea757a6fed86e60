/*
 * UI parts of a shelf row: a horizontal layout group and container for book tiles, and a title
 * text.
 */
namespace CYDAVIK.MyLibrary.V1.ViewControllers.Interfaces
{
    using UIServices.V1.Interfaces;
    using UnityEngine;
    using UnityEngine.UI;
    using TMPro;

    public interface IBookRowView : IView
    {
        HorizontalLayoutGroup BookLayoutGroup { get; }
        RectTransform BookContainer { get; }
        TextMeshProUGUI Title { get; }
    }
}
