/*
 * Wraps an API payload together with a message and a success flag for JSON. The parameterless
 * constructor lets the deserializer build the object, while code builds success replies through
 * Empty.
 */
using Newtonsoft.Json;

namespace DaltaLio.Models.Dtos
{
    public class BaseResponse<T>
    {
        [JsonProperty("data")] public T Data { get; set; }

        [JsonProperty("message")] public string Message { get; set; }

        [JsonProperty("success")] public bool Success { get; set; }

        public BaseResponse()
        {
        }

        private BaseResponse(T data, string message, bool success)
        {
            Data = data;
            Message = message;
            Success = success;
        }

        /// <summary>
        /// Empty sets Success to true and the message to an empty string, and keeps the data it is
        /// given.
        /// </summary>
        public static BaseResponse<T> Empty(T data)
        {
            return new BaseResponse<T>(data, "", true);
        }
    }
}
