/*
 * Turns an attachment from the device or from the API into what a viewer needs: raw bytes, a link,
 * an image source or a web page URL. Images are shown directly from their bytes or link. Other
 * files open through a local index.html page on Android and for byte PDFs; elsewhere they load
 * straight from the link. GetData then supplies the content: base64 for byte PDFs, text with its
 * newlines marked, or the link. The Is… helpers tell the caller how to display the file.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using DaltaLio.CustomRenderer;
using DaltaLio.Models.General.Resources;
using Xamarin.Forms;

namespace DaltaLio.Models.Common
{
    public class AttachmentWrapperModel
    {
        public string Name { get; set; }
        public string DownloadableLink { get; set; }
        public byte[] StreamBytes { get; set; }
        public bool IsBytes { get; set; }
        public string Type { get; set; }
        public string WebSourceUrl { get; set; }
        public object ImageSource { get; set; }
        public bool IsViewFromLocalAssets { get; set; }

        public AttachmentWrapperModel(AttachmentFile attachment)
        {
            // For non-byte files only the links are set, and the byte setup below is skipped.
            if (!attachment.IsBytes)
            {
                SetDownloadable(attachment);
                return;
            }

            // IsBytes and Name must be set before the IsImage and IsPdf checks, because FileType
            // reads both.
            StreamBytes = attachment.StreamBytes;
            IsBytes = true;
            Name = attachment.Name;
            IsViewFromLocalAssets = false;

            if (IsImage)
            {
                ImageSource = StreamBytes;
            }

            // Byte files that are neither image nor PDF end up with no ImageSource and no
            // WebSourceUrl.
            if (IsPdf)
            {
                string baseUrl = DependencyService.Get<ILocalWebBaseUrl>().Get();
                string locaUrl = Path.Combine(baseUrl, "index.html");
                WebSourceUrl = locaUrl;
                IsViewFromLocalAssets = true;
            }
        }

        /// <summary>
        /// Files from the API always take the link path; FileType lowercases Type as given.
        /// </summary>
        public AttachmentWrapperModel(FileResourceModel attachment)
        {
            IsBytes = false;
            IsViewFromLocalAssets = false;

            //if from api
            DownloadableLink = attachment.DownloadLink;
            Name = attachment.FileName;
            Type = attachment.FileType;

            if (IsImage)
            {
                ImageSource = DownloadableLink;
            }
            else
            {
                if (Device.RuntimePlatform.Equals("Android"))
                {
                    string baseUrl = DependencyService.Get<ILocalWebBaseUrl>().Get();
                    string locaUrl = Path.Combine(baseUrl, "index.html");
                    WebSourceUrl = locaUrl;
                    IsViewFromLocalAssets = true;
                }
                else
                {
                    WebSourceUrl = DownloadableLink;
                }
            }
        }

        /// <summary>
        /// Example: "a.PNG" gives "png", which IsImage matches. Type is lowercased on the link
        /// path.
        /// </summary>
        public string FileType => IsBytes ? Path.GetExtension(Name).Replace(".", "").ToLower() : Type.ToLower();
        public bool IsImage => FileType == "jpeg" || FileType == "jpg" || FileType == "png";
        public bool IsPdf => FileType == "pdf";

        /// <summary>
        /// Encodes the whole byte array, so StreamBytes must not be null.
        /// </summary>
        public string GetBase64() => Convert.ToBase64String(StreamBytes.ToArray(), 0, StreamBytes.Length);

        public string GetData()
        {
            if (IsBytes)
            {
                if (IsPdf)
                {
                    return GetBase64();
                }

                // Example: text bytes for "a", a newline and "b" become "a<BR_SEPARATOR>b". Only
                // the sequence in Environment.NewLine is replaced.
                if (FileType == "txt")
                {
                    string filestring = System.Text.Encoding.Default.GetString(StreamBytes);
                    return filestring.Replace(System.Environment.NewLine, "<BR_SEPARATOR>");
                }
            }

            // Reached by link files and by byte files that are neither PDF nor text.
            return DownloadableLink;
        }

        /// <summary>
        /// True only for link-based text files on Android, which the viewer opens through the local
        /// page.
        /// </summary>
        public bool MutateToBytes() => IsBytes is false && FileType == "txt" && Device.RuntimePlatform.Equals("Android");

        /// <summary>
        /// True exactly when a non-image file is shown through the local index.html page.
        /// </summary>
        public bool IsExecuteJavascript() => IsImage is false && IsViewFromLocalAssets is true;

        public bool IsViewable() => true;

        /// <summary>
        /// The AttachmentFile constructor also calls this for non-byte files. Example: "r.PDF"
        /// gives the file's FileType ".PDF", then Type "PDF", then this class's FileType "pdf".
        /// </summary>
        public void SetDownloadable(AttachmentFile attachment)
        {
            IsBytes = false;
            IsViewFromLocalAssets = false;

            //if from download
            DownloadableLink = attachment.DownloadableLink;
            Name = attachment.Name;
            Type = attachment.FileType.Replace(".", "");

            if (IsImage)
            {
                ImageSource = DownloadableLink;
            }
            else
            {
                if (Device.RuntimePlatform.Equals("Android"))
                {
                    string baseUrl = DependencyService.Get<ILocalWebBaseUrl>().Get();
                    string locaUrl = Path.Combine(baseUrl, "index.html");
                    WebSourceUrl = locaUrl;
                    IsViewFromLocalAssets = true;
                }
                else
                {
                    WebSourceUrl = DownloadableLink;
                }
            }
        }
    }
}
