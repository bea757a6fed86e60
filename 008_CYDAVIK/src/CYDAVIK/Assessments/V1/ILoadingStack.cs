/*
 * Exposes load-state flags and queues callbacks for when data, or current data, is present.
 */
using System;

namespace CYDAVIK.Assessments.V1
{
  public interface ILoadingStack
  {
    bool HasData { get; }
    bool HasCurrentData { get; }
    bool IsLoading { get; }

    void CallWhenHasData(Action callback);
    void CallWhenHasCurrentData(Action callback);
  }
}
