/*
 * Maps listing, lookup, creation and deletion of assignment unit tests to api/UnitTest routes.
 * Each action goes through a new UnitTestHelper, built from a fresh default-constructed first
 * argument and the request-scoped context, and returns that helper's response unchanged.
 */
using context;
using helper;
using Microsoft.AspNetCore.Mvc;
using models;
using response;

namespace controllers
{
    [ApiController]
    [Route("api/[controller]")]
    public class UnitTestController : ControllerBase
    {
        private TestPlatformContext _context { get; set; }

        public UnitTestController(TestPlatformContext context)
        {
            _context = context;
        }

        [HttpGet]
        public TestPlatformResponse getAllUnitTests()
        {
            return new UnitTestHelper(new(), _context).getAllUnitTests();
        }

        [HttpGet("{id}")]
        public TestPlatformResponse getSingleUnitTest(int id)
        {
            return new UnitTestHelper(new(), _context).getSingleUnitTest(id);
        }

        /// <summary>
        /// Binds straight to AssignmentUnitTest. DBimpl.newUnitTest turns away an id that is
        /// already stored, deleted rows included.
        /// </summary>
        [HttpPost]
        public TestPlatformResponse newUnitTest(AssignmentUnitTest body)
        {
            return new UnitTestHelper(new(), _context).newUnitTest(body);
        }

        [HttpDelete("{id}")]
        public TestPlatformResponse deleteUnitTest(int id)
        {
            return new UnitTestHelper(new(), _context).deleteUnitTest(id);
        }
    }
}
