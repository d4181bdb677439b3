/*
 * One submission of code, tied to a language version and a user assignment, with a soft-delete
 * flag that the queries filter on.
 */
using System.Text.Json.Serialization;

namespace models
{
    public class Attempt
    {
        public int id { get; set; }

        public string code { get; set; }

        public DateTime date { get; set; }

        public int languageVersionID { get; set; }
        public LanguageVersion? languageVersion { get; set; }

        public int userAssignmentID { get; set; }
        public UserAssignment? userAssignment { get; set; }

        public int resultID { get; set; }
        /// <summary>
        /// Kept out of JSON so that serialization does not cycle between Attempt and Result.
        /// </summary>
        [JsonIgnore]
        public Result result { get; set; }

        [JsonIgnore]
        public bool isDeleted { get; set; }
    }
}
