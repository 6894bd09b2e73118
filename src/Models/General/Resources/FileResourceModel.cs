/*
 * Describes one downloadable file and picks how to show it. Images show their own DownloadLink;
 * everything else shows an icon chosen by FileType. Each check lower-cases FileType first, so
 * matching ignores case, and a null FileType throws on any of these reads.
 */
using Newtonsoft.Json;
using System;
using Xamarin.Forms;

namespace DaltaLio.Models.General.Resources
{
	public class FileResourceModel
	{
        public string Id { get; set; }
        public string FileName { get; set; }
        public string AttachmentFilename { get; set; }
        public string FileType { get; set; }
        public string FileSize { get; set; }
        public string FilePath { get; set; }
        public string DownloadLink { get; set; }
        public DateTime UpdateDate { get; set; }
        public DateTime CreateDate { get; set; }
        public Common.EmployeeDetailsModel CreatorDetails { get; set; }


        public bool IsImage
        {
            get
            {
                string type = FileType.ToLower();
                // Matches the bare extension text without a dot, so "JPG" lower-cases to "jpg" and
                // counts as an image.
                return type == "jpeg" || type == "jpg" || type == "png";
            }
        }
        public bool IsPdf
        {
            get
            {
                string type = FileType.ToLower();
                return type == "pdf";
            }
        }
        public string FileDisplayImage
        {
            get
            {
                if (IsImage)
                {
                    // The image file itself serves as its preview.
                    return DownloadLink;
                }
                else
                {
                    return FileTypeImage;
                }
            }
        }
        public string FileTypeImage
        {
            get
            {
                // Checks run in order and the first match wins. "DOCX" lower-cases to "docx" and
                // gets the word icon; any unlisted type falls through to the generic icon.
                string type = FileType.ToLower();

                // Image types are tested first, through IsImage, which lower-cases FileType again.
                if (IsImage)
                {
                    return "file_img_2x.png";
                }
                else if(type == "pdf")
                {
                    return "file_pdf_2x.png";
                }
                else if (type == "xls" || type == "xlsx")
                {
                    return "file_xls_2x.png";
                }
                else if (type == "doc" || type == "docx")
                {
                    return "file_word_2x.png";
                }
                else if (type == "avi" || type == "mp4" || type == ".mpeg")
                {
                    return "file_video_2x.png";
                }
                else if (type == "ppt" || type == "pptx")
                {
                    return "file_ppt_2x.png";
                }
                else if (type == "zip" || type == "rar")
                {
                    return "file_zip_2x.png";
                }
                else {
                    return "file_other_2x.png";
                }
            }
        }
    }
}
