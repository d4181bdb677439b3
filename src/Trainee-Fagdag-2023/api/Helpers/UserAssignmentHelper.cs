/*
 * Exposes user assignment operations through `DBimpl`, writing results into one
 * `TestPlatformResponse` held by the helper. Create, update and delete report success or failure
 * from the return value of the matching `DBimpl` call. Delete first runs the single lookup and
 * reuses its response. A not-found id therefore comes back with the lookup's Failed status and
 * message.
 */
using response;
using impl;
using models;
using request;
using context;
using helper;

namespace helper
{
    public class UserAssignmentHelper
    {
        public TestPlatformResponse _response { get; set; }
        public DBimpl _impl { get; set; }
        public UserAssignmentHelper(TestPlatformResponse response, TestPlatformContext context)
        {
            _response = response;
            _impl = new DBimpl(context);
        }

        public TestPlatformResponse getAllUserAssignments()
        {
            _response.data = _impl.getAllUserAssignments();
            if (_response.data == null)
            {
                _response.error = "Something went wrong.. Maybe no user tests in DB?";
                _response.status = Status.Failed;
            }
            else
            {
                _response.status = Status.Success;
            }
            return _response;
        }

        public TestPlatformResponse newUserAssignment(UserAssignment userAssignment)
        {
            // `DBimpl` returns null when it does not create the record, and that null is reported
            // as "already exists".
            _response.data = _impl.newUserAssignment(userAssignment);
            if (_response.data != null)
            {
                _response.status = Status.Success;
            }
            else
            {
                _response.status = Status.Failed;
                _response.error = "User Assignment already exists";
            }

            return _response;
        }

        public TestPlatformResponse updateUserAssignment(int id, UserAssignment userAssignment)
        {
            // A false result from `DBimpl` is reported as an id mismatch.
            if (_impl.updateUserAssignment(id, userAssignment))
            {
                _response.data = true;
                _response.status = Status.Success;
            }

            else
            {
                _response.status = Status.Failed;
                _response.error = "the id doesnt match for update";
            }

            return _response;
        }

        public TestPlatformResponse deleteUserAssignment(int userAssignmentID)
        {
            // If no record matches, the response from the lookup, Failed with its error, is
            // returned as is.
            _response = getSingleUserAssignment(userAssignmentID);
            UserAssignment? unitTest = (UserAssignment?)_response.data;

            if (unitTest != null)
            {
                if (_impl.deleteUserAssignment(unitTest))
                {
                    _response.status = Status.Success;
                    _response.data = true;
                    // Here the error is reset to an empty string, and the data becomes `true`
                    // instead of the entity.
                    _response.error = "";
                }
                else
                {
                    _response.status = Status.Failed;
                    _response.error = "unknown error occured deleting id " + userAssignmentID;
                }
            }

            return _response;
        }

        public TestPlatformResponse getSingleUserAssignment(int userAssignmentID)
        {
            _response.data = _impl.getSingleUserAssignment(userAssignmentID);
            if (_response.data == null)
            {
                _response.status = Status.Failed;
                _response.error = $"No match for userAssignmentID: {userAssignmentID}";
            }
            else
            {
                _response.status = Status.Success;
            }

            return _response;
        }
    }
}
