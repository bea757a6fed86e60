/*
 * Declares explicit export to, and import from, LitJson JsonData.
 */
using LitJson;

namespace CYDAVIK.Core.V1.Frameworks.Serialization
{
  public interface ISerializableExplicitly
  {
    JsonData JsonExport();

    void JsonImport(JsonData aJsonData);
  }
}
