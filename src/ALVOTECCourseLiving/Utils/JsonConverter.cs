using Newtonsoft.Json;

namespace ALVOTECCourseLiving.Utils
{
    /// <summary>
    /// JSON through Newtonsoft.Json; Deserialize&lt;dynamic&gt; gives a JObject or JArray.
    /// </summary>
    public static class JsonConverter
    {
        public static string Serialize(object obj, JsonSerializerSettings settings = null)
        {
            return JsonConvert.SerializeObject(obj, settings);
        }

        public static T Deserialize<T>(string json)
        {
            return JsonConvert.DeserializeObject<T>(json);
        }
    }
}
