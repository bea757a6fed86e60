/*
 * Declares read-only handles to the completion view's encouragement text, its banner and three
 * star GameObjects.
 */
using UnityEngine;
using TMPro;
using CYDAVIK.UIServices.V1.Interfaces;

namespace CYDAVIK.Assessments.V1.Completion
{    
  public interface IASMTPlayerCompletionView : IView
  {
        TMP_Text WordsOfEncouragment { get; }
        GameObject Banner { get; }
        GameObject LeftStar { get; }
        GameObject MiddleStar { get; }
        GameObject RightStar { get; }
  }
}
