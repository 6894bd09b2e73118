/*
 * Defines the login request and response bodies as classes nested in AuthDtos. Newtonsoft.Json
 * attributes map each property to a lowercase JSON key, so the C# names may differ from the wire
 * names.
 */
using Newtonsoft.Json;
using DaltaLio.Models.Common;

namespace DaltaLio.Models.Auth
{
    public class AuthDtos
    {
        public AuthDtos()
        {
        }

        public class LoginRequestDto
        {
            [JsonProperty("username")] public string UserName { get; set; }

            [JsonProperty("password")] public string Password { get; set; }

            [JsonProperty("database")] public string Database { get; set; }

            public LoginRequestDto()
            {
            }
        }

        public class LoginResponse
        {
            [JsonProperty("authToken")] public string AuthToken { get; set; }

            [JsonProperty("refreshToken")] public string RefreshToken { get; set; }

            /// <summary>
            /// The JSON key "user" is read into the property UserModel, so serializing and
            /// deserializing rely on the attribute and not on the property name.
            /// </summary>
            [JsonProperty("user")] public UserModel UserModel { get; set; }

        }
    }
}
