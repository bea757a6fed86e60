using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using CYDAVIK.WebServices.V1;
using CYDAVIK.MyLibrary.V1.Payloads.Interfaces;

namespace CYDAVIK.MyLibrary.V1.Payloads
{
    /// <summary>
    /// User categories request payload. Data returned when calling <see cref="MyLibraryAPIService.GetUserCategories(Action{IGetUserCategoriesPayload}, Action, Action)">MyLibraryAPIService.GetUserCategories</see>
    /// </summary>
    /// <remarks>
    /// A library API response payload, child of <c>CYDAVIKWebServicesResponse--<see cref="GetUserCategoriesPayload">GetUserCategoriesPayload</see>--</c>
    /// </remarks>
    public class GetUserCategoriesPayload: Payload, IGetUserCategoriesPayload
    {
        [JsonProperty("categories")]
        public string[] Categories { get; protected set; }

        public Dictionary<string, ICategoryKeyInfo> CategoryInfo { get; protected set; }

        /// <summary>
        /// Construct a new instance of the <see cref="GetUserCategoriesPayload"/> object.
        /// </summary>
        [JsonConstructor]
        public GetUserCategoriesPayload([JsonProperty("category_info")] Dictionary<string, CategoryKeyInfo> categoryInfo)
        {
            // Always starts as an empty dictionary, so CategoryInfo is never null even when the
            // response has no "category_info" field.
            CategoryInfo = new Dictionary<string, ICategoryKeyInfo>();
            if(categoryInfo != null)
            {
                foreach(var info in categoryInfo)
                {
                    // Values are re-keyed into the interface-typed dictionary; the concrete
                    // dictionary Json.NET built is emptied afterwards, so only CategoryInfo holds
                    // the entries.
                    CategoryInfo.Add(info.Key, info.Value);
                }
                categoryInfo.Clear();
            }
        }

    }
}
