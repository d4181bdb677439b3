/*
 * SignalR hub for code attempts. `RecieveAttempt` hands a JSON attempt, with the caller's
 * connection id, to `AttemptHelper` and answers with a "status" message. `SendResult` relays a
 * finished result to a given connection as a "result" message.
 */
using helper;
using Hangfire;
using impl;
using Microsoft.AspNetCore.SignalR;
using request;
using System.Text.Json;
using response;
using context;
using models;
using hubs;
using Microsoft.AspNetCore.Mvc;

namespace hubs
{
    public class ResultHub : Hub
    {
        public IBackgroundJobClient _backgroundJobClient { get; set; }

        public TestPlatformContext _context { get; set; }

        public AttemptHelper? _attemptHelper { get; set; }

        public ResultHub(TestPlatformContext context, IBackgroundJobClient backgroundJobClient)
        {
            _context = context;
            _backgroundJobClient = backgroundJobClient;
            _attemptHelper = new AttemptHelper(new(), _context, _backgroundJobClient);
        }

        public async Task RecieveAttempt(string attemptJSON)
        {

            // The response starts as a parse failure, so if deserialization or `newAttempt`
            // throws, the caller still receives a "status" message.
            TestPlatformResponse response = new TestPlatformResponse();
            response.error = "JSON parse error";
            response.status = Status.Failed;
            try
            {
                var attempt = JsonSerializer.Deserialize<Attempt>(attemptJSON);

                response = _attemptHelper.newAttempt(attempt, Context.ConnectionId);

                Clients.Caller.SendAsync("status", response);
            }
            catch (Exception ex)
            {
                Clients.Caller.SendAsync("status", response);
            }
        }

        /// <summary>
        /// Called from the execution job through its own client connection, so the target is the
        /// connection id stored with the job, not the caller.
        /// </summary>
        public async Task SendResult(string resultJSON, string connectionId)
        {
            Clients.Client(connectionId).SendAsync("result", resultJSON);
        }

    }
}
