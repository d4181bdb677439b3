/*
 * Maps listing, lookup and deletion of results to api/Result routes. Each action builds a new
 * ResultHelper from a fresh default-constructed first argument and the request's context, and
 * returns that helper's response as is.
 */
using context;
using helper;
using Microsoft.AspNetCore.Mvc;
using response;

namespace controllers
{
    [ApiController]
    [Route("api/[controller]")]
    public class ResultController : ControllerBase
    {
        /// <summary>
        /// Provided per request through dependency injection.
        /// </summary>
        private TestPlatformContext _context { get; set; }

        public ResultController(TestPlatformContext context)
        {
            _context = context;
        }

        [HttpGet]
        public TestPlatformResponse getResults()
        {
            return new ResultHelper(new(), _context).getResults();
        }

        [HttpGet("{id}")]
        public TestPlatformResponse getSingleResult(int id)
        {
            return new ResultHelper(new(), _context).getSingleResult(id);
        }

        [HttpDelete("{id}")]
        public TestPlatformResponse deleteResult(int id)
        {
            return new ResultHelper(new(), _context).deleteResult(id);
        }
    }
}
