/*
 * Maps listing, lookup, creation, update and deletion of assignments to api/Assignment routes.
 * Each action builds a new AssignmentHelper from a fresh default-constructed first argument and
 * the injected context. It returns that helper's TestPlatformResponse untouched, so all of the
 * logic and error reporting live in the helper.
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
    public class AssignmentController : ControllerBase
    {
        /// <summary>
        /// AddDbContext registers the context as scoped, so each request gets its own context.
        /// </summary>
        private TestPlatformContext _context { get; set; }

        public AssignmentController(TestPlatformContext context)
        {
            _context = context;
        }

        [HttpGet]
        public TestPlatformResponse getAllAssignments()
        {
            return new AssignmentHelper(new(), _context).getAllAssignments();
        }

        [HttpGet("{id}")]
        public TestPlatformResponse getSingleAssignment(int id)
        {
            return new AssignmentHelper(new(), _context).getSingleAssignment(id);
        }

        [HttpPost]
        public TestPlatformResponse newAssignment(AssignmentRequest body)
        {
            return new AssignmentHelper(new(), _context).newAssignment(body);
        }

        /// <summary>
        /// The route id and the body's id arrive separately, and DBimpl.updateAssignment rejects a
        /// pair that differs.
        /// </summary>
        [HttpPut("{id}")]
        public TestPlatformResponse updateAssignment(int id, AssignmentRequest body)
        {
            return new AssignmentHelper(new(), _context).updateAssignment(id, body);
        }

        [HttpDelete("{id}")]
        public TestPlatformResponse deleteAssignment(int id)
        {
            return new AssignmentHelper(new(), _context).deleteAssignment(id);
        }
    }
}
