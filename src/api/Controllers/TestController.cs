/*
 * Maps listing, lookup, creation and deletion of tests to api/Test routes. Each action goes
 * through a new TestHelper, built from a fresh default-constructed first argument and the
 * request-scoped context, and returns that helper's response unchanged.
 */
using context;
using helper;
using Microsoft.AspNetCore.Mvc;
using request;
using response;

namespace controllers
{
    [ApiController]
    [Route("api/[controller]")]
    public class TestController : ControllerBase
    {
        private TestPlatformContext _context { get; set; }

        public TestController(TestPlatformContext context)
        {
            _context = context;
        }

        [HttpGet]
        public TestPlatformResponse getAllTests()
        {
            return new TestHelper(new(), _context).getAllTests();
        }

        [HttpGet("{id}")]
        public TestPlatformResponse getSingleTest(int id)
        {
            return new TestHelper(new(), _context).getSingleTest(id);
        }

        /// <summary>
        /// The body is a TestRequest, and converting it turns each of its assignmentIDs into a new
        /// UserAssignment.
        /// </summary>
        [HttpPost]
        public TestPlatformResponse newTest(TestRequest body)
        {
            return new TestHelper(new(), _context).newTest(body);
        }

        [HttpDelete("{id}")]
        public TestPlatformResponse deleteTest(int id)
        {
            return new TestHelper(new(), _context).deleteTest(id);
        }
    }
}
