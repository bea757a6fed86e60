/*
 * Exposes the library screen's header, book selector scroll view and back button through
 * ChildReference paths, with no logic of its own.
 */
using CYDAVIK.MyLibrary.V1.ViewControllers.Interfaces;
using CYDAVIK.UIServices.V1.Core;
using UnityEngine;
using CYDAVIK.UIServices.V1.Interfaces;
using UnityEngine.UI;

namespace CYDAVIK.MyLibrary.V1.ViewControllers
{
    public class MyLibraryView : View, IMyLibraryView
    {
        [ChildReference("Content/Header")] public GameObject Header { get; set; }
        [ChildReference("Content/Scroll View")] public GameObject BookSelector { get; set; }
        [ChildReference("BackButton")] public Button BackButton { get; set; }
    }
}
