/*
 * Represents one news item with an image, attachments and a read flag that raises change
 * notifications for bound views.
 */
using DaltaLio.Helpers;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace DaltaLio.Models.General.News
{
	public class NewsModel : HasNotifyPropertyChanged
    {
        public string Id { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }

        /// <summary>
        /// Bound to the JSON key image, which Newtonsoft reads as base64 into bytes.
        /// </summary>
        [JsonProperty("image")]
        public byte[] ImageData { get; set; }

        [JsonIgnore]
        private bool isRead;
        public bool IsRead
        {
            get => isRead;
            set
            {
                isRead = value;
                OnPropertyChanged("IsRead");
            }
        }

        public DateTime CreateDate { get; set; }
        public byte[] Attachment { get; set; }
        public List<byte[]> AttachmentList { get; set; }

        public bool HasCoverImage
        {
            // An empty array counts as no cover, the same as null.
            get{ return ImageData != null && ImageData.Length > 0; }
        }
    }
}
