/*
 * Exposes unit test CRUD through `DBimpl`, filling a single shared `TestPlatformResponse` with
 * data, status and error. Deletion is built on the single lookup: it reuses that method's response
 * and changes it only when a record was found.
 */
using response;
using impl;
using models;
using request;
using context;
using helper;

namespace helper
{
    public class UnitTestHelper
    {
        public TestPlatformResponse _response { get; set; }
        public DBimpl _impl { get; set; }
        public UnitTestHelper(TestPlatformResponse response, TestPlatformContext context)
        {
            _response = response;
            _impl = new DBimpl(context);
        }

        public TestPlatformResponse getAllUnitTests()
        {
            _response.data = _impl.getAllUnitTests();
            if (_response.data == null)
            {
                _response.error = "Something went wrong.. Maybe no unitTests in DB?";
                _response.status = Status.Failed;
            }
            else
            {
                _response.status = Status.Success;
            }
            return _response;
        }

        public TestPlatformResponse newUnitTest(AssignmentUnitTest unitTest)
        {
            // `DBimpl.newUnitTest` returns false when it does not insert, which is reported as a
            // duplicate.
            if (_impl.newUnitTest(unitTest))
            {
                _response.data = true;
                _response.status = Status.Success;
            }
            else
            {
                _response.status = Status.Failed;
                _response.error = "UnitTest already exists";
            }

            return _response;
        }

        public TestPlatformResponse deleteUnitTest(int unitTestID)
        {
            // After this call `_response` holds either the found unit test with Success, or Failed
            // with a no-match error. In the not-found case that response is returned unchanged.
            _response = getSingleUnitTest(unitTestID);
            AssignmentUnitTest? unitTest = (AssignmentUnitTest?)_response.data;
            if (unitTest != null)
            {
                if (_impl.deleteUnitTest(unitTest))
                {
                    _response.status = Status.Success;
                    // On success the data becomes `true` rather than the deleted entity, and the
                    // error from the lookup path is cleared to null.
                    _response.data = true;
                    _response.error = null;
                }
                else
                {
                    _response.status = Status.Failed;
                    _response.error = "unknown error occured deleting id " + unitTestID;
                }
            }

            return _response;
        }

        public TestPlatformResponse getSingleUnitTest(int unitTestID)
        {
            _response.data = _impl.getSingleUnitTest(unitTestID);
            if (_response.data == null)
            {
                _response.status = Status.Failed;
                _response.error = $"No match for unitTestID: {unitTestID}";
            }
            else
            {
                _response.status = Status.Success;
            }

            return _response;
        }
    }
}
