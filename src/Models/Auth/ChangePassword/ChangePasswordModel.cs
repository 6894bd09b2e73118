/*
 * Holds a password change record read from or written to JSON. Beside the two passwords it has an
 * id, a confirmation password, a status and a creation date, and all of them are plain strings.
 */
using Newtonsoft.Json;

namespace DaltaLio.Models.Auth.ChangePassword
{
    public class ChangePasswordModel
    {
        [JsonProperty("id")] public string Id { get; set; }

        [JsonProperty("oldPassword")] public string OldPassword { get; set; }

        [JsonProperty("newPassword")] public string NewPassword { get; set; }

        [JsonProperty("confirmPassword")] public string ConfirmPassword { get; set; }

        [JsonProperty("status")] public string Status { get; set; }


        [JsonProperty("createDate")] public string CreateDate { get; set; }


    }
}
