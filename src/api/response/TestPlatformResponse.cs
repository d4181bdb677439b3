/*
 * Envelope that every controller action returns: the payload in data, a message in error, and a
 * status.
 */
namespace response
{
    public class TestPlatformResponse
    {
        public object? data { get; set; }

        public string? error { get; set; }

        public Status status { get; set; }
    }
}
