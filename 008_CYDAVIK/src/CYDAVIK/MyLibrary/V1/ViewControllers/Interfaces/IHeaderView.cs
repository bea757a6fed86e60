/*
 * Header UI references: a settable Animator and the category button. It also holds the selector
 * panel with its buttons container and overlay, a close button, the library and category UI roots,
 * and the category icon and title.
 */
namespace CYDAVIK.MyLibrary.V1.ViewControllers.Interfaces
{
	using UIServices.V1.Interfaces;
	using UnityEngine;
	using UnityEngine.UI;
	using TMPro;

	public interface IHeaderView : IView
    {
        Animator Animator { get; set; }
        GameObject CategoryButton { get; }
        GameObject CategorySelector { get; }
        Transform CategorySelectorButtonsContainer { get; }
        GameObject CategorySelectorOverlay { get; }
        GameObject CloseButton { get; }
        GameObject LibraryUI { get; }
        GameObject CategoryUI { get; }
        Image CategoryIcon { get; }
        TextMeshProUGUI CategoryTitle { get; }
    }
}
