using System.Text.Json.Serialization;

namespace models
{
    /// <summary>
    /// JavascriptEnv expects exactly one non-deleted row for each assignment and language pair.
    /// </summary>
    public class AssignmentUnitTest
    {
        public int id { get; set; }

        public int assignmentID { get; set; }
        public Assignment? assignment { get; set; }

        public int languageID { get; set; }

        public Language? language { get; set; }

        public string unitTest { get; set; }

        public string secretUnitTest { get; set; } //the function or file containing the unit test

        public string startCode { get; set; } // code sent to user editor, should be same as the function definition that we use the unit test on

        /// <summary>
        /// Becomes the export list, e.g. "add" gives "module.exports = { add };".
        /// </summary>
        public string unitTestMethod { get; set; } // method exported by unitTest for calling in secretunittest

        /// <summary>
        /// Written ahead of the attempt code in testClass.js, so it runs first.
        /// </summary>
        public string compileTest { get; set; } // some code that must run before the unit test are run

        [JsonIgnore]
        public bool isDeleted { get; set; }

    }

}
