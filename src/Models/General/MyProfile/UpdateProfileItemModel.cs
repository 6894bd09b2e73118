/*
 * One profile update entry, a string key and a string value mapped to the JSON keys key and value.
 */
using Newtonsoft.Json;
namespace DaltaLio.Models.General.MyProfile
{
	public class UpdateProfileItemModel
	{
		[JsonProperty("key")]
		public string Key { get; set; }

		[JsonProperty("value")]
		public string Value { get; set; }
	}
}
