/*
 * Returns a localized string looked up by context and key.
 */
namespace CYDAVIK.MyLessons.V1.Interfaces
{
    public interface ILocalizationService
    {
        string GetKey(string context, string key);
    }
}
