/*
 * Slides a RectTransform drawer vertically and toggles a background animator's "ShouldFadeIn" flag
 * to match. Start runs Init, which places the drawer at normalized position 1 (through the curve)
 * and deactivates the GameObject. DropDrawer and RaiseDrawer activate the object and start a
 * coroutine that steps the normalized position over animationDuration. m_isMoving drops any new
 * move request while one is running. The yPos setter positions the drawer directly, without
 * animation.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace CYDAVIK.OfflineExperience.Buttons
{
  public class FullScreenDrawer : MonoBehaviour
  {
    [SerializeField]
    private Animator backgroundAnimator;
    [SerializeField]
    private float animationDuration;
    [SerializeField]
    private AnimationCurve curve;

    [SerializeField]
    private RectTransform m_drawer;
    private float m_yPos;
    private bool m_isMoving = false;

    // Unity Lifecycle Methods

    private void Start()
    {
      Init();
    }

    // Public Methods

    public float yPos
    {
      get
      {
        return m_yPos;
      }
      set
      {
        // Skips repositioning when the value is unchanged.
        if (m_yPos == value)
        {
          return;
        }

        m_yPos = value;
        SetDrawerPosition(m_yPos);
      }
    }

    public void DropDrawer()
    {
      MoveDrawer(true);
    }

    public void RaiseDrawer()
    {
      MoveDrawer(false);
    }

    // Private Methods

    private void Init()
    {
      SetDrawerPosition(1);

      gameObject.SetActive(false);
    }

    private void MoveDrawer(bool shouldDrop)
    {
      if (m_isMoving == true)
      {
        return;
      }

      backgroundAnimator.SetBool("ShouldFadeIn", shouldDrop);
      // The GameObject is activated before StartCoroutine because Unity cannot start a coroutine
      // on an inactive object; Init leaves it inactive.
      gameObject.SetActive(true);
      StartCoroutine(_MoveDrawer(shouldDrop));
    }

    private void SetDrawerPosition(float position)
    {
      Vector2 anchorPos = m_drawer.anchoredPosition;
      float curveEval = curve.Evaluate(position);
      // The normalized position is passed through the curve, then lerped from 0 to the drawer's
      // height. For example, with a height of 400 and a curve result of 0.25, y becomes 100.
      // Mathf.Lerp clamps its t to 0..1, so curve values outside that range pin y to 0 or to the
      // full height.
      anchorPos.y = Mathf.Lerp(0, m_drawer.rect.height, curveEval);

      m_drawer.anchoredPosition = anchorPos;
    }

    // Coroutines

    private IEnumerator _MoveDrawer(bool shouldDrop)
    {
      m_isMoving = true;
      float _timer = 0;
      bool _shouldDrop = shouldDrop;

      while (true)
      {
        _timer += Time.deltaTime;
        _timer = Mathf.Clamp(_timer, 0, animationDuration);
        // A drop runs the position from 1 down to 0, and a raise runs it from 0 up to 1. For
        // example, on a drop with a duration of 0.5 and a timer of 0.1, the position is 1 - 0.2 =
        // 0.8.
        float _newPos = _shouldDrop ? 1 - (_timer / animationDuration) : (_timer / animationDuration);
        SetDrawerPosition(_newPos);

        yield return null;

        // The end check comes after the yield, so the final clamped position is applied and shown
        // for a frame before the loop exits.
        if (_timer >= animationDuration)
        {
          break;
        }
      }

      // The object stays active only after a drop; after a raise it is hidden again.
      gameObject.SetActive(_shouldDrop);
      m_isMoving = false;
    }
  }
}
