/*
 * Button that pops in on start and bounces when pressed. Spawn and press animations are DOTween
 * sequences; releasing kills the current sequence and eases back to normal size.
 */
namespace CYDAVIK.BasicsSubpages.Utils
{
    using DG.Tweening;
    using UnityEngine;
    using UnityEngine.EventSystems;

    public class BasicsColorButton : BasicsButtonBase
    {
        private Sequence m_sequence;

        [SerializeField]
        private float MAX_SCALE = 1.5f;

        [SerializeField]
        private float PRESSED_SCALE = 1.1f;

        [SerializeField]
        private float SPAWN_DELAY_MIN = 0.5f;

        [SerializeField]
        private float SPAWN_DELAY_MAX = 1.5f;

        [SerializeField]
        private float SPAWN_DURATION = 0.3f;

		void Start()
		{
			transform.localScale = new Vector3(0, 0, 0);
			m_sequence = DOTween.Sequence();
			m_sequence.Append(transform.DOScale(MAX_SCALE, SPAWN_DURATION*0.5f).SetEase(Ease.OutQuad));
			m_sequence.Append(transform.DOScale(1.0f, SPAWN_DURATION*0.5f).SetEase(Ease.OutQuad));
			// Example with defaults: after a random delay of 0.5 to 1.5 s the button grows to 1.5
			// in 0.15 s, then settles to 1.0 in 0.15 s.
			m_sequence.SetDelay(Random.Range(SPAWN_DELAY_MIN, SPAWN_DELAY_MAX));
		}

        protected override void AnimateButtonOnDown()
        {
			// Overshoots to MAX_SCALE, then settles at PRESSED_SCALE, each step taking 0.25 s.
			m_sequence = DOTween.Sequence();
			m_sequence.Append(transform.DOScale(MAX_SCALE, 0.25f).SetEase(Ease.OutQuad));
			m_sequence.Append(transform.DOScale(PRESSED_SCALE, 0.25f).SetEase(Ease.OutQuad));
		}

        protected override void AnimateButtonOnUp()
        {
            // Killing the press sequence first keeps it from fighting the release tween.
            m_sequence.Kill();
			transform.DOScale(1.0f, 0.25f).SetEase(Ease.OutQuad);
		}
    }
}
