// Stand-in for LitJson's JsonMapper (LitJson is not served by NuGet).
// Like LitJson it maps public fields and properties; the work is handed to Newtonsoft.Json.
using Newtonsoft.Json;

namespace LitJson
{
    public static class JsonMapper
    {
        /// <summary>
        /// A reference loop is skipped silently here, unlike LitJson, which throws once nesting
        /// grows too deep.
        /// </summary>
        static readonly JsonSerializerSettings settings = new JsonSerializerSettings
        {
            // LitJson builds every list and array anew instead of adding to a field's initial value
            ObjectCreationHandling = ObjectCreationHandling.Replace,
            ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
        };

        public static T ToObject<T>(string json)
        {
            return JsonConvert.DeserializeObject<T>(json, settings);
        }

        public static string ToJson(object obj)
        {
            return JsonConvert.SerializeObject(obj, settings);
        }
    }
}
