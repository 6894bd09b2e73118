/*
 * Exception that carries a failed BaseResponse, using the response's Message as its own message.
 */
using DaltaLio.Models.Dtos;
using System;

namespace DaltaLio.Helpers
{
    [Serializable]
    public class ApiErrorException<T> : Exception
    {
        public BaseResponse<T> Response { get; }

        public ApiErrorException(BaseResponse<T> response) : base(response.Message)
        {
            Response = response;
        }
    }
}
