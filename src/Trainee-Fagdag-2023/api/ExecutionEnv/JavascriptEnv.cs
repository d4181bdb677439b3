/*
 * Grades a submitted JavaScript attempt and reports the result. `exec` loads the attempt and the
 * one active unit test for its assignment and language. It writes the code into a folder for that
 * attempt and runs it with node as a compile check. If that run succeeds, the public and secret
 * jest suites run through `npm test`, and the grade is read from their stderr. It then deletes the
 * folder, saves a `Result` and pushes a copy to the submitting client through the result hub.
 * `_folder` is shared state: `exec` sets it before calling the two test methods, which read it.
 */
using models;
using CliWrap;
using CliWrap.Buffered;
using context;
using Microsoft.AspNetCore.SignalR.Client;

using System.Net.Sockets;
using Microsoft.EntityFrameworkCore;

namespace executionenv
{
    public class JavascriptEnv : IEnviorment
    {
        /// <summary>
        /// Used both for loading the attempt and its unit test and for saving the finished
        /// `Result`.
        /// </summary>
        private TestPlatformContext _context { get; set; }
        private string _folder { get; set; } = "/tmp/jsenv"; // a folder of each attempt's own, so that attempts run at once keep their files apart
        public JavascriptEnv(TestPlatformContext context)
        {
            _context = context;
        }
        /// <summary>
        /// Runs as a background job with only the attempt id and the caller's SignalR connection
        /// id. The outcome is delivered by saving a `Result` row and pushing it to that connection,
        /// so the returned string carries nothing.
        /// </summary>
        public async Task<string> exec(int attemptID, string connectionId)
        {
            // The includes are required because the next query reads `userAssignment.assignmentID`
            // and `languageVersion.languageID`. `Single` throws if no attempt, or more than one,
            // has this id.
            Attempt attempt = _context.tbl_attempt
                .Include(a => a.userAssignment)
                .Include(a => a.languageVersion)
                .Single(attempt => attempt.id == attemptID);

            // Exactly one non-deleted unit test must exist for the assignment and language pair.
            // Otherwise `Single` throws before any file is written or any result is saved.
            AssignmentUnitTest unitTest = _context.tbl_assignment_unit_test
                .Single(ut =>
                    (ut.assignmentID == attempt.userAssignment.assignmentID) &&
                    (ut.languageID == attempt.languageVersion.languageID) &&
                    (ut.isDeleted == false));

            // For example, attempt 42 gives `/tmp/jsenv/42`. Validation is off so that the `mkdir`
            // exit code never throws, and `-p` tolerates an existing folder.
            _folder = $"/tmp/jsenv/{attemptID}";
            await Cli.Wrap("/bin/mkdir").WithArguments(new[] { "-p", _folder }).WithValidation(CommandResultValidation.None).ExecuteBufferedAsync();

            await Cli.Wrap("/bin/touch").WithArguments($"{_folder}/testClass.js").WithValidation(CommandResultValidation.None).ExecuteBufferedAsync(); // does not complain if file exsist
            await Cli.Wrap("/bin/touch").WithArguments($"{_folder}/testClass.test.js").WithValidation(CommandResultValidation.None).ExecuteBufferedAsync(); // does not complain if file exsist

            // The written file holds `compileTest` first, then the user's code, then the export
            // line for the unit test method.
            string path = $"{_folder}/testClass.js";
            using (StreamWriter writer = new StreamWriter(path))
            {
                writer.WriteLine(unitTest.compileTest);
                writer.Write(attempt.code);
                writer.WriteLine("module.exports = { " + unitTest.unitTestMethod + " };"); //this lets us use jest as testing framework 
            }


            // Running the file with node serves as the compile check: a syntax error or thrown
            // exception gives a non-zero exit code. Validation is off, so that exit code is
            // returned rather than thrown.
            BufferedCommandResult result = await Cli.Wrap("/bin/node").WithArguments(path).WithValidation(CommandResultValidation.None).ExecuteBufferedAsync();
            Result finishedResult = new Result();
            if (result.ExitCode == 0)
            {
                // Both suites run before any grading, so the secret suite runs even when public
                // tests fail. The secret run overwrites `testClass.test.js` that the public run
                // wrote.
                string unitTestOutput = await execUnitTest(unitTest);
                string secretUnitTestOutput = await execSecretUnitTest(unitTest);

                // Example: output "1 failed, 2 passed" gives `PARTLY_CORRECT`. "3 passed" with a
                // secret output lacking "fail" gives `CORRECT`. "3 failed" keeps this default.
                finishedResult.complete = Complete.ALL_UNIT_TESTS_FAILED;

                if (unitTestOutput.Contains("failed") && unitTestOutput.Contains("passed"))
                {
                    finishedResult.complete = Complete.PARTLY_CORRECT;
                }

                else if (!(unitTestOutput.Contains("fail") || unitTestOutput.Contains("not found")))
                {
                    finishedResult.complete = Complete.HIDDEN_TESTS_FAILED;
                    if (!(secretUnitTestOutput.Contains("fail")))
                    {
                        finishedResult.complete = Complete.CORRECT;
                    }
                }
                // Only the public suite output is stored and sent; the secret output influences
                // the grade alone.
                finishedResult.output = unitTestOutput;



            }
            else
            {
                finishedResult.complete = Complete.COMPILE_FAILED;
                finishedResult.output = result.StandardError;
            }
            Directory.Delete(_folder, true);
            finishedResult.attemptID = attempt.id;
            // This is the duration of the node compile run, not of the jest runs.
            finishedResult.runtime = (long)result.RunTime.TotalMilliseconds;
            finishedResult.DateExec = DateTime.UtcNow;

            _context.tbl_result.Add(finishedResult);
            _context.SaveChanges();

            // The copy carries the saved values, including the id assigned by `SaveChanges`, with
            // `attempt` set to null so the loaded entity graph is not serialized.
            Result resultSend = new Result();
            resultSend.id = finishedResult.id;
            resultSend.attemptID = finishedResult.attemptID;
            resultSend.complete = finishedResult.complete;
            resultSend.DateExec = finishedResult.DateExec;
            resultSend.output = finishedResult.output;
            resultSend.runtime = finishedResult.runtime;
            resultSend.isDeleted = false;
            resultSend.attempt = null;

            callClient(resultSend, connectionId);

            return "";
        }

        /// <summary>
        /// Writes a `package.json` whose test script is jest and places the public suite in
        /// `testClass.test.js`. It then runs `npm test` in `_folder` and returns stderr, where jest
        /// prints its report. `_folder` must already be set by `exec`.
        /// </summary>
        public async Task<string> execUnitTest(AssignmentUnitTest unitTest)
        {
            string targetPath = $"{_folder}/package.json";
            string packageContent = @"{""name"": ""jsenv"", ""version"": ""1.0.0"", ""description"": """", ""main"": ""test.js"", ""scripts"": { ""test"": ""jest"" }, ""devDependencies"": { ""jest"": ""^27.0.6"" } } ";

            using (StreamWriter writer = new StreamWriter(targetPath))
            {
                writer.Write(packageContent);
            }

            using (StreamWriter writer = new StreamWriter($"{_folder}/testClass.test.js"))
            {
                writer.Write(unitTest.unitTest);
            }
            // Validation is off because failing tests make jest exit non-zero, and the output is
            // still needed.
            BufferedCommandResult result = await Cli.Wrap("npm").WithArguments("test").WithWorkingDirectory(_folder).WithValidation(CommandResultValidation.None).ExecuteBufferedAsync();
            return result.StandardError;
        }

        /// <summary>
        /// Same steps as `execUnitTest` but with `secretUnitTest`, overwriting the public test file
        /// in the same folder.
        /// </summary>
        public async Task<string> execSecretUnitTest(AssignmentUnitTest unitTest)
        {
            string targetPath = $"{_folder}/package.json";
            string packageContent = @"{""name"": ""jsenv"", ""version"": ""1.0.0"", ""description"": """", ""main"": ""test.js"", ""scripts"": { ""test"": ""jest"" }, ""devDependencies"": { ""jest"": ""^27.0.6"" } } ";

            using (StreamWriter writer = new StreamWriter(targetPath))
            {
                writer.Write(packageContent);
            }

            using (StreamWriter writer = new StreamWriter($"{_folder}/testClass.test.js"))
            {
                writer.Write(unitTest.secretUnitTest);
            }
            BufferedCommandResult result = await Cli.Wrap("npm").WithArguments("test").WithWorkingDirectory(_folder).WithValidation(CommandResultValidation.None).ExecuteBufferedAsync();
            return result.StandardError;
        }

        /// <summary>
        /// Opens a fresh SignalR client connection to this application's result hub and invokes
        /// `SendResult`, which relays the JSON to `connectionId`. Any exception is swallowed, so a
        /// failed push leaves the already-saved result in place.
        /// </summary>
        public async Task<string> callClient(Result result, string connectionId)
        {
            var connection = new HubConnectionBuilder()
                .WithUrl("http://localhost:5291/resultHub")
                .Build();

            try
            {
                await connection.StartAsync();
                await connection.InvokeAsync("SendResult", System.Text.Json.JsonSerializer.Serialize(result), connectionId);
            }
            catch (Exception ex)
            {
            }

            return "";
        }


    }
}
