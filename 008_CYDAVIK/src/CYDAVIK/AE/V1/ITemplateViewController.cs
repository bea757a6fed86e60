/*
 * Declares a question template controller that is set up from a display model, parented under a
 * transform and read back as a response model.
 */
using UnityEngine;
using CYDAVIK.UIServices.V1.Interfaces;

namespace CYDAVIK.AE.V1
{
  public interface ITemplateViewController : IViewController
  {
    int NumOfSelectedAnswers { get; }

    GameObject GameObject { get; }

    void SetupTemplate(QuestionDisplayModel questionDisplayModel);

    void ClearAnswers();

    void SetParent(Transform parent);

    QuestionResponseModel GetResponse();
  }
}
