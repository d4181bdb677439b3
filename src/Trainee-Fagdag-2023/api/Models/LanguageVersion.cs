/*
 * One version of a Language, joined to it by languageID. Its attempts and its soft-delete flag
 * stay out of JSON.
 */
using System.Text.Json.Serialization;

namespace models
{
    public class LanguageVersion
    {
        public int id { get; set; }

        public string name { get; set; }

        public string code { get; set; }

        public int languageID { get; set; }
        public Language? language { get; set; }

        [JsonIgnore]
        public ICollection<Attempt>? attempts { get; set; }

        [JsonIgnore]
        public bool isDeleted { get; set; }
    }
}
