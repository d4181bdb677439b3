/*
 * Wraps the data layer's assignment operations and records each outcome on one shared response
 * object as data, status and error. Every method writes into the `_response` instance passed to
 * the constructor and returns it, so fields set by one call stay visible to the next unless they
 * are overwritten. `deleteAssignment` runs `getSingleAssignment` first and reuses its lookup, so a
 * missing id reaches the caller as that lookup's failure.
 */
using models;
using impl;
using request;
using response;
using context;

namespace helper
{
    public class AssignmentHelper
    {

        /// <summary>
        /// Changed in place by every method. The success paths of the get, new and update methods
        /// set only data and status, so error can still hold text from an earlier call.
        /// </summary>
        public TestPlatformResponse _response { get; set;}
        public DBimpl _impl { get; set;}

        public AssignmentHelper(TestPlatformResponse response, TestPlatformContext context)
        {
            _response = response;
            _impl = new(context);
        }

        public TestPlatformResponse getAllAssignments()
        {
            _response.data = _impl.getAllAssignments();
            // Null is the only failure checked here, so an empty collection from the data layer
            // still counts as success.
            if(_response.data == null)
            {
                _response.error = "Something went wrong.. Maybe no tests in DB?";
                _response.status = Status.Failed;
                return _response;
            }
            else
            {
                _response.status = Status.Success;
                return _response;
            }
        }
        
        public TestPlatformResponse newAssignment(AssignmentRequest assignmentRequest)
        {
            // The request is converted and saved in one expression, and a false return is reported
            // as a failure. Unlike in `updateAssignment`, an exception thrown by the conversion is
            // not caught here and goes to the caller.
            if(!_impl.newAssignment(assignmentRequest.convertToModelNew(_impl)))
            {
                _response.status = Status.Failed;
                _response.error = "Assignment already exists";
                return _response;
            }
            else
            {
                _response.data = true;
                _response.status = Status.Success;
                return _response;
            }
        }


        public TestPlatformResponse updateAssignment(int id, AssignmentRequest assignmentRequest)
        {
            Assignment assignment = null; 
            
            // Any exception from the conversion becomes a failure response before the data layer
            // is called, so a null assignment never reaches the update.
            try
            {
                assignment = assignmentRequest.convertToModelUpdate(_impl);
            }
            catch(Exception)
            {
                _response.status = Status.Failed;
                _response.error = "conversion faiilure";
                return _response;
            }
            
            if(!_impl.updateAssignment(id, assignment))
            {
                _response.status = Status.Failed;
                _response.error = "the id doesnt match for update";
                return _response;
            }
            else
            {
                _response.data = true;
                _response.status = Status.Success;
                return _response;
            }
        }

        public TestPlatformResponse deleteAssignment(int assignmentID)
        {
            // `getSingleAssignment` returns this same object, so the reassignment keeps the
            // instance and carries the lookup's status and error.
            _response = getSingleAssignment(assignmentID);
            Assignment assignment = (Assignment) _response.data;
            
            if(assignment != null)
            {
                if(!_impl.deleteAssignment(assignment))
                {
                    _response.status = Status.Failed;
                    _response.error = "unknown error occured deleting id " + assignmentID;
                    return _response;
                }
                else
                {
                    _response.status = Status.Success;
                    _response.data = true;
                    _response.error = "";
                    return _response;
                }
            }

            // This return is reached only when the lookup found nothing. For example,
            // `deleteAssignment(7)` with no row 7 returns Failed with "No match for assignmentID:
            // 7".
            return _response;
        }
        
        public TestPlatformResponse getSingleAssignment(int assignmentID)
        {
            _response.data = _impl.getSingleAssignment(assignmentID);
            if(_response.data == null)
            {
                _response.status = Status.Failed;
                _response.error = "No match for assignmentID: " + assignmentID;
                return _response;
            }
            else
            {
                _response.status = Status.Success;
                return _response;
            }
        }

    }
}
