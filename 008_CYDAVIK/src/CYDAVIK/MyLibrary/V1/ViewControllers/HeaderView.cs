/*
 * Exposes the library header's animator, the category button and menu, and the two UI states: the
 * library view and the per-category view with its icon and shelf name. Each part is bound by a
 * ChildReference path, and the class has no logic of its own.
 */
using CYDAVIK.MyLibrary.V1.ViewControllers.Interfaces;
using CYDAVIK.UIServices.V1.Core;
using CYDAVIK.UIServices.V1.Interfaces;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace CYDAVIK.MyLibrary.V1.ViewControllers
{
    public class HeaderView : View, IHeaderView
    {
        /// <summary>
        /// Unlike the other properties, this one has a public setter, and its ChildReference gives
        /// no path.
        /// </summary>
        [ChildReference] public Animator Animator { get; set; }
        [ChildReference("buttons/Categories")] public GameObject CategoryButton { get; private set; }
        [ChildReference("Category_Menu")] public GameObject CategorySelector { get; private set; }
        /// <summary>
        /// This container holds the category menu's buttons.
        /// </summary>
        [ChildReference("Category_Menu/Categories")] public Transform CategorySelectorButtonsContainer { get; private set; }
        [ChildReference("Category_Menu/Shade")] public GameObject CategorySelectorOverlay { get; private set; }
        [ChildReference("Category_Menu/Close")] public GameObject CloseButton { get; private set; }
        [ChildReference("UI/Library UI")] public GameObject LibraryUI { get; private set; }
        /// <summary>
        /// The library UI and the category UI are sibling objects under "UI", alongside the
        /// category icon and title.
        /// </summary>
        [ChildReference("UI/Category UI")] public GameObject CategoryUI { get; private set; }
        [ChildReference("UI/Category UI/Icon")] public Image CategoryIcon { get; private set; }
        [ChildReference("UI/Category UI/ShelfName")] public TextMeshProUGUI CategoryTitle { get; private set; }
    }
}
