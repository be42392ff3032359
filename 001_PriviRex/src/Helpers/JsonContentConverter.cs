/*
 * Converts between objects and JSON HTTP content with Newtonsoft.Json, using one default settings
 * object per converter. Deserialize reads the whole body as a string and parses it into T.
 * Serialize writes an object to a UTF-8 string body labelled application/json.
 */
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace PriviRex.Helpers
{
    public class JsonContentConverter
    {
        private readonly JsonSerializerSettings _serializationSettings;

        public JsonContentConverter()
        {
            _serializationSettings = new JsonSerializerSettings();
        }

        public async Task<T> Deserialize<T>(HttpContent response)
        {
            var json = await response.ReadAsStringAsync();

            return JsonConvert.DeserializeObject<T>(json, _serializationSettings);
        }

        public HttpContent Serialize(object obj)
        {
            var json = JsonConvert.SerializeObject(obj, _serializationSettings);
            var content = new StringContent(json, Encoding.UTF8, "application/json");
            return content;
        }
    }
}
