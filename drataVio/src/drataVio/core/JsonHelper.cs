/*
 * Wraps Newtonsoft.Json with default settings for strings and streams, plus one entry point that
 * reads embedded type names through a binder the caller supplies.
 */
using System.IO;
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace drataVio.core
{
    public static class JsonHelper
    {
        public static string Serialize(object value)
        {
            return JsonConvert.SerializeObject(value);
        }

        public static T Deserialize<T>(string json)
        {
            return JsonConvert.DeserializeObject<T>(json);
        }

        public static T DeserializeWithBinder<T>(string json, SerializationBinder binder)
        {
#pragma warning disable 618
            // TypeNameHandling.Auto reads $type names where the declared type differs, and the
            // binder maps those names to types. The Binder property is obsolete in the library,
            // which is why warning 618 is silenced.
            var settings = new JsonSerializerSettings { TypeNameHandling = TypeNameHandling.Auto, Binder = binder };
#pragma warning restore 618
            return JsonConvert.DeserializeObject<T>(json, settings);
        }

        public static void SerializeToStream(StreamWriter writer, object value)
        {
            JsonSerializer.CreateDefault().Serialize(writer, value);
        }

        public static T DeserializeFromStream<T>(StreamReader reader)
        {
            // By default, disposing the JsonTextReader also closes the StreamReader that was
            // passed in.
            using (var jsonReader = new JsonTextReader(reader))
            {
                return JsonSerializer.CreateDefault().Deserialize<T>(jsonReader);
            }
        }
    }
}
