/*
 * Gives callers control of a question panel. It exposes the panel's canvas group, toggles and
 * audio player, keeps card and submit-button state in settable flags and lists, and has events for
 * when a question finishes fading out or in. The methods cover highlighters added by integer id,
 * the no-response toggle, showing, enabling and animating the submit button, and enabling or
 * disabling the question. They also cover fading, resetting and moving to the next screen.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using CYDAVIK.UIServices.V1.Interfaces;
using static CYDAVIK.AE.V1.QuestionPanelViewController;

namespace CYDAVIK.AE.V1
{
  public interface IQuestionPanelViewController : IViewController
  {
    CanvasGroup CanvasGroup { get; }
    Transform Transform { get; }
    ToggleGroup ToggleGroup { get; }
    Toggle NoResponseToggle { get; }
    IAudioPlayerViewController AudioPlayer { get; }
    /// <summary>
    /// These state members have public setters, so any holder of the interface can change them, not
    /// only the controller.
    /// </summary>
    bool IsAnyCardActive { get; set; }
    QuestionCardView currentQuestionCardView { get; set; }
    bool IsNextButtonAnimated { get; set; }
    bool IsAutoNextScreen { get; set; }
    List<QuestionCardView> CurrentQuestionCardViewList { get; set; }
    Transform CardParent { get; set; }

    Transform QuestionParent { get; set; }

    event QuestionFadeOutDelegate QuestionFadeOutDone;

    event QuestionFadeInDelegate QuestionFadeInDone;

    void AddQuestionHightlighters(Sprite imageForHighliter, TextHighlight.HighlightMode textHighlightMode, Color textHighlightColor);

    void AddImageHighlighter(int id, ImageHighlight highlight);

    void AddTextHighlighter(int id, TextHighlight highlight);

    void SetNoResponseToggleVisiblity(bool isVisible);

    void SetNoResponseToggleOn(bool value);

    void ShowSubmitButton(bool isShown);

    void EnableSubmitButton();

    void DisableSubmitButton();

    void StopSubmitButtonAnimation();

    void AnimateSubmitButton();

    void SubmitAnswer();
    void EnableQuestion();
    void GoToNextScreen();
    void DisableQuestion();
    void Initialize();
    void FadeOut();
    void FadeIn();
    void ResetPanel();
    void CheckAnswersAndEnableSubmitButton();
  }
}
