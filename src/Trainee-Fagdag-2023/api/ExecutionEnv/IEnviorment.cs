/*
 * One asynchronous call that takes an attempt id and a connection id and yields a string.
 */
namespace executionenv
{
    public interface IEnviorment
    {
        Task<string> exec(int attemptID, string connectionId);
    }
}
