using System;
using UnityEngine;

namespace CYDAVIK.Error.V1
{
  /// <summary>
  /// Reports an error in one line: category, what failed, the resource it concerns and a message;
  /// INFO and TEST go to the log, WARNING to the warnings, the rest to the errors.
  /// </summary>
  public static class ErrorHandler
  {
    public static void TrackError(ErrorCategory category, string errorName, string resource, string message, string stack = null)
    {
      string text = string.Format("[{0}] {1}: {2} ({3})", category, errorName, message, resource);
      if (!string.IsNullOrEmpty(stack))
      {
        text += "\n" + stack;
      }

      switch (category)
      {
        case ErrorCategory.INFO:
        case ErrorCategory.TEST:
          Debug.Log(text);
          break;
        case ErrorCategory.WARNING:
          Debug.LogWarning(text);
          break;
        default:
          Debug.LogError(text);
          break;
      }
    }

    /// <summary>
    /// The exception's own message and stack trace follow the report.
    /// </summary>
    public static void TrackError(ErrorCategory category, string errorName, string resource, string message, Exception exception)
    {
      TrackError(category, errorName, resource, message, exception == null ? null : exception.ToString());
    }
  }
}
