/*
 * Deserializes a categories response into category infos keyed by string, plus the general audio
 * info. The constructor copies the concrete CategoryInfo dictionary into one typed by
 * ICategoryInfo and then clears the source. A null categories value gives an empty dictionary.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using CYDAVIK.WebServices.V1;
using CYDAVIK.MyLibrary.V1.Payloads.Interfaces;

namespace CYDAVIK.MyLibrary.V1.Payloads
{
    public class GetCategoriesPayload : Payload, IGetCategoriesPayload
    {
        [JsonConstructor]
        public GetCategoriesPayload([JsonProperty("categories")] Dictionary<string,CategoryInfo> categories,
            [JsonProperty("general_category_info")] GeneralCategoryInfo generalInfo)
        {
            Categories = new Dictionary<string, ICategoryInfo>();
            if(categories != null)
            {
                foreach(var keyPair in categories)
                {
                    // Add would throw on a duplicate key, but the source is itself a dictionary,
                    // so its keys are already unique.
                    Categories.Add(keyPair.Key, keyPair.Value);
                }
                categories.Clear();
            }

            GeneralCategoryInfo = generalInfo;
        }

        public Dictionary<string, ICategoryInfo> Categories { get; protected set; }

        public IGeneralCategoryInfo GeneralCategoryInfo { get; protected set; }
    }
}
