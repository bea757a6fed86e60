/*
 * Links the holiday card screen to the child video player's events. The movie image stays hidden
 * until the player reports ready, which also hides the progress indicator. When the video ends,
 * the animator gets "show". Replay restarts the video and sends "hide", and close sends the native
 * back message.
 */
using CYDAVIK.Video.V1;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.UI.V1;
using UnityEngine;
using UnityEngine.UI;

namespace CYDAVIK.HolidayCard.V1
{
    public class HolidayCardUI : MonoBehaviour
    {
        private BaseVideoPlayer m_player;
      
        [SerializeField] private RawImage m_movieImage;
        [SerializeField] private UnityEngine.UI.Button m_replayButton;
        [SerializeField] private UnityEngine.UI.Button m_closeButton;
        [SerializeField] private Animator m_holidayAnimator;

        private void Awake()
        {
            // Kept off so nothing is drawn until OnVideoReadyEvent turns it on.
            m_movieImage.enabled = false;
            // Both buttons are optional; a missing one simply gets no listener.
            if (m_replayButton != null)
            {
                m_replayButton.onClick.AddListener(OnReplayButtonClicked);
            }
            if (m_closeButton != null)
            {
                m_closeButton.onClick.AddListener(OnCloseButtonClicked);
            }
        }
        
         void Start()
        {
            // The player is looked up and its events subscribed in Start, after Awake has wired
            // the buttons.
            m_player = GetComponentInChildren<BaseVideoPlayer>(); 
            m_player.OnVideoEndEvent += OnVideoEndEvent;
            m_player.OnVideoReadyEvent += OnVideoReadyEvent;
        }

        private void OnReplayButtonClicked()
        {
            m_player.Replay();
            m_holidayAnimator.SetTrigger("hide");
        }

        private void OnVideoReadyEvent()
        {
            LoadingIndicatorHandler.instance.ShowProgressIndicator(false);
            m_movieImage.enabled = true;
        }

        private void OnCloseButtonClicked()
        {
            Transmitter.instance.Send(new NativeBackButtonPressedSC());
        }


      
        
        private void OnVideoEndEvent()
        {
            // A pending "hide" from a replay is cleared so it cannot fire after "show".
            m_holidayAnimator.ResetTrigger("hide");
            m_holidayAnimator.SetTrigger("show");
        }
    }
}
