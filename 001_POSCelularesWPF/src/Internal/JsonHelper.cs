using System.IO;
using System.Text.Json;
using System.Threading.Tasks;

namespace POSCelulares_WPF.Internal
{
    /// <summary>
    /// System.Text.Json with property names matched in any case, because the API writes camelCase
    /// and the DTOs use PascalCase.
    /// </summary>
    public static class JsonHelper
    {
        private static readonly JsonSerializerOptions _options = new JsonSerializerOptions
        {
            PropertyNameCaseInsensitive = true
        };

        /// <summary>
        /// Serializes the runtime type of the value, not the declared object type.
        /// </summary>
        public static string Serialize(object value)
        {
            return JsonSerializer.Serialize(value, value?.GetType() ?? typeof(object), _options);
        }

        public static T Deserialize<T>(string json)
        {
            return JsonSerializer.Deserialize<T>(json, _options);
        }

        public static async Task<T> DeserializeAsync<T>(Stream stream)
        {
            return await JsonSerializer.DeserializeAsync<T>(stream, _options).ConfigureAwait(false);
        }
    }
}
