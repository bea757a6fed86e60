/*
 * Drives the on-screen controls of a video viewer around a MediaPlayerCtrl: play, pause and back
 * buttons, a timeline slider and two time labels. Buttons are wired in Awake and the slider's
 * release trigger in Start. Time labels and slider position are set from outside through the
 * public setters. m_isPlaying is changed only by SetBool and is read by the scrubber handler.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.EventSystems;

/// <summary>
/// Controller script for video content viewer type controller.
/// </summary>
public class VideoPlayerController : MonoBehaviour
{
    public delegate void OnBackButtonClicked();

    /// <summary>
    /// Invoked by the back button's click listener set up in Awake.
    /// </summary>
    public event OnBackButtonClicked clickAction;

    /// <summary>
    /// Media player control property. Play videos and get the time remaining.
    /// </summary>
    public MediaPlayerCtrl mediaCtrlPlayer
    {
        get
        {
            return m_videoCtrl;
        }
        set
        {
            m_videoCtrl = value;
        }
    }

    /// <summary>
    /// Referece to Media player control. Play Videos and get the time remaining. 
    /// </summary>
	[SerializeField]
    private MediaPlayerCtrl m_videoCtrl;

    /// <summary>
    /// Reference to the slider that controls our video time line.
    /// </summary>
    [SerializeField]
    private Slider m_scrubber;

    /// <summary>
    /// Current time remaining of a clip.
    /// </summary>
    [SerializeField]
    private TextMeshProUGUI m_currentTime;

    /// <summary>
    /// Total time of the video for a given clip.
    /// </summary>
    [SerializeField]
    private TextMeshProUGUI m_totalTime;

    /// <summary>
    /// The play button.
    /// </summary>
    [SerializeField]
    private GameObject m_playButton;

    /// <summary>
    /// The pause button.
    /// </summary>
    [SerializeField]
    private GameObject m_pauseButton;

    /// <summary>
    /// The back button.
    /// </summary>
    [SerializeField]
    private GameObject m_backButton;

    /// <summary>
    /// Determines whether the video is playing or not.
    /// </summary>
    private bool m_isPlaying = false;

    /// <summary>
    /// Determines if the video has loaded into memory and is ready 
    /// to watch and control.
    /// </summary>
    private bool m_isLoaded = false;

    void Awake()
    {
        // Each button is wired only if it is assigned. The pause call is wrapped in a lambda
        // because the click event passes no argument.
        if(m_playButton != null)
        {
            m_playButton.GetComponent<Button>().onClick.AddListener(OnPlayButtonClicked);
        }

        if (m_pauseButton != null)
        {
            m_pauseButton.GetComponent<Button>().onClick.AddListener(() =>
            {
                OnPlayPause(false);
            });
        }

        if(m_backButton != null)
        {
            m_backButton.GetComponent<Button>().onClick.AddListener(() =>
          {
              clickAction();
          });
        }

        // The back button starts hidden until BackButtonEnableDisable(true) is called.
        BackButtonEnableDisable(false);
    }

    void Start()
    {
        //Function to listen for when we move the scrubber
        SetScrubberEventTrigger();
    }

    /// <summary>
    /// Returns the video current time.
    /// </summary>
    public string GetCurrentTime()
    {
        return m_currentTime.text;
    }

    /// <summary>
    /// Sets the current time of the video.
    /// </summary>
    /// <param name="time"> Time sent from video controller.</param>
    public void SetCurrentTime(string time)
    {
        m_currentTime.text = time;
    }

    /// <summary>
    /// Sets the total time of the video.
    /// </summary>
    /// <param name="time"> Time sent from video controller.</param>
    public void SetTotalTime(string time)
    {
        m_totalTime.text = time;
    }

    /// <summary>
    /// Gets the total time of the video.
    /// </summary>
    public string GetTotalTime()
    {
        return m_totalTime.text;
    }

    /// <summary>
    /// Function to add to our slider . Once we have let go 
    /// of it, we then listen and trigger the unity 
    /// on OnPointerUp.
    /// </summary>
    public void SetScrubberEventTrigger()
    {
        // A new EventTrigger is added on every call, so calling this twice would run
        // ScrubberChange twice per release.
        EventTrigger trigger = m_scrubber.gameObject.AddComponent<EventTrigger>();
        var endDragEvent = new EventTrigger.Entry();

        endDragEvent.eventID = EventTriggerType.PointerUp;
        // PointerUp fires when the slider is released, so seeking happens once per drag rather
        // than on every value change.
        endDragEvent.callback.AddListener((data) => { ScrubberChange((PointerEventData)data); });

        trigger.triggers.Add(endDragEvent);
    }

    /// <summary>
    /// Enables / Disables the back button.
    /// </summary>
    public void BackButtonEnableDisable(bool active)
    {
        m_backButton.SetActive(active);
    }

    /// <summary>
    ///  In AVs content viewer, this function sets the slider to the 
    ///  current position of the video.
    /// </summary>
    /// <param name="scrubbervalue"> hold the mediacontrolplayer time value. </param>
    public void SetScrubberValue(float scrubbervalue)
    {
        m_scrubber.value = scrubbervalue;
    }
    /// <summary>
    ///  When the slider is released while the video is playing and its value differs
    ///  from the video position, the video is paused and moved to the slider's position.
    /// </summary>
    /// <param name="data"> The pointer event of the slider release. </param>
    private void ScrubberChange(PointerEventData data)
    {
        // Acts only after SetBool(true) has marked the video as playing. OnPlayPause by itself
        // never changes that flag.
        if (m_isPlaying)
        {
            float sliderVal = m_scrubber.value;

            // The slider holds a 0 to 1 fraction of the duration. With a duration of 60000, the
            // slider at 0.5 and the position at 10000, the gap is 20000. That exceeds 1.0, so the
            // video pauses and seeks to 30000.
            if (Mathf.Abs(m_videoCtrl.GetSeekPosition() - (sliderVal * m_videoCtrl.GetDuration())) > 1.0f)
            {
                OnPlayPause(false);
                int time = (int)(sliderVal * m_videoCtrl.GetDuration());
                m_videoCtrl.SeekTo(time);
            }
        }
    }

    /// <summary>
    /// When we hit the play button while the video is LESS than 200 miliseconds
    /// from the end, we first seek to 200 miliseconds before the end, then play.
    /// </summary>
    public void OnPlayButtonClicked()
    {
        int curDuration = mediaCtrlPlayer.GetDuration();
        int seek = mediaCtrlPlayer.GetSeekPosition();
        int diff = seek - curDuration;

        // diff is the position minus the duration, so it is negative before the end. With duration
        // 10000 and position 9900, diff is -100, so playback restarts from 9800. At position 5000,
        // diff is -5000 and no seek happens.
        if (diff >= -200)
        {
            seek = curDuration - 200;
            mediaCtrlPlayer.SeekTo(seek);
        }

        OnPlayPause(true);
    }

    /// <summary>
    /// Function to check if the video player is played or paused
    /// and the updating UI buttons to show the opposite.
    /// </summary>
    /// <param name="play"> True plays, false pauses the video. </param>
    public void OnPlayPause(bool play)
    {
        if (play)
        {
            mediaCtrlPlayer.Play();
        }
        else
        {
            mediaCtrlPlayer.Pause();
        }

        // The button matching the new state is hidden and the other is shown, so a playing video
        // shows only pause.
        m_playButton.SetActive(!play);
        m_pauseButton.SetActive(play);
    }

    /// <summary>
    /// Sets the bool for the player to true or false.
    /// </summary>
    /// <param name="play"> The boolean for the player we are switching. </param>
    public void SetBool(bool play)
    {
        // Only stored here. Neither OnPlayPause nor the buttons update this flag.
        m_isPlaying = play;
    }

    /// <summary>
    /// Getter for the player bool.
    /// </summary>
    public bool GetBool()
    {
        return m_isPlaying;
    }
}
