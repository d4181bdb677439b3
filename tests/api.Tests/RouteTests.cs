/*
 * Tests each REST route through factory.send against the shared server and database. Each test
 * makes its own rows under a fresh Guid mark, so post's Single lookup finds only those rows.
 * lookup and deleteAndGone assert the "Success" or "Failed" status field that every answer
 * carries. The last four tests fix the exact error texts for unknown ids, duplicate ids,
 * mismatched update ids and a test naming an unknown assignment.
 */
using System.Text.Json;
using Xunit;

namespace api.Tests
{
    [Collection("api")]
    public class RouteTests(ApiFactory factory)
    {
        static string status(JsonElement response) => response.GetProperty("status").GetString()!;
        static string error(JsonElement response) => response.GetProperty("error").GetString()!;
        static int id(JsonElement row) => row.GetProperty("id").GetInt32();

        /// <summary>
        /// Asserts "Success" and gives the "data" element, so a failed lookup stops the test here.
        /// </summary>
        async Task<JsonElement> lookup(string kind, long rowID)
        {
            var response = await factory.send(HttpMethod.Get, $"{kind}/{rowID}");
            Assert.Equal("Success", status(response));
            return response.GetProperty("data");
        }

        // deletes a row, then neither its lookup nor its list has it
        async Task deleteAndGone(string kind, long rowID, bool listed = true)
        {
            // Deletes, then requires a lookup of the same id to answer "Failed"; when listed is
            // false the list is not checked.
            Assert.Equal("Success", status(await factory.send(HttpMethod.Delete, $"{kind}/{rowID}")));
            Assert.Equal("Failed", status(await factory.send(HttpMethod.Get, $"{kind}/{rowID}")));
            if (listed)
            {
                Assert.DoesNotContain(await factory.list(kind), row => row.GetProperty("id").GetInt64() == rowID);
            }
        }

        /// <summary>
        /// The language name is always "Python"; only the mark in codeTemplate tells the rows
        /// apart.
        /// </summary>
        async Task<int> language(string mark) => await factory.post("language", new { name = "Python", codeTemplate = mark }, "codeTemplate", mark);

        /// <summary>
        /// With no language ids, params gives an empty array, so assignment(mark) posts an
        /// assignment with no languages.
        /// </summary>
        async Task<int> assignment(string mark, params int[] languageIDs) =>
            await factory.post("assignment", new { name = mark, description = "d", released = DateTime.UtcNow, languageIDs }, "name", mark);

        [Fact]
        public async Task language_is_posted_listed_looked_up_and_deleted()
        {
            string mark = Guid.NewGuid().ToString();
            int languageID = await language(mark);
            Assert.Equal(mark, (await lookup("language", languageID)).GetProperty("codeTemplate").GetString());
            await deleteAndGone("language", languageID);
        }

        [Fact]
        public async Task language_version_is_posted_listed_looked_up_and_deleted()
        {
            string mark = Guid.NewGuid().ToString();
            int versionID = await factory.post("languageVersion", new { name = "3.11", code = mark, languageID = await language(mark) }, "code", mark);
            Assert.Equal("3.11", (await lookup("languageVersion", versionID)).GetProperty("name").GetString());
            await deleteAndGone("languageVersion", versionID);
        }

        [Fact]
        public async Task assignment_is_posted_with_its_languages_updated_and_deleted()
        {
            string mark = Guid.NewGuid().ToString();
            int first = await language(mark + "1"), second = await language(mark + "2");
            int assignmentID = await assignment(mark, first, second);
            // The languages are sorted before comparing, because the answer's order is not
            // asserted.
            Assert.Equal(new[] { first, second }, (await lookup("assignment", assignmentID)).GetProperty("languages").EnumerateArray().Select(id).Order());

            // The update sends only the second language, and the lookup after it must list only
            // that language, so a PUT replaces the language set rather than adding to it.
            var update = await factory.send(HttpMethod.Put, $"assignment/{assignmentID}", new { id = assignmentID, name = mark + "new", description = "d", released = DateTime.UtcNow, languageIDs = new[] { second } });
            Assert.Equal("Success", status(update));
            var updated = await lookup("assignment", assignmentID);
            Assert.Equal(mark + "new", updated.GetProperty("name").GetString());
            Assert.Equal(new[] { second }, updated.GetProperty("languages").EnumerateArray().Select(id));
            await deleteAndGone("assignment", assignmentID);
        }

        [Fact]
        public async Task unit_test_is_posted_listed_looked_up_and_deleted()
        {
            string mark = Guid.NewGuid().ToString();
            int languageID = await language(mark);
            var body = new { assignmentID = await assignment(mark, languageID), languageID, unitTest = "u", secretUnitTest = "s", startCode = mark, unitTestMethod = "add", compileTest = "" };
            int unitTestID = await factory.post("unitTest", body, "startCode", mark);
            Assert.Equal("add", (await lookup("unitTest", unitTestID)).GetProperty("unitTestMethod").GetString());
            await deleteAndGone("unitTest", unitTestID);
        }

        [Fact]
        public async Task test_is_posted_with_a_user_assignment_for_each_assignment_and_deleted()
        {
            string mark = Guid.NewGuid().ToString();
            int assignmentID = await assignment(mark);
            // A posted test answers with the new test in "data", and its id is read from there.
            int testID = id((await factory.send(HttpMethod.Post, "test", new { owner = mark, assignmentIDs = new[] { assignmentID } })).GetProperty("data"));

            // The listed test must carry one user assignment, made for the one assignment named.
            var listed = (await factory.list("test")).Single(test => id(test) == testID);
            Assert.Equal(assignmentID, listed.GetProperty("userAssignments").EnumerateArray().Single().GetProperty("assignmentID").GetInt32());
            Assert.Equal(mark, (await lookup("test", testID)).GetProperty("owner").GetString());
            await deleteAndGone("test", testID);
        }

        [Fact]
        public async Task user_assignment_is_posted_updated_and_deleted()
        {
            string mark = Guid.NewGuid().ToString();
            int assignmentID = await assignment(mark);
            // Posting a test without assignmentIDs gives one without user assignments, and the
            // user assignment is then posted on its own.
            int testID = id((await factory.send(HttpMethod.Post, "test", new { owner = mark })).GetProperty("data"));
            int userAssignmentID = id((await factory.send(HttpMethod.Post, "userAssignment", new { assignmentID, testID, created = DateTime.UtcNow })).GetProperty("data"));
            Assert.Contains(await factory.list("userAssignment"), row => id(row) == userAssignmentID);

            // Sets submissionID to 7, a value the post did not set, so the lookup after it shows
            // the update was stored.
            var update = await factory.send(HttpMethod.Put, $"userAssignment/{userAssignmentID}", new { id = userAssignmentID, assignmentID, testID, submissionID = 7, created = DateTime.UtcNow });
            Assert.Equal("Success", status(update));
            Assert.Equal(7, (await lookup("userAssignment", userAssignmentID)).GetProperty("submissionID").GetInt32());
            await deleteAndGone("userAssignment", userAssignmentID);
        }

        [Fact]
        public async Task attempt_and_result_of_a_run_are_looked_up_and_deleted()
        {
            var (userAssignmentID, languageVersionID) = await factory.seed();
            // seed and submit give a real attempt and result to look up.
            var result = (await factory.submit("function add(a, b) { return a + b; }", userAssignmentID, languageVersionID)).result!.Value;
            long resultID = result.GetProperty("id").GetInt64();
            int attemptID = result.GetProperty("attemptID").GetInt32();

            Assert.Contains(await factory.list("result"), row => row.GetProperty("id").GetInt64() == resultID);
            Assert.Equal(attemptID, (await lookup("result", resultID)).GetProperty("attemptID").GetInt32());
            Assert.Equal(userAssignmentID, (await lookup("attempt", attemptID)).GetProperty("userAssignmentID").GetInt32());
            // The result is deleted before its attempt, and the attempt's list is not checked.
            await deleteAndGone("result", resultID);
            await deleteAndGone("attempt", attemptID, listed: false);
        }

        [Fact]
        public async Task unknown_ids_answer_no_match()
        {
            // Seven kinds, each with GET and DELETE, make fourteen requests that must all answer
            // "No match for …"; "test" answers with its own texts and is checked after the loop.
            foreach (var kind in new[] { "language", "languageVersion", "assignment", "unitTest", "userAssignment", "result", "attempt" })
            {
                foreach (var method in new[] { HttpMethod.Get, HttpMethod.Delete })
                {
                    var response = await factory.send(method, $"{kind}/999999");
                    Assert.Equal("Failed", status(response));
                    Assert.StartsWith("No match for ", error(response));
                }
            }
            Assert.Equal("did not find test with id 999999", error(await factory.send(HttpMethod.Get, "test/999999")));
            Assert.Equal("test not found for id: 999999", error(await factory.send(HttpMethod.Delete, "test/999999")));
        }

        [Fact]
        public async Task rows_whose_id_is_stored_answer_already_exists()
        {
            string mark = Guid.NewGuid().ToString();
            int languageID = await language(mark);
            int versionID = await factory.post("languageVersion", new { name = "v", code = mark, languageID }, "code", mark);
            int assignmentID = await assignment(mark, languageID);
            int unitTestID = await factory.post("unitTest", new { assignmentID, languageID, unitTest = "u", secretUnitTest = "s", startCode = mark, unitTestMethod = "add", compileTest = "" }, "startCode", mark);
            // The test is posted without an owner, and its first user assignment supplies the ids
            // used below.
            var userAssignment = (await factory.send(HttpMethod.Post, "test", new { assignmentIDs = new[] { assignmentID } })).GetProperty("data").GetProperty("userAssignments")[0];

            // Each body carries the id of a row just stored, and each kind has its own error text.
            var duplicates = new (string kind, object body, string message)[]
            {
                ("language", new { id = languageID, name = "n", codeTemplate = "c" }, "Language already exists"),
                ("languageVersion", new { id = versionID, name = "v", code = "c", languageID }, "LanguageVersion already exists"),
                ("assignment", new { id = assignmentID, name = "n", description = "d" }, "Assignment already exists"),
                ("unitTest", new { id = unitTestID, assignmentID, languageID, unitTest = "u", secretUnitTest = "s", startCode = "c", unitTestMethod = "add", compileTest = "" }, "UnitTest already exists"),
                ("userAssignment", new { id = id(userAssignment), assignmentID, testID = userAssignment.GetProperty("testID").GetInt32() }, "User Assignment already exists"),
            };
            foreach (var (kind, body, message) in duplicates)
            {
                var response = await factory.send(HttpMethod.Post, kind, body);
                Assert.Equal("Failed", status(response));
                Assert.Equal(message, error(response));
            }
        }

        [Fact]
        public async Task updates_whose_path_id_is_not_the_body_id_are_refused()
        {
            string mark = Guid.NewGuid().ToString();
            int assignmentID = await assignment(mark);
            int userAssignmentID = id((await factory.send(HttpMethod.Post, "test", new { assignmentIDs = new[] { assignmentID } })).GetProperty("data").GetProperty("userAssignments")[0]);

            // Each path id is one more than the body id, so the update is refused before anything
            // is written.
            var assignmentUpdate = await factory.send(HttpMethod.Put, $"assignment/{assignmentID + 1}", new { id = assignmentID, name = "n", description = "d" });
            var userAssignmentUpdate = await factory.send(HttpMethod.Put, $"userAssignment/{userAssignmentID + 1}", new { id = userAssignmentID, assignmentID });
            foreach (var response in new[] { assignmentUpdate, userAssignmentUpdate })
            {
                Assert.Equal("Failed", status(response));
                Assert.Equal("the id doesnt match for update", error(response));
            }
            // The assignment keeps its old name, so the refused update changed nothing.
            Assert.Equal(mark, (await lookup("assignment", assignmentID)).GetProperty("name").GetString());
        }

        [Fact]
        public async Task test_naming_an_unknown_assignment_answers_convert_failure()
        {
            // 999999 is never created, so no user assignment can be made for it.
            var response = await factory.send(HttpMethod.Post, "test", new { assignmentIDs = new[] { 999999 } });
            Assert.Equal("Failed", status(response));
            Assert.Equal("test convert failure..", error(response));
        }
    }
}
