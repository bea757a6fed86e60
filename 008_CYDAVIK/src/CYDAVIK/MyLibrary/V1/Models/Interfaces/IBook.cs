/*
 * Pooled scroll rect data model for a book: long id and lesson id, type, name, URL, image path,
 * rollover audio, path id and played flag, all filled by Populate from an IBookInfo payload.
 */
using CYDAVIK.MyLibrary.V1.Payloads.Interfaces;
using CYDAVIK.UIComponents.PooledScrollRect.V1.Interfaces;

namespace CYDAVIK.MyLibrary.V1.Models.Interfaces
{
    public interface IBook : IPooledScrollRectDataModel
    {
        long Id { get; }
        string BookType { get; }
        string Name { get; }
        string Url { get; }
        string ImagePath { get; }
        string RolloverAudio { get; }
        long LessonId { get; }
        int PathId { get; }
        bool Played { get; }
        /// <summary>
        /// Favorited, Text and CategoryKey are the only writable members, so they can change after
        /// Populate.
        /// </summary>
        bool Favorited { get; set; }
        string Text { get; set; }
        string CategoryKey { get; set; }

        void Populate(IBookInfo payload);
    }
}
