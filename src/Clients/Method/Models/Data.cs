/*
 * A response envelope: a success flag, plus optional link data under "data".
 */
using Newtonsoft.Json;

namespace Clients.Method.Models
{
    public class Data
    {
        [JsonProperty("data")]
        public LinkData? LinkData { get; set; }

        [JsonProperty("success")]
        public bool Success { get; set; }
    }
}
