/*
 * Wraps `DBimpl` test queries for callers, writing data, status and error into one
 * `TestPlatformResponse` held by the helper. Every method mutates and returns that same object, so
 * fields set by one call stay visible to the next on the same helper.
 */
using response;
using impl;
using models;
using request;
using context;
using System;

namespace helper
{
    public class TestHelper
    {
        public TestPlatformResponse _response { get; set; }
        public DBimpl _impl { get; set; }
        public TestHelper(TestPlatformResponse response, TestPlatformContext context)
        {
            _response = response;
            _impl = new DBimpl(context);
        }

        public TestPlatformResponse getAllTests()
        {
            // A null from the lookup is treated as failure; any non-null value counts as success.
            _response.data = _impl.getAllTest();
            if (_response.data == null)
            {
                _response.error = "error: maybe list empty?";
                _response.status = Status.Failed;
            }
            else
            {
                _response.status = Status.Success;
            }
            return _response;
        }

        public TestPlatformResponse getSingleTest(int testID)
        {
            _response.data = _impl.getSingeTest(testID);
            if (_response.data == null)
            {
                _response.error = "did not find test with id " + testID;
                _response.status = Status.Failed;
            }
            else
            {
                _response.status = Status.Success;
            }
            return _response;
        }
        public TestPlatformResponse deleteTest(int testID)
        {
            // Any exception from the lookup or the delete is reported as "test not found". On
            // success, status and data are not set here.
            try
            {
                Test singleTest = _impl.getSingeTest(testID);
                _impl.deleteTest(singleTest);

            }
            catch (Exception e)
            {
                _response.error = "test not found for id: " + testID;
                _response.status = Status.Failed;
            }
            return _response;
        }

        public TestPlatformResponse newTest(TestRequest testRequest)
        {
            // An exception from converting the request or from saving is reported as a conversion
            // failure.
            try
            {
                Test newTest = testRequest.convertToModelNew(_impl); // this converts the incoming request to our model
                _response.data = _impl.newTest(newTest);
                _response.status = Status.Success;
            }
            catch (Exception e)
            {
                _response.error = "test convert failure..";
                _response.status = Status.Failed;
            }
            return _response;
        }
    }
}
