/*
 * Holds one library item's display and playback data, copied field by field from a deserialized
 * book payload by Populate. BookShelf resolves instances from the library container and fills each
 * one this way.
 */
using CYDAVIK.MyLibrary.V1.Models.Interfaces;
using CYDAVIK.MyLibrary.V1.Payloads.Interfaces;
using CYDAVIK.UIComponents.PooledScrollRect.V1.Interfaces;

namespace CYDAVIK.MyLibrary.V1.Models
{
    public class Book : IBook, IPooledScrollRectDataModel
    {
        public long Id { get; private set; }
        public string BookType { get; private set; }
        public string Name { get; private set; }
        public string Url { get; private set; }
        public string ImagePath { get; private set; }
        public string RolloverAudio { get; private set; }
        public long LessonId { get; private set; }
        public int PathId { get; private set; }
        public bool Played { get; private set; }
        /// <summary>
        /// Favorited, Text and CategoryKey have public setters, so other code can change them after
        /// Populate; the remaining values change only when Populate runs again.
        /// </summary>
        public bool Favorited { get; set; }
        public string Text { get; set; }
        public string CategoryKey { get; set; }

        public void Populate(IBookInfo payload)
        {
            Id = payload.Id;
            BookType = payload.Type;
            Name = payload.Name;
            Url = payload.Url;
            // The image path comes from the payload's original-icon field, not its plain icon
            // field, and the payload's description is not copied at all.
            ImagePath = payload.IconOriginal;
            RolloverAudio = payload.Sound;
            LessonId = payload.LessonId;
            PathId = payload.PathId;
            Played = payload.Played;
            Favorited = payload.Favorited;
            Text = payload.IconText;
            CategoryKey = payload.CategoryKey;

        }
    }
}
