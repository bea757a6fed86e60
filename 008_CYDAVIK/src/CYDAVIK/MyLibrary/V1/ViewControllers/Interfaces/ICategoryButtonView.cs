/*
 * Text label and icon image that make up one category button view.
 */
namespace CYDAVIK.MyLibrary.V1.ViewControllers.Interfaces
{
	using UIServices.V1.Interfaces;
	using UnityEngine;
	using UnityEngine.UI;
	using TMPro;

	public interface ICategoryButtonView : IView
    {
        TextMeshProUGUI Label { get; }
        Image Icon { get; }
    }
}
