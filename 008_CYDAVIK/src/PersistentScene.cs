using UnityEngine;

/// <summary>
/// Marks a landing page that stays loaded as a persistent scene (the zoo and farm intros): the page
/// object carries the scene's name, and pages marked this way log no page view of their own.
/// </summary>
public class PersistentScene : MonoBehaviour
{
    /// <summary>
    /// Name of the persistent scene, which is also the name the page object is given.
    /// </summary>
    public string prefabName;
}
