/*
 * Payment link details read from JSON. Each field is nullable, so any of them may be absent.
 */
using Newtonsoft.Json;

namespace Clients.Method.Models
{
    public class LinkData
    {
        [JsonProperty("sbpOperationId")]
        public string? OperationId { get; set; }

        [JsonProperty("link")]
        public string? Link { get; set; }

        [JsonProperty("nspkLink")]
        public string? NspkLink { get; set; }
    }
}
