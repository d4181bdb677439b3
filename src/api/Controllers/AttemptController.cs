/*
 * Maps reading and deleting a single attempt to api/Attempt/{id}. Each action builds a new
 * AttemptHelper from a fresh default-constructed first argument, the request's context and
 * Hangfire's job client, and returns its response as is.
 */
using context;
using Hangfire;
using helper;
using Microsoft.AspNetCore.Mvc;
using response;

namespace controllers
{
    [ApiController]
    [Route("api/[controller]")]
    public class AttemptController : ControllerBase
    {
        private TestPlatformContext _context { get; set; }
        /// <summary>
        /// Comes from the Hangfire services registered at startup, which keep their jobs in memory.
        /// </summary>
        private IBackgroundJobClient _backgroundJobClient { get; set; }

        public AttemptController(TestPlatformContext context, IBackgroundJobClient backgroundJobClient)
        {
            _context = context;
            _backgroundJobClient = backgroundJobClient;
        }

        [HttpGet("{id}")]
        public TestPlatformResponse getSingleAttempt(int id)
        {
            return new AttemptHelper(new(), _context, _backgroundJobClient).getSingleAttempt(id);
        }

        [HttpDelete("{id}")]
        public TestPlatformResponse deleteAttempt(int id)
        {
            return new AttemptHelper(new(), _context, _backgroundJobClient).deleteAttempt(id);
        }
    }
}
