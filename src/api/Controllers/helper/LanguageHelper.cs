/*
 * Lists, adds, looks up and deletes languages through a data layer built from the given context,
 * recording each outcome on the one response object passed in. Each method changes and returns
 * that same object. The delete path first runs the single lookup and continues only when it found
 * a language, so a missing id returns the lookup's not-found failure.
 */
using models;
using impl;
using request;
using response;
using context;

namespace helper
{
    public class LanguageHelper
    {

        public TestPlatformResponse _response { get; set;}
        public DBimpl _impl { get; set;}

        public LanguageHelper(TestPlatformResponse response, TestPlatformContext context)
        {
            _response = response;
            // Each helper instance builds its own data-layer object over the context it was given.
            _impl = new(context);
        }

        public TestPlatformResponse getAllLanguages()
        {
            _response.data = _impl.getAllLanguages();
            // Only null counts as failure, so an empty list of languages is returned with status
            // Success.
            if(_response.data == null)
            {
                _response.error = "Something went wrong.. Maybe no language in DB?";
                _response.status = Status.Failed;
                return _response;
            }
            else
            {
                _response.status = Status.Success;
                return _response;
            }
            
        }
                
        public TestPlatformResponse newLanguage(Language language)
        {
            // A false return from the data layer is reported as a failure. On that path data keeps
            // whatever an earlier call left in it.
            if(!_impl.newLanguage(language))
            {
                _response.status = Status.Failed;
                _response.error = "Language already exists";
                return _response;
            }
            else
            {
                _response.data = true;
                _response.status = Status.Success;
                return _response;
            }
        }

        public TestPlatformResponse deleteLanguage(int languageID)
        {
            _response = getSingleLanguage(languageID);
            // The lookup returned this same response object. A null data value casts to null, and
            // then the deletion is skipped.
            Language language = (Language) _response.data;
            
            if(language != null)
            {
                if(!_impl.deleteLanguage(language))
                {
                    _response.status = Status.Failed;
                    _response.error = "unknown error occured deleting id " + languageID;
                    return _response;
                }
                else
                {
                    _response.status = Status.Success;
                    _response.data = true;
                    // Error is cleared so that no text from an earlier call stays on a successful
                    // delete.
                    _response.error = null;
                    return _response;
                }
            }

            // Reached only when the lookup failed. For example, `deleteLanguage(5)` with no match
            // returns Failed with "No match for languageID: 5".
            return _response;
        }
        
        public TestPlatformResponse getSingleLanguage(int languageID)
        {
            _response.data = _impl.getSingleLanguage(languageID);
            if(_response.data == null)
            {
                _response.status = Status.Failed;
                _response.error = "No match for languageID: " + languageID;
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
