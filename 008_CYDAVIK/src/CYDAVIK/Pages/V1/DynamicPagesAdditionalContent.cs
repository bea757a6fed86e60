/*
 * Json.NET target for a list stored under the "additional_content" key.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace CYDAVIK.Pages.V1
{
    public class DynamicPagesAdditionalContent
    {
        [JsonProperty("additional_content")]
        public List<AdditionalContent> m_additionalContent;
    }
}
