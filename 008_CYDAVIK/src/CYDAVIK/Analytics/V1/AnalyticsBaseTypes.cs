/*
 * Defines the analytics event kinds and two contracts: one for an event updated from a log
 * payload, one for a trackable item.
 */
namespace CYDAVIK.Analytics.V1
{
  public enum AnalyticsEventTypeEnum
  {
    /// <summary>
    /// NONE is value 0, so an unset field of this enum reads as NONE.
    /// </summary>
    NONE,
    VIEW,
    CLICK,
    GENERIC,
    VIDEO_START,
    VIDEO_COMPLETE,
    VIDEO_CLOSE,
    ACTIVITY_START,
    ACTIVITY_COMPLETE,
    TICKET_MACHINE,
    MOVIE_THEATER_PLAY_ALL,
    MINIMIZE,
    CLOSE,
    CUSTOM_EVENT
  }

  public interface IAnalyticsEvent
  {
    void UpdateEvent(EventLogPayload eventLogPayload);
  };



  public interface ITrackableItem
  {
    AnalyticsEventTypeEnum eventType { get; }


    void Track();
  };
}
