/*
 * Runs attempts end to end: each test seeds its own assignment, submits code through the hub, and
 * checks the status reply, the result message and, in one case, the stored result. The visible
 * unit tests check add(1, 2) and add(2, 2), and the secret test checks add(10, 5), so each code
 * sample is built to hit one outcome.
 */
using System.Text.Json;
using Hangfire;
using Microsoft.Extensions.DependencyInjection;
using Xunit;

namespace api.Tests
{
    [Collection("api")]
    public class AttemptTests(ApiFactory factory)
    {
        [Fact]
        public async Task correct_attempt_is_run_stored_and_sent_back()
        {
            var (userAssignmentID, languageVersionID) = await factory.seed();
            var (status, result) = await factory.submit("function add(a, b) { return a + b; }", userAssignmentID, languageVersionID);

            Assert.Equal("Success", status.GetProperty("status").GetString());
            var sent = result!.Value;
            Assert.Equal("CORRECT", sent.GetProperty("complete").GetString());
            Assert.Contains("2 passed", sent.GetProperty("output").GetString());
            Assert.True(sent.GetProperty("runtime").GetInt64() > 0);
            // DateExec must fall within the last minute, so it is set when the run happens and not
            // taken from elsewhere.
            Assert.InRange(sent.GetProperty("DateExec").GetDateTime(), DateTime.UtcNow.AddMinutes(-1), DateTime.UtcNow);

            // The result id from the hub message is looked up through the REST route, which shows
            // the result was stored under the same attempt.
            var stored = (await factory.send(HttpMethod.Get, $"result/{sent.GetProperty("id").GetInt64()}")).GetProperty("data");
            Assert.Equal("CORRECT", stored.GetProperty("complete").GetString());
            Assert.Equal(sent.GetProperty("attemptID").GetInt32(), stored.GetProperty("attemptID").GetInt32());
        }

        [Theory]
        [InlineData("function add(a, b) { return a === 1 ? 3 : 0; }", "PARTLY_CORRECT", "1 passed")]
        [InlineData("function add(a, b) { return a < 5 ? a + b : 0; }", "HIDDEN_TESTS_FAILED", "2 passed")]
        [InlineData("function add(a, b) { return 0; }", "ALL_UNIT_TESTS_FAILED", "2 failed")]
        [InlineData("function add(a, b) { return a + ; }", "COMPILE_FAILED", "SyntaxError")]
        public async Task each_outcome_is_sorted_into_its_complete_value(string code, string complete, string output)
        {
            var (userAssignmentID, languageVersionID) = await factory.seed();
            var (status, result) = await factory.submit(code, userAssignmentID, languageVersionID);

            Assert.Equal("Success", status.GetProperty("status").GetString());
            Assert.Equal(complete, result!.Value.GetProperty("complete").GetString());
            Assert.Contains(output, result.Value.GetProperty("output").GetString());
        }

        [Fact]
        public async Task attempts_run_at_the_same_time_keep_their_own_code_and_tests()
        {
            var (userAssignmentID, languageVersionID) = await factory.seed();
            // Both attempts go to one user assignment at the same time; opposite outcomes show
            // that each run used its own code.
            var runs = await Task.WhenAll(
                factory.submit("function add(a, b) { return a + b; }", userAssignmentID, languageVersionID),
                factory.submit("function add(a, b) { return 0; }", userAssignmentID, languageVersionID));

            Assert.Equal("CORRECT", runs[0].result!.Value.GetProperty("complete").GetString());
            Assert.Equal("ALL_UNIT_TESTS_FAILED", runs[1].result!.Value.GetProperty("complete").GetString());
        }

        [Fact]
        public async Task attempt_with_an_unknown_user_assignment_is_refused_and_not_run()
        {
            var (_, languageVersionID) = await factory.seed();
            var statistics = factory.Services.GetRequiredService<JobStorage>().GetMonitoringApi();
            // Adds the four Hangfire counters, so a job in any of these states raises the sum.
            long jobs() => statistics.GetStatistics() is var s ? s.Enqueued + s.Processing + s.Succeeded + s.Failed : 0;
            long before = jobs();

            // 999999 was never created. The result is not awaited because none is expected, and
            // waiting would only end in the 60-second timeout.
            var (status, _) = await factory.submit("function add(a, b) { return a + b; }", 999999, languageVersionID, awaitResult: false);

            Assert.Equal("Failed", status.GetProperty("status").GetString());
            Assert.Equal("Attempt Has wrong foreign keys", status.GetProperty("error").GetString());
            // An unchanged sum shows that no Hangfire job was created; tests in the collection run
            // one at a time, so no other test adds jobs meanwhile.
            Assert.Equal(before, jobs());
        }
    }
}
