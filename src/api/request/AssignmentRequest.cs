/*
 * Request body for creating or updating an assignment. Its languageIDs are turned into stored
 * Language rows through DBimpl.
 */
using impl;
using models;

namespace request
{
    public class AssignmentRequest
    {
        public int id { get; set; }

        public string name { get; set; }

        public string description { get; set; }

        public Difficulty difficulty { get; set; }

        public DateTime released { get; set; }

        /// <summary>
        /// Defaults to empty, so a body without languageIDs gives an assignment with no languages.
        /// </summary>
        public List<int> languageIDs { get; set; } = new();

        // an id that names no language throws
        public Assignment convertToModelNew(DBimpl impl)
        {
            // ToList runs every lookup right away. For [1, 99] with 99 missing or deleted,
            // ArgumentException "No match for languageID: 99" is thrown before the assignment is
            // returned.
            return new Assignment
            {
                id = id,
                name = name,
                description = description,
                difficulty = difficulty,
                released = released,
                languages = languageIDs.Select(languageID => impl.getSingleLanguage(languageID) ?? throw new ArgumentException("No match for languageID: " + languageID)).ToList()
            };
        }

        /// <summary>
        /// Builds exactly what convertToModelNew builds.
        /// </summary>
        public Assignment convertToModelUpdate(DBimpl impl)
        {
            return convertToModelNew(impl);
        }
    }
}
