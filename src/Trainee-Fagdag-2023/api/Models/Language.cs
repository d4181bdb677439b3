/*
 * A programming language with a code template. Its versions, unit tests and assignments are EF
 * Core navigations that are left out of JSON, and isDeleted marks it as removed.
 */
using System.Text.Json.Serialization;

namespace models
{
    public class Language
    {
        public int id { get; set; }

        public string name { get; set; }

        public string codeTemplate { get; set; }

        [JsonIgnore]
        public ICollection<LanguageVersion>? languageVersions { get; set; }
        [JsonIgnore]
        public ICollection<AssignmentUnitTest>? unitTests { get; set; }
        [JsonIgnore]
        public ICollection<Assignment>? assignments { get; set; }

        [JsonIgnore]
        public bool isDeleted { get; set; }
    }
}
