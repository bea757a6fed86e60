/*
 * Activity tile view with heading text, a background toggle, a preview texture and a handler for
 * the open button.
 */
using CYDAVIK.IOC.V1.UI;
using UnityEngine;
using UnityEngine.Events;
using IView = CYDAVIK.IOC.V1.UI.IView;

namespace CYDAVIK.LearningPath.V2
{
    public interface IActivityTemplateView : ILearningPathView
    {
        string HeadingText { get; set; }
        bool ImageBgEnabled { get; set; }

        void SetOpenActivityButtonOnClick(UnityAction onClick);
        void SetPreviewImage(Texture2D thumb);
    }
}
