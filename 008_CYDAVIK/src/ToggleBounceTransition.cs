/*
 * Plays a bounce when the toggle turns on. Any running MEC coroutine is stopped, the rect's size
 * is saved and zeroed, and LerpIn waits one frame. It then grows the size to the target plus
 * _bounceSize and shrinks it back, each over _transitionTime seconds. Turning the toggle off does
 * nothing. For example, a target of (100, 40) with a bounce of (10, 10) grows to (110, 50), then
 * returns to (100, 40).
 */
using System.Collections.Generic;
using MovementEffects;
using UnityEngine;
using UnityEngine.UI;

public class ToggleBounceTransition : MonoBehaviour
{
    [SerializeField]
    private RectTransform _transform;
    [SerializeField]
    private Toggle _toggle;

    [SerializeField]
    private Vector2 _bounceSize;
    [SerializeField]
    private float _transitionTime = 5f;

    private CoroutineHandle _handle;
    private Vector2 _sizeBeforeReset;

    private void Start()
    {
        _toggle.onValueChanged.AddListener(OnToggleValueChanged);
    }

    private void OnToggleValueChanged(bool state)
    {
        if (state)
        {
            if (_handle != null)
            {
                Timing.KillCoroutines(_handle);
            }
            _sizeBeforeReset = _transform.sizeDelta;
            _transform.sizeDelta = Vector2.zero;
            _handle = Timing.RunCoroutine(LerpIn());
        }
    }

    private IEnumerator<float> LerpIn()
    {
        yield return 0f;

        var targetSize = _transform.sizeDelta;
        // No layout drove the size, so return to the size held before it was zeroed.
        if (targetSize == Vector2.zero)
        {
            targetSize = _sizeBeforeReset;
        }
        var startSize = targetSize;
        var bounceSize = targetSize + _bounceSize;

        var timeElapsed = 0f;

        while (timeElapsed < _transitionTime)
        {
            timeElapsed += Time.deltaTime;
            _transform.sizeDelta = Vector2.Lerp(startSize, bounceSize, timeElapsed / _transitionTime);
            yield return 0f;
        }

        timeElapsed = 0f;

        // Restarts from the size actually reached; Vector2.Lerp clamps its factor at 1, so this is
        // the bounce size.
        startSize = _transform.sizeDelta;
        while (timeElapsed < _transitionTime)
        {
            timeElapsed += Time.deltaTime;
            _transform.sizeDelta = Vector2.Lerp(startSize, targetSize, timeElapsed / _transitionTime);
            yield return 0f;
        }

        // With a _transitionTime of zero or less, both loops are skipped and the size is set here
        // directly.
        _transform.sizeDelta = targetSize;
    }
}
