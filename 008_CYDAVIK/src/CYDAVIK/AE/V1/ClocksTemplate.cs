/*
 * Runs a two-clock time question, with one analog clock drawn by rotating hands and one digital
 * clock drawn with digit sprites. Init creates both clock controllers, registers for
 * button-pressed and no-response commands, and maps each of eight buttons to a clock and a minute
 * delta. A pressed button changes its clock's time, and CheckResult then enables or disables
 * submit. Answers are reported as "H:MM" strings, and OnDestroy removes the listeners. Init must
 * run once: a second call would throw, because the buttons are already dictionary keys.
 */
using CYDAVIK.KrakenIoc.Core.V1.Interfaces;
using CYDAVIK.KrakenIoc.Core.V1;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using CYDAVIK.Assessments.V1.Commands;


namespace CYDAVIK.AE.V1
{
  public class ClockTemplateConfig
  {
    public int StartTime;
    public int StepIncrement;
  }

  public class ClocksTemplate : CustomQuestionLogic
  {
    class ClockButtonBinding
    {
      public ClockViewController Clock;
      public int MinutesToAdd;
      public ClockButtonBinding(ClockViewController clock, int minutes)
      {
        Clock = clock;
        MinutesToAdd = minutes;
      }
    }

    class ClockViewController
    {
      /// <summary>
      /// Minutes on a 12-hour dial, kept in range by SetTime, which wraps only one cycle in either
      /// direction.
      /// </summary>
      protected int _currentTime; //between 0 and 720
      protected Vector2 _currentTimeHHMM; //used to save and display string
      protected const int _maxTime = 12 * 60; //720

      public int CurrentTime
      {
        get { return _currentTime; }
      }

      /// <summary>
      /// Wraps the value once and splits it into hours and minutes for display, then redraws. For
      /// example, 0 minus 5 gives -5, which becomes 715 and shows as 11:55. A value of 780 becomes
      /// 60, or 1:00. Exactly 720 is not wrapped, so it shows as 12:00 while still stored as 720.
      /// </summary>
      public void SetTime(int minutesFromMidnight)
      {
        _currentTime = minutesFromMidnight;
        if (_currentTime < 0)
          _currentTime += _maxTime;
        if (_currentTime > _maxTime)
          _currentTime -= _maxTime;

        int minutes = _currentTime % 60;
        int hours = (_currentTime - minutes) / 60;
        // Hour 0 is shown as 12, so both 0 and 720 display as 12:00.
        if (hours == 0)
          hours = 12;
        _currentTimeHHMM = new Vector2(hours, minutes);

        SetView();
      }

      public void ChangeTime(int minutesToAdd)
      {
        SetTime(_currentTime + minutesToAdd);
      }

      protected virtual void SetView()
      {

      }

      /// <summary>
      /// Pads single-digit minutes with a zero, so hours 12 and minutes 5 give "12:05".
      /// </summary>
      public string TimeAsString()
      {
        if (_currentTimeHHMM.y > 9) // aka: 2 digits
          return _currentTimeHHMM.x + ":" + _currentTimeHHMM.y;

        return _currentTimeHHMM.x + ":0" + _currentTimeHHMM.y; // aka: 1 digits
      }
    }

    class ClockViewControllerAnalog : ClockViewController
    {
      protected Transform _minuteHand;
      protected Transform _hourHand;

      public ClockViewControllerAnalog(Transform minuteHand, Transform hourHand)
      {
        _minuteHand = minuteHand;
        _hourHand = hourHand;
      }

      /// <summary>
      /// Converts the time into a fraction of one full turn and drops the whole turns. The angle is
      /// negative because a negative z rotation turns the hand clockwise. For 90 minutes, the hour
      /// hand gets 90/720 = 0.125 of a turn, or -45°. The minute hand gets 90/60 = 1.5, which
      /// becomes 0.5 of a turn, or -180°.
      /// </summary>
      float AngleFromTime(int minutesFromMidnight, int minutesPerRotation)
      {
        float secondsCircleConsumed = (float)(minutesFromMidnight) / minutesPerRotation; //how many revolutions or spins is this 
        secondsCircleConsumed -= Mathf.FloorToInt(secondsCircleConsumed); //remove any overflow
        float angleToSet = -360.0f * secondsCircleConsumed;
        return angleToSet;
      }

      protected override void SetView()
      {
        _hourHand.eulerAngles = new Vector3(0, 0, AngleFromTime(_currentTime, _maxTime));
        _minuteHand.eulerAngles = new Vector3(0, 0, AngleFromTime(_currentTime, 60));
      }
    }

    class ClockViewControllerDigital : ClockViewController
    {
      protected Image _digitH0;
      protected Image _digitH1;
      protected Image _digitM0;
      protected Image _digitM1;
      protected Sprite[] _digitSprites;

      public ClockViewControllerDigital(Image digitH0, Image digitH1, Image digitM0, Image digitM1, Sprite[] sprites)
      {
        _digitH0 = digitH0;
        _digitH1 = digitH1;
        _digitM0 = digitM0;
        _digitM1 = digitM1;
        _digitSprites = sprites;
      }

      protected override void SetView()
      {
        // Despite the names, minuteTens holds the ones digit (y % 10) and minuteOnes holds the
        // tens digit. For 47 minutes, _digitM0 gets the sprite for 4 and _digitM1 the sprite for
        // 7. The sprite array is indexed by digit, so it needs entries for 0 through 9.
        int minuteTens = Mathf.RoundToInt(_currentTimeHHMM.y % 10);
        int minuteOnes = Mathf.RoundToInt((_currentTimeHHMM.y - minuteTens) / 10);
        int hourTens = Mathf.RoundToInt(_currentTimeHHMM.x % 10);
        int hourOnes = Mathf.RoundToInt((_currentTimeHHMM.x - hourTens) / 10);

        _digitM0.sprite = _digitSprites[minuteOnes];
        _digitM1.sprite = _digitSprites[minuteTens];
        _digitH1.sprite = _digitSprites[hourTens];
        // Hours below 10 have a tens digit of 0, so the leading hour digit is hidden. For 12, it
        // shows 1.
        if (hourOnes < 1)
          _digitH0.gameObject.SetActive(false);
        else
          _digitH0.gameObject.SetActive(true);

        _digitH0.sprite = _digitSprites[hourOnes];
      }
    }

    [Inject]  ICommandDispatcher _commandDispatcher;
    [Inject]  IQuestionPanelViewController _questionPanelViewController;

    ClockTemplateConfig _config;

    //Clock 1
    ClockViewControllerAnalog _clockAnalog;

    //Clock 2
    ClockViewControllerDigital _clockDigital;
   

    // Unity Hooks 
    [SerializeField] Button _buttonAnalogHoursUp;
    [SerializeField] Button _buttonAnalogHoursDown;
    [SerializeField] Button _buttonAnalogMinutesUp;
    [SerializeField] Button _buttonAnalogMinutesDown;
    [SerializeField] Button _buttonDigitalHoursUp;
    [SerializeField] Button _buttonDigitalHoursDown;
    [SerializeField] Button _buttonDigitalMinutesUp;
    [SerializeField] Button _buttonDigitalMinutesDown;
    [SerializeField] Transform _analogMinuteHand;
    [SerializeField] Transform _analogHourHand;
    [SerializeField] Image _digitH0; // hours tens
    [SerializeField] Image _digitH1; // hours ones
    [SerializeField] Image _digitM0; // min tens
    [SerializeField] Image _digitM1; // min ones
    [SerializeField] Sprite[] _digitSprites;

    /// <summary>
    /// Filled by Init and looked up on every button command; buttons that are not keys only trigger
    /// CheckResult.
    /// </summary>
    Dictionary<Button, ClockButtonBinding> _buttonBindings = new Dictionary<Button, ClockButtonBinding>();

    void Start()
    {
      Init(BuildConfig());
    }

    ClockTemplateConfig BuildConfig()
    {
      return new ClockTemplateConfig
      {
        StartTime = 0,
        StepIncrement = 5
      };
    }

    /// <summary>
    /// ConnectComponents must come first because it performs injection, which supplies the
    /// dispatcher, and it creates the controllers that the bindings reference. The final SetTime(0)
    /// calls draw both clocks at 12:00.
    /// </summary>
    public void Init(ClockTemplateConfig config)
    {
      _config = config;
      ConnectComponents();
      _commandDispatcher.AddListener<AssessmentButtonPressedCommand>(HandleOC);
      _commandDispatcher.AddListener<AssessmentNoResponseToggledCommand>(HandleOC);

      _buttonBindings.Add(_buttonAnalogHoursUp, new ClockButtonBinding(_clockAnalog, 60));
      _buttonBindings.Add(_buttonAnalogHoursDown, new ClockButtonBinding(_clockAnalog, -60));
      // The minute step comes from the config, which BuildConfig sets to 5.
      _buttonBindings.Add(_buttonAnalogMinutesUp, new ClockButtonBinding(_clockAnalog, _config.StepIncrement));
      _buttonBindings.Add(_buttonAnalogMinutesDown, new ClockButtonBinding(_clockAnalog, _config.StepIncrement * -1));

      _buttonBindings.Add(_buttonDigitalHoursUp, new ClockButtonBinding(_clockDigital, 60));
      _buttonBindings.Add(_buttonDigitalHoursDown, new ClockButtonBinding(_clockDigital, -60));
      _buttonBindings.Add(_buttonDigitalMinutesUp, new ClockButtonBinding(_clockDigital, _config.StepIncrement));
      _buttonBindings.Add(_buttonDigitalMinutesDown, new ClockButtonBinding(_clockDigital, _config.StepIncrement * -1));

      _clockAnalog.SetTime(0);
      _clockDigital.SetTime(0);
    }

    void ConnectComponents()
    {

      Context.GetContext<AEContext>().Container.Injector.Inject(this);
      _clockAnalog = new ClockViewControllerAnalog(_analogMinuteHand, _analogHourHand);
      _clockDigital = new ClockViewControllerDigital(_digitH0, _digitH1, _digitM0, _digitM1, _digitSprites);
    }

    /// <summary>
    /// Any non-null button runs CheckResult, whether or not it belongs to a clock.
    /// </summary>
    public void HandleOC(AssessmentButtonPressedCommand command)
    {
      if (command.Button != null)
      {
        if (_buttonBindings.ContainsKey(command.Button))
        {
          ClockButtonBinding binding = _buttonBindings[command.Button];
          binding.Clock.ChangeTime(binding.MinutesToAdd);
        }

        CheckResult();
      }
    }

    /// <summary>
    /// Turning no-response on resets both clocks to 0 but leaves the submit button state to the
    /// panel.
    /// </summary>
    public void HandleOC(AssessmentNoResponseToggledCommand command)
    {
      if (command.IsOn)
      {
        _clockAnalog.SetTime(0);
        _clockDigital.SetTime(0);
      }
    }

    /// <summary>
    /// Submit is allowed once either clock is off 0 minutes, and choosing a time also clears the
    /// no-response toggle. Moving 11:00 (660) up an hour gives 720, which displays 12:00 but counts
    /// as nonzero.
    /// </summary>
    void CheckResult()
    {
      if (_clockAnalog.CurrentTime + _clockDigital.CurrentTime > 0)
      {
        _questionPanelViewController.EnableSubmitButton();
        _questionPanelViewController.SetNoResponseToggleOn(false);
      }
      else
      {
        _questionPanelViewController.DisableSubmitButton();
      }
    }

    /// <summary>
    /// Only the analog clock's time is reported here.
    /// </summary>
    public override string GetResult()
    {
      return _clockAnalog.TimeAsString();
    }

    /// <summary>
    /// Fills the first entry with the analog time and the second with the digital time. A wrong
    /// count only logs a warning, but fewer than two entries makes the indexing throw.
    /// </summary>
    public override List<AnswerResponseModel> FillAnswerResponses(List<AnswerResponseModel> templates)
    {
      if(templates.Count != 2)
      {
        Debug.LogWarning("Incorrect number of Answers passed to Clocks Template");
      }

      templates[0].value = _clockAnalog.TimeAsString();
      templates[1].value = _clockDigital.TimeAsString();
      return templates;
    }

    /// <summary>
    /// Unregisters from the dispatcher so it stops calling handlers on this destroyed component.
    /// </summary>
    void OnDestroy()
    {
      _commandDispatcher.RemoveListener<AssessmentButtonPressedCommand>(HandleOC);
      _commandDispatcher.RemoveListener<AssessmentNoResponseToggledCommand>(HandleOC);

      _buttonBindings.Clear();
    }
  }
}
