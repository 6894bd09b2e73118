/*
 * The three states a request moves through: loading, succeeded or failed.
 */
namespace DaltaLio.RestApiClient
{
    public enum RequestStatus
    {
        Loading,
        Success,
        Error
    }
}
