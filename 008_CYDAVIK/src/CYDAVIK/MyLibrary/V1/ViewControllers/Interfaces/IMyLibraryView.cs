/*
 * Top-level library view with settable header, book selector and back button references.
 */
namespace CYDAVIK.MyLibrary.V1.ViewControllers.Interfaces
{
	using UIServices.V1.Interfaces;
	using UnityEngine;
	using UnityEngine.UI;

	public interface IMyLibraryView : IView
    {
        GameObject Header { get; set; }
        GameObject BookSelector { get; set; }
        Button BackButton { get; set;  }
    }
}
