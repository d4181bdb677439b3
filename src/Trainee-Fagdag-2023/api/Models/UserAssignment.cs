/*
 * Links one assignment to one test. test and attempts are JsonIgnore'd, so a Test serialized with
 * its user assignments does not loop back to itself.
 */
using System.Text.Json.Serialization;

namespace models
{
    public class UserAssignment
    {
        public int id { get; set; }

        public int assignmentID { get; set; }
        public Assignment? assignment { get; set; }

        public int testID { get; set; }
        [JsonIgnore]
        public Test? test { get; set; }

        public int? submissionID { get; set; }

        public DateTime created { get; set; }

        [JsonIgnore]
        public ICollection<Attempt>? attempts { get; set; }

        [JsonIgnore]
        public bool isDeleted { get; set; }
    }
}
