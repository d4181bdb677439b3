/*
 * Maps listing, lookup, creation, update and deletion of user assignments to api/UserAssignment
 * routes. Each action builds a new UserAssignmentHelper from a fresh default-constructed first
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
    public class UserAssignmentController : ControllerBase
    {
        private TestPlatformContext _context { get; set; }

        public UserAssignmentController(TestPlatformContext context)
        {
            _context = context;
        }

        [HttpGet]
        public TestPlatformResponse getAllUserAssignments()
        {
            return new UserAssignmentHelper(new(), _context).getAllUserAssignments();
        }

        [HttpGet("{id}")]
        public TestPlatformResponse getSingleUserAssignment(int id)
        {
            return new UserAssignmentHelper(new(), _context).getSingleUserAssignment(id);
        }

        /// <summary>
        /// Binds straight to UserAssignment. Because test is JsonIgnore'd, the body can name its
        /// test only through testID.
        /// </summary>
        [HttpPost]
        public TestPlatformResponse newUserAssignment(UserAssignment body)
        {
            return new UserAssignmentHelper(new(), _context).newUserAssignment(body);
        }

        /// <summary>
        /// Example: PUT api/UserAssignment/4 with a body whose id is 9 changes nothing in
        /// DBimpl.updateUserAssignment, which needs the two ids to be equal.
        /// </summary>
        [HttpPut("{id}")]
        public TestPlatformResponse updateUserAssignment(int id, UserAssignment body)
        {
            return new UserAssignmentHelper(new(), _context).updateUserAssignment(id, body);
        }

        [HttpDelete("{id}")]
        public TestPlatformResponse deleteUserAssignment(int id)
        {
            return new UserAssignmentHelper(new(), _context).deleteUserAssignment(id);
        }
    }
}
