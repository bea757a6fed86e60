/*
 * Json.NET shapes for the category parts of library responses: general audio prompts, a category's
 * key info, a category's books, and each book's fields. Types with constructors are built through
 * their JsonConstructor, which takes concrete types so Json.NET knows what to create, and then
 * stores them behind interfaces. The other types are filled through attributed setters.
 * CategoryInfo feeds BookShelf and Category, and BookInfo feeds Book.
 */
using Newtonsoft.Json;
using CYDAVIK.MyLibrary.V1.Payloads.Interfaces;

namespace CYDAVIK.MyLibrary.V1.Payloads
{
    public class GeneralCategoryInfo : IGeneralCategoryInfo
    {
        /// <summary>
        /// The all and categories keys each hold an object with one audio path.
        /// </summary>
        [JsonConstructor]
        public GeneralCategoryInfo([JsonProperty("all")] GeneralAudioInfo allAudio,
            [JsonProperty("categories")] GeneralAudioInfo categoryAudio)
        {
            AllAudio = allAudio;
            CategoryAudio = categoryAudio;
        }

        public IGeneralAudioInfo AllAudio { get; private set; }

        public IGeneralAudioInfo CategoryAudio { get; private set; }
    }

    public class GeneralAudioInfo : IGeneralAudioInfo
    {
        [JsonProperty("audio")]
        public string Path { get; private set; }
    }

    public class CategoryKeyInfo : ICategoryKeyInfo
    {
        [JsonProperty("label")]
        public string Label { get; protected set; }

        [JsonProperty("icon")]
        public string Icon { get; protected set; }

        [JsonProperty("category_key")]
        public string CategoryKey { get; protected set; }

        /// <summary>
        /// The sound key becomes Category's and BookShelf's rollover audio path.
        /// </summary>
        [JsonProperty("sound")]
        public string RolloverAudioPath { get; protected set; }
    }

    public class CategoryInfo : ICategoryInfo
    {
        [JsonConstructor]
        public CategoryInfo([JsonProperty("activities")] BookInfo[] bookInfo, [JsonProperty("info")] CategoryKeyInfo info)
        {
            BookInfo = bookInfo;
            Info = info;
        }

        public IBookInfo[] BookInfo { get; protected set; }

        public ICategoryKeyInfo Info  { get; protected set; }
    }

    public class BookInfo : IBookInfo
    {
        [JsonProperty("id")]
        public long Id { get; protected set; }

        [JsonProperty("type")]
        public string Type { get; protected set; }

        [JsonProperty("name")]
        public string Name { get; protected set; }

        [JsonProperty("url")]
        public string Url { get; protected set; }

        /// <summary>
        /// Book reads neither Icon nor Description; it takes its image from icon_original and its
        /// text from icontext.
        /// </summary>
        [JsonProperty("icon")]
        public string Icon { get; protected set; }

        [JsonProperty("description")]
        public string Description { get; protected set; }

        [JsonProperty("sound")]
        public string Sound { get; protected set; }

        [JsonProperty("icontext")]
        public string IconText { get; protected set; }

        [JsonProperty("icon_original")]
        public string IconOriginal { get; protected set; }

        [JsonProperty("lesson_id")]
        public long LessonId { get; protected set; }

        [JsonProperty("path_id")]
        public int PathId { get; protected set; }

        [JsonProperty("played")]
        public bool Played { get; protected set; }

        [JsonProperty("favorited")]
        public bool Favorited { get; protected set; }

        /// <summary>
        /// Book copies this key as is, so each book carries the category it came from.
        /// </summary>
        [JsonProperty("category_key")]
        public string CategoryKey { get; protected set; }
    }
}
