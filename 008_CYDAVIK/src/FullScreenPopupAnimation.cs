/*
 * Slides a full-screen panel between its starting height and a marker node's height with DOTween.
 * It also sends an OfflineLookingAtOtherAppsSC message telling listeners whether the panel is
 * showing. Start records the resting height and hides the panel.
 */
using CYDAVIK.DalneTia.UserData;
using CYDAVIK.Core.Synapse.V1;
using DG.Tweening;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class FullScreenPopupAnimation : MonoBehaviour
{
    [SerializeField] private Transform m_parentTransform;
    [SerializeField] private Transform m_emptyNodeTransform;
    private float m_previousYPos;
    private WaitForSeconds _moveTime;

    private const float MOVE_DURATION = 1f;

    private void Start()
    {
        GetPreviousPos();
        gameObject.SetActive(false);
    }

    public void GetPreviousPos()
    {
        m_previousYPos = this.transform.localPosition.y;
    }

    public void MoveDown()
    {
        // Stops a pending MoveUp coroutine so it cannot deactivate the panel after it has been
        // shown again.
        StopAllCoroutines();
        gameObject.SetActive(true);
        this.transform.DOLocalMoveY(m_emptyNodeTransform.transform.localPosition.y, MOVE_DURATION, false);
        Transmitter.instance.Send(new OfflineLookingAtOtherAppsSC(true));
    }

    public void MoveUp()
    {
        StartCoroutine(MovementTransition());
    }

    private IEnumerator MovementTransition()
    {
        // Created once, so repeated closes reuse the same wait of MOVE_DURATION.
        if (_moveTime == null) _moveTime = new WaitForSeconds(MOVE_DURATION);

        this.transform.DOLocalMoveY(m_previousYPos, MOVE_DURATION, false);
        Transmitter.instance.Send(new OfflineLookingAtOtherAppsSC(false));

        yield return _moveTime;
        // Deactivates only after the full tween duration, so the slide is seen.
        gameObject.SetActive(false);
    }
}
