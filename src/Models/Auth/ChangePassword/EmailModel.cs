/*
 * Holds an email record from JSON. Its id, status and creation date are all plain strings, so no
 * date parsing happens on deserialization.
 */
using Newtonsoft.Json;

namespace DaltaLio.Models.Auth.ChangePassword;

public class EmailModel
{

    [JsonProperty("id")] public string Id { get; set; }

    [JsonProperty("email")] public string Email { get; set; }

    [JsonProperty("status")] public string Status { get; set; }


    [JsonProperty("createDate")] public string CreateDate { get; set; }

}
