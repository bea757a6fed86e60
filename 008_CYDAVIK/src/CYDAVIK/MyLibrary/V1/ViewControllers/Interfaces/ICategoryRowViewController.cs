/*
 * Book row controller that also reports a chosen category key through a settable callback.
 */
namespace CYDAVIK.MyLibrary.V1.ViewControllers.Interfaces
{
    using System;
    using UIServices.V1.Interfaces;

    public interface ICategoryRowViewController : IBookRowViewController
    {
		Action<string> CategorySelectedCallback { get; set; }
	}
}
