using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using UnityEngine;

/// <summary>
/// Model for a Basics subpage
/// </summary>
public class SubpageModel : Model
{
    public SubpageModel()
    {
    }

    /// <summary>
    /// Only logs the activity name; it loads nothing.
    /// </summary>
    public void LoadActivityPrefab(string p_activityToLoad)
    {
        Debug.Log("Load Activity " +  p_activityToLoad);
    }
}
