/*
 * Path UI view with title and level text, the print button's world position, and containers for
 * the centre, progress bar and mouse button. It also has header fade and hide calls, footer
 * hiding, and click handlers for printables, title and back.
 */
using CYDAVIK.IOC.V1.UI;
using UnityEngine;
using UnityEngine.Events;
using Image = UnityEngine.UI.Image;

namespace CYDAVIK.LearningPath.V2
{
    public interface ILearningPathUIView : ILearningPathView
    {
        string TitleText { get; set; }
        string LevelInfoText { get; set; }
        Vector3 PrintButtonWorldPos { get; }

        GameObject CenterContainer { get; }
        GameObject ProgressBar { get; }
        GameObject AbcMouseButton { get; }

        void HeaderFadeIn();
        void HeaderFadeOut();
        void HideUiHeader();
        void HideUiFooter();

        void SetPrintablesButtonOnClickAction(UnityAction onClick);
        void SetTitleButtonOnClickAction(UnityAction onClick);
        void SetBackButtonOnClickAction(UnityAction onClick);
    }
}
