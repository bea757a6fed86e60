/*
 * Declares two analytics calls: a content view with object-valued attributes, and a click whose
 * string attributes default to null.
 */
using System.Collections.Generic;

namespace CYDAVIK.Assessments.V1
{
  public interface IAnalyticsService
  {
    void ContentView(string contentName, string contentType, string contentId, Dictionary<string, object> customAttributes);

    void SendClick(string location, string action, Dictionary<string, string> customAttributes = null);
  }
}
