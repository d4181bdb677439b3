/*
 * A test with its link, owner and user. userAssignments is not JsonIgnore'd, so it appears in the
 * test's JSON.
 */
using System.Text.Json.Serialization;

namespace models
{
    public class Test
    {
        public int id { get; set; }

        public string? link { get; set; }

        public string? owner { get; set; }

        public string? user { get; set; }

        public int testTypeID { get; set; }

        public ICollection<UserAssignment>? userAssignments { get; set; }

        [JsonIgnore]
        public bool isDeleted { get; set; }
    }
}
