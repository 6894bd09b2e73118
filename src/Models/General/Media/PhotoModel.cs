/*
 * Describes one photo. All of its file metadata, including FileSize and FileType, is held as plain
 * strings. It also carries a caption, link and download strings, a creation date and the creator's
 * details, with nothing derived.
 */
using System;

namespace DaltaLio.Models.General.Media
{
    public class PhotoModel
    {
        public string Id { get; set; }
        public string FileName { get; set; }
        public string FileSize { get; set; }
        public string FileType { get; set; }
        public string FilePath { get; set; }
        public string FileLink { get; set; }
        public string Caption { get; set; }
        public string CoverImage { get; set; }
        public string DownloadLink { get; set; }
        public DateTime CreateDate { get; set; }
        public Common.EmployeeDetailsModel CreatorDetails { get; set; }
    }
}
