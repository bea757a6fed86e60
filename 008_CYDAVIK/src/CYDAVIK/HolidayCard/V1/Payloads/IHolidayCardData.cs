/*
 * Read-only pair of strings: a video path and a respond key.
 */
namespace CYDAVIK.HolidayCard.V1.Payloads
{
    public interface IHolidayCardData
    {
        string VideoPath { get; }
        string RespondKey { get; }
    }
}
