using UnityEngine;

/// <summary>
/// Send messages to objects when they are visible or invisible
/// Good for Scroll Views that need to lazy load their content
/// </summary>
[RequireComponent(typeof(RectTransform))]
public class VisibilityDetector : MonoBehaviour
{

    #region Inspector Properties
    [SerializeField]
    private RectTransform _viewRect;

    [SerializeField]
    private float _updateDelay = 0.5f;

    [SerializeField]
    private Vector2 _outerPadding = new Vector2(50f, 50f);

    [SerializeField]
    private bool _fallbackToScrollRectsTransform;
    #endregion

    #region Instance Properties

    // Rect that represents the bounds of our scroll area and a larger circumpherance that gives a little extra time for the asset to build itself
    private Rect? _visibilityRect;
    private Rect? _outerVisibilityRect;

    // The RectTransform component of the object that this monobehaviour is attached to
    private RectTransform _rectTransform;

    // Cached reference to the parent canvas
    private Canvas _canvas;

    // To keep track of our object's visiblity state
    private VisiblityState _visiblityState;

    // Cached reference to the next we can check for an update
    private float _nextUpdateTime;

    #endregion

    #region Lifecycle

    private void OnEnable()
    {
        // Reset visiblity state when enabled
        if(_visibilityRect != null)
        {
            GenerateVisibilityRects();
            DetermineVisibleState();
        }
    }

    private void Start()
    {
        _rectTransform = GetComponent<RectTransform>();
        _canvas = transform.parent.GetComponentInParent<Canvas>();
        GenerateVisibilityRects();
    }
    #endregion

    #region Instance Methods

    /// <summary>
    /// Generates the visibility rects to know when the asset is visible
    /// Call this when the visiblity rect transform is changed (such as in a scroll view due to a refreshed content)
    /// </summary>
    private void GenerateVisibilityRects()
    {
        if (_fallbackToScrollRectsTransform && _viewRect == null)
        {
            // Uses the parent of the nearest ScrollRect, usually the viewport's owner, as the view
            // bounds. This throws if no ScrollRect is found.
            _viewRect = transform.parent.GetComponentInParent<UnityEngine.UI.ScrollRect>().transform.parent as RectTransform;
        }
        if (_viewRect != null)
        {
            // Clearing hasChanged here keeps a view-rect change from being seen as pending later.
            _viewRect.transform.hasChanged = false;
            _visibilityRect = _viewRect.GetWorldRect(_canvas.transform.lossyScale);
            // Grows the rect by the padding split evenly on each side. With the default 50×50,
            // each edge moves out by 25. Only _visibilityRect is used for the overlap test.
            _outerVisibilityRect = new Rect(_visibilityRect.Value.position - 0.5f * _outerPadding, _visibilityRect.Value.size + _outerPadding);
        }
    }

    private void Update()
    {
        // _nextUpdateTime is never advanced, so after the first delay this check no longer
        // throttles.
        if (_updateDelay > 0 && Time.time <= _nextUpdateTime) return;

        // Only reacts when this row's transform moved, such as during scrolling or a sibling
        // reorder. A still row keeps its last state.
        if (_rectTransform.transform.hasChanged)
        {
            GenerateVisibilityRects();
            _rectTransform.transform.hasChanged = false;
            DetermineVisibleState();
        }
    }

    /// <summary>
    /// Determine what the current visiblity state is based on the visiblity rects
    /// </summary>
    private void DetermineVisibleState()
    {
        if (_visibilityRect == null)
        {
            return;
        }

        // The state starts at None, so the first check always sends a message, either visible or
        // invisible.
        VisiblityState previousVisiblityState = _visiblityState;

        var rect = _rectTransform.GetWorldRect(_canvas.transform.lossyScale);
        bool isVisible = _visibilityRect.Value.Overlaps(rect);

        if (isVisible)
        {
            _visiblityState = VisiblityState.Visible;
        }
        else
        {
            _visiblityState = VisiblityState.Invisible;
        }

        CheckForStateTransition(previousVisiblityState);
    }

    /// <summary>
    /// Send a message when the visibility state has changed
    /// </summary>
    /// <param name="previousVisiblityState"></param>
    private void CheckForStateTransition(VisiblityState previousVisiblityState)
    {
        if (_visiblityState != previousVisiblityState)
        {
            switch(_visiblityState)
            {
                case VisiblityState.Visible:
                    SendMessage("OnBecomeVisible", SendMessageOptions.DontRequireReceiver);
                    break;

                // Every non-visible state, including None, is reported as invisible.
                default:
                    SendMessage("OnBecomeInvisible", SendMessageOptions.DontRequireReceiver);
                    break;
            }
        }
    }

    private enum VisiblityState
    {
        None,
        Invisible,
        PotentialToBecomeVisible,
        Visible
    }
    #endregion
}

/// <summary>
/// Extensions for RectTransform
/// </summary>
public static class RectTransformExtension
{
    /// <summary>
    /// Get the transformed world rect for a RectTransform object by taking in its scale into account
    /// </summary>
    /// <param name="rt"></param>
    /// <param name="scale"></param>
    /// <returns></returns>
    public static Rect GetWorldRect(this RectTransform rt, Vector2 scale)
    {
        // Convert the rectangle local corners to world coordinates
        var localWorldPos = rt.TransformPoint(new Vector3(rt.rect.xMin, rt.rect.yMax, 0f));

        // Unity screen space is upside-down from other co-ordiante systems, so flip the y.
        localWorldPos.y = UnityEngine.Screen.height - localWorldPos.y;

        // Size is scaled by the given scale while the position comes from TransformPoint. Callers
        // pass the canvas lossyScale, for example a 100×40 rect at scale 0.5 becomes 50×20.
        var localSize = new Vector2(scale.x * rt.rect.size.x, scale.y * rt.rect.size.y);
        return new Rect(localWorldPos, localSize);
    }
}
