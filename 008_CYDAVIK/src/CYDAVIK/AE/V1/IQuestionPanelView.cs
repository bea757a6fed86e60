/*
 * Declares the question panel's view: its Unity UI controls, a fade target, and nested audio
 * player and progress bar controllers.
 */
using UnityEngine;
using CYDAVIK.UIServices.V1.Interfaces;
using UnityEngine.UI;

namespace CYDAVIK.AE.V1
{
  public interface IQuestionPanelView : IView
  {
    Toggle NoResponseToggle { get; set; }
    Button NextButton { get; set; }
    Button SkipButton { get; set; }
    ToggleGroup ToggleGroup { get; set; }
    CanvasGroup FadeTarget { get; set; }
    /// <summary>
    /// Unlike the other members this one is get-only, so the question parent cannot be reassigned
    /// through this interface.
    /// </summary>
    Transform QuestionParent { get; }

    IAudioPlayerViewController AudioPlayer { get; set; }

    IProgressBarViewController ProgressBar { get; set; }
  }
}
