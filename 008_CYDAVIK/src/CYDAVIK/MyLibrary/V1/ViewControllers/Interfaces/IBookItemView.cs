/*
 * UI parts of one book tile: cover and shadow images, plus completion-indicator and loading-shadow
 * objects.
 */
namespace CYDAVIK.MyLibrary.V1.ViewControllers.Interfaces
{
    using UIServices.V1.Interfaces;
    using UnityEngine;
    using UnityEngine.UI;

    public interface IBookItemView : IView
    {
        Image CoverImage { get; }
		Image BookShadow { get; }
        GameObject IsCompleteIndicator { get; }
		GameObject LoadingShadow { get; }
    }
}
