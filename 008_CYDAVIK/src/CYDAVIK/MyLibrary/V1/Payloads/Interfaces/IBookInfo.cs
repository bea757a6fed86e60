/*
 * Read-only description of one book from the library service: ids, display text, media paths,
 * played and favorited flags, and its owning category key.
 */
namespace CYDAVIK.MyLibrary.V1.Payloads.Interfaces
{
    public interface IBookInfo
    {
        long Id { get; }
        string Type { get; }
        string Name { get; }
        string Url { get; }
        string Icon { get; }
        string Description { get; }
        string Sound { get; }
        string IconText { get; }
        string IconOriginal { get; }
        long LessonId { get; }
        int PathId { get; }
        bool Played { get; }
        bool Favorited { get; }
        string CategoryKey { get; }
    }
}
