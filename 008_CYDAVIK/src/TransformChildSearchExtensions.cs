using UnityEngine;

/// <summary>
/// Finds a named child one or two levels below a transform.
/// </summary>
public static class TransformChildSearchExtensions
{
    /// <summary>
    /// The direct child with that name, else the first grandchild with it; null when neither has.
    /// </summary>
    public static Transform FindInTwoLevelChild(this Transform parent, string childName)
    {
        var child = parent.Find(childName);
        if (child != null)
        {
            return child;
        }
        foreach (Transform directChild in parent)
        {
            child = directChild.Find(childName);
            if (child != null)
            {
                return child;
            }
        }
        return null;
    }
}
