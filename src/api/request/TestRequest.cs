/*
 * Request body for creating a test, carrying the assignment ids that each become a new user
 * assignment.
 */
using impl;
using models;

namespace request
{
    public class TestRequest
    {
        public int id { get; set; }

        public string? link { get; set; }

        public string? owner { get; set; }

        public string? user { get; set; }

        public int testTypeID { get; set; }

        public List<int> assignmentIDs { get; set; } = new();

        // gives the test one user assignment for each assignment; an id that names no assignment throws
        public Test convertToModelNew(DBimpl impl)
        {
            // Duplicates are kept, so [3, 3] gives two user assignments for assignment 3. testID
            // is left unset, and EF Core fills it in from the owning Test when the graph is saved.
            return new Test
            {
                id = id,
                link = link,
                owner = owner,
                user = user,
                testTypeID = testTypeID,
                userAssignments = assignmentIDs.Select(assignmentID => new UserAssignment
                {
                    assignment = impl.getSingleAssignment(assignmentID) ?? throw new ArgumentException("No match for assignmentID: " + assignmentID),
                    created = DateTime.UtcNow
                }).ToList()
            };
        }
    }
}
