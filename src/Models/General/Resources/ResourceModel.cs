/*
 * One resource list entry with name, description, link and update date; IsFile marks whether it is
 * a file.
 */
using Newtonsoft.Json;
using System;
using Xamarin.Forms;

namespace DaltaLio.Models.General.Resources
{
    public class ResourceModel
	{
		public string Id { get; set; }
		public string Name { get; set; }
		public string Description { get; set; }
		public string FileLink { get; set; }
		public bool IsFile { get; set; }
		/// <summary>
		/// FilesCount reads the JSON key itemCount and stays a string.
		/// </summary>
		[JsonProperty("itemCount")]
		public string FilesCount { get; set; }
		public string ResourceTypeName { get; set; }
		public DateTime UpdateDate { get; set; }
	}
}
