/*
 * Extends the shared web-service layout with the student homepage's audio store file.
 */
using CYDAVIK.Core.V1.Audio;

/// <summary>
/// Layout
/// </summary>
public class StudentHomepageLayout : CYDAVIK.WebServices.V1.Layout
{
    [Newtonsoft.Json.JsonProperty("LOCATION_STUDENT_HOMEPAGE_UNITY")]
    public AudioStorefile m_storeFile;
}
