/*
 * Outcome flag of a response, written to JSON as "Success" or "Failed".
 */
using System.Text.Json.Serialization;

namespace response
{
    [JsonConverter(typeof(JsonStringEnumConverter))]
    public enum Status
    {
        Success,
        Failed
    }
}
