/*
 * Exposes the parts of a category row in the library UI, such as the book scroller, its content
 * and viewport, the all-books control, the plaque title and the book layout group. Each part is
 * bound by a ChildReference path. The class has no logic of its own.
 */
using UnityEngine;
using UnityEngine.UI;
using CYDAVIK.UIServices.V1.Interfaces;
using TMPro;
using UnityEngine.EventSystems;
using CYDAVIK.MyLibrary.V1.ViewControllers.Interfaces;
using CYDAVIK.UIServices.V1.Core;

namespace CYDAVIK.MyLibrary.V1.ViewControllers
{    public class CategoryRowView : View, ICategoryRowView
    {
        [ChildReference("Scroller")] public ScrollRect ScrollRect { get; private set; }
        [ChildReference("Scroller/Viewport/Content")] public RectTransform BookContainer { get; private set; }
        /// <summary>
        /// This points at the same All_Books child as AllBooksButton, but reads its CanvasGroup
        /// instead of its RectTransform.
        /// </summary>
        [ChildReference("Scroller/Viewport/All_Books")] public CanvasGroup AllBooksContainer { get; private set; }
        [ChildReference("Scroller/Viewport/All_Books")] public RectTransform AllBooksButton { get; private set; }
        [ChildReference("Scroller/Viewport")] public RectTransform BookViewport { get; private set; }
        [ChildReference("Plaque/Title")] public TextMeshProUGUI Title { get; private set; }
        [ChildReference("Plaque")] public Image Plaque { get; private set; }
        /// <summary>
        /// This path is outside Scroller, so this layout group is a separate child of the row.
        /// </summary>
        [ChildReference("BOOKS")] public HorizontalLayoutGroup BookLayoutGroup { get; private set; }
    }
}
