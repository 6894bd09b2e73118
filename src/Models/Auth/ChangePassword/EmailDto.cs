/*
 * Wraps a single email address as a JSON body under the key "email".
 */
using Newtonsoft.Json;

namespace DaltaLio.Models.Auth.ChangePassword;

public class EmailDto
{
    [JsonProperty("email")] public string Email { get; set; }
}
