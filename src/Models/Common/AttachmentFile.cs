/*
 * Describes an attachment that is held as bytes, reached by a download link or picked as a file on
 * the device, and classifies it by extension. AttachmentDto is the plain transfer shape with a
 * name, a URL and raw bytes.
 */
using System;
using DaltaLio.Helpers;
using System.IO;
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace DaltaLio.Models.Common
{
    public class AttachmentFile
    {
        public int Id { get; set; }
        public string Name { get; set; } = string.Empty;
        public bool IsEditable { get; set; }
        public bool IsBytes { get; set; }
        public string DownloadableLink { get; set; } = string.Empty;
        public byte[]? StreamBytes { get; set; }
        public FileResult FileResult { get; set; }//selected camera file link

        /// <summary>
        /// Needs FileResult to be set; it opens the picked file and reads it fully into a byte
        /// array.
        /// </summary>
        public async Task<byte[]> GetStream() => AttachmentHelper.ReadFully(await FileResult.OpenReadAsync());
        /// <summary>
        /// The extension keeps its dot and is compared case-sensitively below: "a.PNG" gives
        /// ".PNG", which counts as neither image nor PDF.
        /// </summary>
        public string FileType => Path.GetExtension(Name);
        public bool IsImage => FileType == ".jpeg" || FileType == ".jpg" || FileType == ".png";
        public bool IsPdf => FileType == ".pdf";
    }

    public class AttachmentDto
    {
        public int Id { get; set; }
        public string FileName { get; set; } = string.Empty;
        public string FileUrl { get; set; } = string.Empty;
        public byte[] Attachment { get; set; } = Array.Empty<byte>();
    }
}
