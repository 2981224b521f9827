// Stand-in for the online service's JSON helpers (PlayFab.Json), over System.Text.Json.
using System.Collections.Generic;
using System.Text.Json;

namespace PlayFab.Json
{
    // A parsed JSON object: each value is a JsonElement whose ToString() is its compact JSON text.
    public class JsonObject : Dictionary<string, object>
    {
    }

    public static class JsonWrapper
    {
        public static T DeserializeObject<T>(string json)
        {
            return JsonSerializer.Deserialize<T>(json);
        }
    }
}
