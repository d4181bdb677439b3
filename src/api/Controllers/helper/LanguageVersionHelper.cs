/*
 * Handles language versions through a data layer built from the given context: it lists them all,
 * adds one, fetches one by id and deletes one by id. Every method records status, data and error
 * on the single response object given to the constructor and returns that object. Deletion depends
 * on the single lookup: it reads the found entity from the response that lookup filled and stops
 * early when the entity is absent.
 */
using models;
using impl;
using request;
using response;
using context;

namespace helper
{
    public class LanguageVersionHelper
    {

        public TestPlatformResponse _response { get; set;}
        public DBimpl _impl { get; set;}

        public LanguageVersionHelper(TestPlatformResponse response, TestPlatformContext context)
        {
            _response = response;
            // The data-layer object is created once per helper, so all four methods share it and
            // its context.
            _impl = new(context);
        }

        public TestPlatformResponse getAllLanguageVersions()
        {
            _response.data = _impl.getAllLanguageVersions();
            // A null result is the only failure signal. An empty collection still gives status
            // Success with that empty collection as data.
            if(_response.data == null)
            {
                _response.error = "Something went wrong.. Maybe no languageVersion in DB?";
                _response.status = Status.Failed;
                return _response;
            }
            else
            {
                _response.status = Status.Success;
                return _response;
            }
            
        }
        
        public TestPlatformResponse newLanguageVersion(LanguageVersion languageVersion)
        {
            // A false return from the data layer becomes a failure response. No exception handling
            // surrounds the call, so anything it throws goes to the caller.
            if(!_impl.newLanguageVersion(languageVersion))
            {
                _response.status = Status.Failed;
                _response.error = "LanguageVersion already exists";
                return _response;
            }
            else
            {
                _response.data = true;
                _response.status = Status.Success;
                return _response;
            }
        }

        public TestPlatformResponse deleteLanguageVersion(int languageVersionID)
        {
            // The lookup returns the same object, so after this line status and error already
            // describe whether the id was found.
            _response = getSingleLanguageVersion(languageVersionID);
            LanguageVersion languageVersion = (LanguageVersion) _response.data;
            
            if(languageVersion != null)
            {
                if(!_impl.deleteLanguageVersion(languageVersion))
                {
                    _response.status = Status.Failed;
                    _response.error = "unknown error occured deleting id " + languageVersionID;
                    return _response;
                }
                else
                {
                    _response.status = Status.Success;
                    _response.data = true;
                    // Clearing error removes nothing needed, because the earlier successful lookup
                    // did not set it.
                    _response.error = null;
                    return _response;
                }
            }

            // Returns the lookup's failure unchanged. For example, `deleteLanguageVersion(3)` with
            // no match returns Failed with "No match for languageVersionID: 3".
            return _response;
        }
        
        public TestPlatformResponse getSingleLanguageVersion(int languageVersionID)
        {
            _response.data = _impl.getSingleLanguageVersion(languageVersionID);
            if(_response.data == null)
            {
                _response.status = Status.Failed;
                _response.error = "No match for languageVersionID: " + languageVersionID;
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
