/*
 * Maps a media item's JSON keys fileLink and title onto two string properties.
 */
using Newtonsoft.Json;

namespace DaltaLio.Models.General.Media
{
	public class MediaModel
	{
        [JsonProperty("fileLink")]
        public string FileLink { get; set; }

        [JsonProperty("title")]
        public string Title { get; set; }

    }
}
