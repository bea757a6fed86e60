/*
 * Controller for one activity row: SetModel supplies its data, and Rect exposes the row's
 * RectTransform.
 */
using UnityEngine;
using CYDAVIK.UIServices.V1.Interfaces;

namespace CYDAVIK.MyLessons.V1.Interfaces
{
    public interface IActivityViewController : IViewController
    {
        void SetModel(IActivityModel model);
        RectTransform Rect { get; }
    }
}
