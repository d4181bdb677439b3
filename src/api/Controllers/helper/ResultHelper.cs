/*
 * Lists, fetches and deletes results through a data layer built from the given context, with no
 * method for creating one. Each method fills and returns the response object given to the
 * constructor. Deletion first runs the single lookup into that same object and proceeds only if it
 * found a result.
 */
using models;
using impl;
using request;
using response;
using context;

namespace helper
{
    public class ResultHelper
    {

        public TestPlatformResponse _response { get; set;}
        public DBimpl _impl { get; set;}

        public ResultHelper(TestPlatformResponse response, TestPlatformContext context)
        {
            _response = response;
            _impl = new(context);
        }

        public TestPlatformResponse getResults()
        {
            // Null alone marks failure, so an empty collection is still reported as Success.
            _response.data = _impl.getAllResults();
            if(_response.data == null)
            {
                _response.error = "Something went wrong.. Maybe no Results in DB?";
                _response.status = Status.Failed;
                return _response;
            }
            else
            {
                _response.status = Status.Success;
                return _response;
            }
        }
        

        public TestPlatformResponse deleteResult(int resultID)
        {
            // Status and error set by the lookup stay on the shared object and are what a
            // not-found id returns.
            _response = getSingleResult(resultID);
            Result result = (Result) _response.data;
            
            if(result != null)
            {
                if(!_impl.deleteResult(result))
                {
                    _response.status = Status.Failed;
                    _response.error = "unknown error occured deleting id " + resultID;
                    return _response;
                }
                else
                {
                    _response.status = Status.Success;
                    _response.data = true;
                    // Error is reset to null so that a successful delete carries no earlier text.
                    _response.error = null;
                    return _response;
                }
            }

            // Reached only after a failed lookup. For example, `deleteResult(9)` with no match
            // returns Failed with "No match for resultID: 9".
            return _response;
        }
        
        public TestPlatformResponse getSingleResult(int resultID)
        {
            _response.data = _impl.getSingleResult(resultID);
            if(_response.data == null)
            {
                _response.status = Status.Failed;
                _response.error = "No match for resultID: " + resultID;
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
