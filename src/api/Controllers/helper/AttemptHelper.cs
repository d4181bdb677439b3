/*
 * Saves new attempts and starts result calculation for them, and looks up or deletes attempts,
 * recording each outcome on one shared response object. `newAttempt` saves first, then builds
 * `CodeExecService` from the context, the saved attempt, the background job client and the
 * connection id, and calls `calculateResult`. `deleteAttempt` reuses `getSingleAttempt`'s lookup,
 * and both write into the same `_response` instance.
 */
using models;
using impl;
using request;
using response;
using context;
using Hangfire;
using services;

namespace helper
{
    public class AttemptHelper
    {

        public TestPlatformResponse _response { get; set;}
        public DBimpl _impl { get; set;}
        /// <summary>
        /// Hangfire's client for creating background jobs. This class only passes it on to
        /// `CodeExecService`.
        /// </summary>
        public IBackgroundJobClient _backgroundJobClient;
        /// <summary>
        /// Kept next to `_impl` because `CodeExecService` is built with the context itself, not
        /// with the data-layer wrapper.
        /// </summary>
        public TestPlatformContext _context { get; set;}
        


        public AttemptHelper(TestPlatformResponse response, TestPlatformContext context,IBackgroundJobClient backgroundJobClient)
        {
            _response = response;
            _context = context;
            _impl = new(context);
            _backgroundJobClient = backgroundJobClient;
        }
        
        
        public TestPlatformResponse newAttempt(Attempt attempt,string connectionId)
        {
            attempt = _impl.newAttempt(attempt); // overwrite with saved atteempt
            // A null saved attempt is reported as a failure, and no result calculation starts.
            if(attempt != null)
            {
                _response.data = true;
                var testing = new CodeExecService(_context,attempt,_backgroundJobClient,connectionId);
                // Success is set only after `calculateResult` returns. If it throws, data is
                // already true but status keeps its earlier value.
                testing.calculateResult();
                _response.status = Status.Success;
                
            }   
            else
            {
                _response.status = Status.Failed;
                _response.error = "Attempt Has wrong foreign keys";
            }
            return _response;
        }
        public TestPlatformResponse deleteAttempt(int attemptID)
        {
            // The same object comes back. A missing id such as 12 leaves Failed with "No match for
            // attemptID: 12", which the final return passes on unchanged.
            _response = getSingleAttempt(attemptID);
            Attempt attempt = (Attempt) _response.data;
            
            if(attempt != null)
            {
                if(!_impl.deleteAttempt(attempt))
                {
                    _response.status = Status.Failed;
                    _response.error = "unknown error occured deleting id " + attemptID;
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

            return _response;
        }
        
        public TestPlatformResponse getSingleAttempt(int attemptID)
        {
            _response.data = _impl.getSingleAttempt(attemptID);
            if(_response.data == null)
            {
                _response.status = Status.Failed;
                _response.error = "No match for attemptID: " + attemptID;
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
