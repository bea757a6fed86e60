/*
 * A variant of OfflineAppContainer that places its activity tiles under a Transform set in the
 * inspector; the base class returns null.
 */
using UnityEngine;

public class OfflineAppActivityContainer : OfflineAppContainer
{
    #region inspector fields
    [SerializeField]
    private Transform _parentOfActivities;
    #endregion inspector fields

    #region public methods
    public override Transform GetActivityParentReference()
    {
        return _parentOfActivities;
    }
    #endregion public methods
}
