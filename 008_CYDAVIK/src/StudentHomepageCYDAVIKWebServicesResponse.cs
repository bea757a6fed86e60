/*
 * Extends the generic web-services response with a homepage layout, deserialized by
 * Newtonsoft.Json from the "layout" key.
 */
using CYDAVIK.WebServices.V1;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

/// <summary>
/// T can be any Payload subclass, such as StudentHomepageInfoPayload.
/// </summary>
public class StudentHomepageCYDAVIKWebServicesResponse<T> : CYDAVIKWebServicesResponse<T> where T : Payload
{    
    [JsonProperty("layout")]
    [JsonConverter(typeof(ObjectOrEmptyArrayConverter<StudentHomepageLayout>))]
    public StudentHomepageLayout m_layout;
}
