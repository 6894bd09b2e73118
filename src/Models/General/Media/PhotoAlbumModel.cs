/*
 * Describes a photo album for listing: name, description, cover image reference as a string, item
 * count, album and creation dates, and the creator's details.
 */
using System;

namespace DaltaLio.Models.General.Media
{
    public class PhotoAlbumModel
    {
        public string Id { get; set; }

        public string Name { get; set; }

        public string Description { get; set; }

        public string CoverImage { get; set; }

        public int ItemCount { get; set; }

        public DateTime AlbumDate { get; set; }

        public DateTime CreateDate { get; set; }

        public Common.EmployeeDetailsModel CreatorDetails { get; set; }
    }
}
