using Newtonsoft.Json;

namespace PrilaTec.Utility
{
    /// <summary>
    /// JSON text to and from objects.
    /// </summary>
    public class JSONHelper
    {
        public static string JsonSerializer(object obj)
        {
            return JsonConvert.SerializeObject(obj);
        }

        public static T DeserializeObject<T>(string json)
        {
            return JsonConvert.DeserializeObject<T>(json);
        }
    }
}
