/*
 * Holds one request's state for a caller: a RequestStatus, the data and a message. Three factories
 * decide which of these are filled.
 */
namespace DaltaLio.RestApiClient
{
    public class ResourceClient<T>
    {
        public RequestStatus RequestStatus { get; set; }
        public T Data { get; set; }
        public string Message { get; set; }

        public ResourceClient(RequestStatus requestStatus, T data, string message)
        {
            RequestStatus = requestStatus;
            Data = data;
            Message = message;
        }

        public static ResourceClient<T> Success(T data, string message = "")
        {
            return new ResourceClient<T>(RequestStatus.Success, data, message);
        }

        public static ResourceClient<T> Error(string message)
        {
            // Error and Loading leave Data at default(T), which is null for reference types and
            // zero for numbers; only Success carries data.
            return new ResourceClient<T>(RequestStatus.Error, default(T), message);
        }

        public static ResourceClient<T> Loading()
        {
            return new ResourceClient<T>(RequestStatus.Loading, default(T), "");
        }
    }
}
