/*
 * Base component for question templates. Awake injects its fields from the AE context, and every
 * virtual hook does nothing until a subclass overrides it. GetResult defaults to an empty string,
 * and FillAnswerResponses defaults to a new empty list plus a warning.
 */
using System.Collections.Generic;
using CYDAVIK.KrakenIoc.Core.V1;
using CYDAVIK.AE.V1.Models;
using UnityEngine;

namespace CYDAVIK.AE.V1
{
  public class CustomQuestionLogic : MonoBehaviour
  {
    [Inject]
    protected AssessmentPayloadData _assessmentPayloadData;


    void Awake()
    {

      Context.GetContext<AEContext>().Container.Injector.Inject(this);
    }

    public virtual void Init() { }

    // Event methods
    public virtual void QuestionVisible() { }
    public virtual void GetQuestionData() { }
    public virtual void SendQuestionData() { }
    public virtual void PreDestroyQuestion() { }

    public virtual string GetResult()
    {
      return string.Empty;
    }

    public virtual List<AnswerResponseModel> FillAnswerResponses(List<AnswerResponseModel> answersToFill)
    {
      Debug.LogWarning("If you are seeing this, you probably failed to override FillAnswerResponses");

      return new List<AnswerResponseModel>();
    }
  }

}
