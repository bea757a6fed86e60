/*
 * Deserializes the build-library response with Json.NET and maps its snake_case keys to typed
 * properties. The constructor receives concrete dictionaries, copies their entries into
 * dictionaries typed by interface, then clears the source dictionaries. A Dictionary of concrete
 * values cannot be cast to one of interface values, so the entries are copied.
 * LibraryModel.Populate reads this payload to fill user info, categories and shelves.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using CYDAVIK.WebServices.V1;
using CYDAVIK.MyLibrary.V1.Payloads.Interfaces;

namespace CYDAVIK.MyLibrary.V1.Payloads
{
    public class BuildLibraryPayload : Payload, IBuildLibraryPayload
    {
        [JsonConstructor]
        public BuildLibraryPayload([JsonProperty("child_info")] ChildInfoPayload childInfo,
            [JsonProperty("general_category_info")] GeneralCategoryInfo generalCategoryInfo,
            [JsonProperty("categories_info")] Dictionary<string, CategoryKeyInfo> categoryInfo,
            [JsonProperty("shelves_info")] Dictionary<string,CategoryInfo> shelvesInfo)
        {
            ChildInfo = childInfo;

            GeneralCategoryInfo = generalCategoryInfo;

            // A missing categories_info gives an empty dictionary rather than null, so a lookup
            // fails on a missing key, not on a null reference.
            CategoryInfo = new Dictionary<string, ICategoryKeyInfo>();
            if(categoryInfo != null)
            {
                foreach (var keyPair in categoryInfo)
                {
                    CategoryInfo.Add(keyPair.Key, keyPair.Value);
                }
                categoryInfo.Clear();
            }

            ShelvesInfo = new Dictionary<string, ICategoryInfo>();
            if (shelvesInfo != null)
            {
                foreach (var keyPair in shelvesInfo)
                {
                    ShelvesInfo.Add(keyPair.Key, keyPair.Value);
                }
                shelvesInfo.Clear();
            }
        }

        public IChildInfoPayload ChildInfo { get; protected set; }

        /// <summary>
        /// Json.NET sets this after construction through the private setter, because the attribute
        /// names it.
        /// </summary>
        [JsonProperty("is_first_visit")]
        public bool IsFirstVisit { get; private set; }

        public IGeneralCategoryInfo GeneralCategoryInfo { get; private set; }

        /// <summary>
        /// Categories and Shelves give the display order, and their strings are keys into
        /// CategoryInfo and ShelvesInfo.
        /// </summary>
        [JsonProperty("categories")]
        public string[] Categories { get; protected set; }

        public Dictionary<string, ICategoryKeyInfo> CategoryInfo { get; protected set; }

        [JsonProperty("shelves")]
        public string[] Shelves { get; protected set; }

        public Dictionary<string, ICategoryInfo> ShelvesInfo { get; protected set; }
    }
}
