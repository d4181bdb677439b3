/*
 * Outcome of one attempt, joined by attemptID in the one-to-one link that TestPlatformContext sets
 * up, with optional output and runtime.
 */
using System.Text.Json.Serialization;

namespace models
{
    public class Result
    {
        public long id { get; set; }

        public int attemptID { get; set; }
        public Attempt? attempt { get; set; }

        public Complete complete { get; set; }

        public string? output { get; set; }

        public long? runtime { get; set; }

        public DateTime DateExec { get; set; }

        [JsonIgnore]
        public bool isDeleted { get; set; }
    }
}
