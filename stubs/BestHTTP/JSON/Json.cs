// Stand-in for BestHTTP's JSON helper, handing on to Newtonsoft.Json.
using Newtonsoft.Json;

namespace BestHTTP.JSON
{
    public static class Json
    {
        public static string Encode(object json) => JsonConvert.SerializeObject(json);
    }
}
