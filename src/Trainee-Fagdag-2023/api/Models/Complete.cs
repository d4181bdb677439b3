/*
 * Outcome of running an attempt, written to JSON by name, such as "PARTLY_CORRECT", rather than by
 * number.
 */
using System.Text.Json.Serialization;

namespace models
{
    [JsonConverter(typeof(JsonStringEnumConverter))]
    public enum Complete
    {
        CORRECT,
        PARTLY_CORRECT,
        HIDDEN_TESTS_FAILED,
        ALL_UNIT_TESTS_FAILED,
        COMPILE_FAILED
    }
}
