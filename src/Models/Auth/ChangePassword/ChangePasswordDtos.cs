/*
 * Carries a password change as a JSON body with the current and the new password.
 */
using Newtonsoft.Json;

namespace DaltaLio.Models.Auth.ChangePassword
{
    public class ChangePasswordDtos
    {

        [JsonProperty("oldPassword")] public string OldPassword { get; set; }

        [JsonProperty("newPassword")] public string NewPassword { get; set; }
    }
}
