/*
 * Shapes for deserializing a success string plus nested asset info dictionaries.
 */
using System.Collections.Generic;

namespace CYDAVIK.SubjectPagesKeyboard.V1.JSON
{
    public class JsonGetAsset
    {
        public string success;
        public JsonPayload payload;
    }

    public class JsonPayload
    {
        public Dictionary<string, Dictionary<string, string>> asset_info;
    }

}
