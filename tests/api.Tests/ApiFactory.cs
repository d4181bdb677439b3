/*
 * Starts the web program once for the "api" collection on a test database that is dropped first,
 * and gives tests helpers for the api routes and the result hub. send is the base for list and
 * post. seed chains post calls into a language, a version, an assignment with unit tests, and a
 * test holding one user assignment. submit sends code for that user assignment through the hub and
 * waits for its replies. In the constructor the database must be dropped before the server starts,
 * so that the program's EnsureCreated builds it again with no rows.
 */
using System.Net.Http.Json;
using System.Text.Json;
using context;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.AspNetCore.SignalR.Client;
using Microsoft.EntityFrameworkCore;
using Xunit;

namespace api.Tests
{
    // the program on Kestrel at port 5291, where JavascriptEnv's hub connection reaches it, on a new database of its own
    public class ApiFactory : WebApplicationFactory<Program>
    {
        /// <summary>
        /// The program gets this string through ConfigureWebHost and the constructor uses it to
        /// drop the database, so both reach one database.
        /// </summary>
        const string connectionString = "Host=localhost;Port=5432;Database=testplatform_tests;Username=postgres;Password=postgres";

        public HttpClient client { get; }

        public ApiFactory()
        {
            using (var context = new TestPlatformContext(new DbContextOptionsBuilder<TestPlatformContext>().UseNpgsql(connectionString).Options))
            {
                context.Database.EnsureDeleted();
            }
            // Kestrel must be chosen before StartServer, and the client must be created once the
            // server runs; submit builds its hub address from this client's BaseAddress.
            UseKestrel(5291);
            StartServer();
            client = CreateClient();
        }

        protected override void ConfigureWebHost(IWebHostBuilder builder)
        {
            builder.UseSetting("ConnectionStrings:TestPlatform", connectionString);
        }

        /// <summary>
        /// The path is relative to "api/", so send(Get, "language/3") requests api/language/3. A
        /// non-success status code throws, so the "Failed" answers the tests check must arrive with
        /// a success code.
        /// </summary>
        public async Task<JsonElement> send(HttpMethod method, string path, object? body = null)
        {
            var response = await client.SendAsync(new HttpRequestMessage(method, "api/" + path) { Content = body == null ? null : JsonContent.Create(body) });
            response.EnsureSuccessStatusCode();
            return await response.Content.ReadFromJsonAsync<JsonElement>();
        }

        public async Task<List<JsonElement>> list(string kind)
        {
            // The answer must have a "data" array, and each of its elements is one row.
            return (await send(HttpMethod.Get, kind)).GetProperty("data").EnumerateArray().ToList();
        }

        // posts a row and finds its id in its list by a value that only it has
        public async Task<int> post(string kind, object body, string key, string value)
        {
            Assert.Equal("Success", (await send(HttpMethod.Post, kind, body)).GetProperty("status").GetString());
            // Single throws on zero or several matches, which is why callers pass a fresh Guid as
            // the value.
            return (await list(kind)).Single(row => row.GetProperty(key).GetString() == value).GetProperty("id").GetInt32();
        }

        // a JavaScript assignment whose unit tests check add, given to a user by a test
        public async Task<(int userAssignmentID, int languageVersionID)> seed()
        {
            // One Guid serves as code template, version code, assignment name and start code, so
            // each post finds its own row among those of other tests.
            string mark = Guid.NewGuid().ToString();
            int languageID = await post("language", new { name = "JavaScript", codeTemplate = mark }, "codeTemplate", mark);
            int languageVersionID = await post("languageVersion", new { name = "20", code = mark, languageID }, "code", mark);
            int assignmentID = await post("assignment", new { name = mark, description = "add two numbers", released = DateTime.UtcNow, languageIDs = new[] { languageID } }, "name", mark);
            await post("unitTest", new
            {
                assignmentID,
                languageID,
                unitTest = "const { add } = require('./testClass');\ntest('one', () => { expect(add(1, 2)).toBe(3); });\ntest('two', () => { expect(add(2, 2)).toBe(4); });\n",
                secretUnitTest = "const { add } = require('./testClass');\ntest('secret', () => { expect(add(10, 5)).toBe(15); });\n",
                startCode = mark,
                unitTestMethod = "add",
                compileTest = ""
            }, "startCode", mark);
            var test = await send(HttpMethod.Post, "test", new { owner = mark, assignmentIDs = new[] { assignmentID } });
            // The test is posted with one assignment, so userAssignments[0] is the user assignment
            // made for it.
            return (test.GetProperty("data").GetProperty("userAssignments")[0].GetProperty("id").GetInt32(), languageVersionID);
        }

        // invokes RecieveAttempt as a client does; gives the status, and the result when one is awaited
        public async Task<(JsonElement status, JsonElement? result)> submit(string code, int userAssignmentID, int languageVersionID, bool awaitResult = true)
        {
            await using var connection = new HubConnectionBuilder().WithUrl(new Uri(client.BaseAddress!, "resultHub")).Build();
            // Both handlers are registered before StartAsync so that replies arriving soon after
            // the invoke are caught; TrySetResult keeps only the first message of each kind.
            var status = new TaskCompletionSource<JsonElement>();
            var result = new TaskCompletionSource<string>();
            connection.On<JsonElement>("status", response => status.TrySetResult(response));
            connection.On<string>("result", resultJSON => result.TrySetResult(resultJSON));
            await connection.StartAsync();
            // The attempt goes to the hub as one JSON string, not as an object.
            await connection.InvokeAsync("RecieveAttempt", JsonSerializer.Serialize(new { code, languageVersionID, userAssignmentID, date = DateTime.UtcNow }));
            // WaitAsync throws TimeoutException if no status comes within 10 seconds; the result
            // gets 60 seconds because the code is run after the status is sent.
            var statusReceived = await status.Task.WaitAsync(TimeSpan.FromSeconds(10));
            if (!awaitResult)
            {
                return (statusReceived, null);
            }
            return (statusReceived, JsonDocument.Parse(await result.Task.WaitAsync(TimeSpan.FromSeconds(60))).RootElement);
        }
    }

    /// <summary>
    /// xUnit makes one ApiFactory for every class marked [Collection("api")] and runs those classes
    /// one after another, so they share one server and one database.
    /// </summary>
    [CollectionDefinition("api")]
    public class ApiCollection : ICollectionFixture<ApiFactory>
    {
    }
}
