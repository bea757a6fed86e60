/*
 * Drives the show or hide note-names toggle on the keyboard. A button press reads the on or off
 * flag from the selected ShowLabelsButton and sends a ShowLabelsIC through the Facade. The
 * resulting ShowLabelsOC comes back to HandleOC, which logs a click event and then switches the
 * labels through the sibling UIToogleNotes component. Start sets that component's notes-on object
 * inactive.
 */
using UnityEngine;
using System;
using CYDAVIK.Core.V1.Utils;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using CYDAVIK.SubjectPagesKeyboard.V1.JSON;
using CYDAVIK.Analytics.V1;

public class KeyLabelsView : BindedObject, IMonoListener<ShowLabelsOC>, ITrackableItem
{
    public AnalyticsEventTypeEnum eventType
    {
        get
        {
            return AnalyticsEventTypeEnum.CLICK;
        }
    }

    public string analyticsId
    {
        get; set;
    }

    public void Start()
	{
		SubcribeButons();

        GetComponent<UIToogleNotes>().m_notesOnObject.SetActive(false);
    }


    #region IMonoListener

    /// <summary>
    /// Analytics are logged before the labels change, and the zero return is the command's time
    /// value.
    /// </summary>
    public float HandleOC(ShowLabelsOC command)
    {
        HandleAnalytics(command);
        ShowLabels(command.On);
        return 0.0f;
    }
    #endregion


    #region IMessage

    [BindedHandlerForButton("Button")]
    public void ShowHideLabelsPressed()
    {
        // The flag comes from whichever object is currently selected, so that object must carry a
        // ShowLabelsButton; each toggle button holds its own m_on.
        bool m_on = UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject.GetComponent<ShowLabelsButton>().m_on;
        Facade.instance.Run(new ShowLabelsIC(m_on));
    }

    #endregion

    private void ShowLabels(bool on)
    {
        GetComponent<UIToogleNotes>().ToogleNotes(on);
    }

    private void HandleAnalytics(ShowLabelsOC command) {
        // Nothing is tracked until Keyboard.Create has stored a non-empty gate key.
        if(!string.IsNullOrEmpty(Keyboard.CURRENT_GATE_KEY))
        {
          string eventString = string.Empty;
          if(command.On)
          {
            eventString = "on";
          }
          else
          {
            eventString = "off";
          }
          // Keys containing "zhs" or "ja" are checked first and give the same id as the fallback
          // branch; only other keys containing "-fi-" get the first-grade art id. For example,
          // turning labels on under a "-fi-" key ends the id with "name of notes on".
          if (Keyboard.CURRENT_GATE_KEY.Contains("zhs") || Keyboard.CURRENT_GATE_KEY.Contains("ja"))
          {
              analyticsId = "native subject hub:native music and songs:keyboard:name of notes " + eventString;
          }
          else if (Keyboard.CURRENT_GATE_KEY.Contains("-fi-"))
          {
              analyticsId = "native subject hub:native first grade art and music:keyboard:name of notes " + eventString;
          }
          else
          {
              analyticsId = "native subject hub:native music and songs:keyboard:name of notes " + eventString;
          }

          Track();
        }
    }

    public void Track()
    {
        AnalyticsReceiver.instance.LogClickEvent(analyticsId);
    }
}
