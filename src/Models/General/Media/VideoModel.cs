/*
 * Describes one video post and works out its thumbnail address from YoutubeLink each time
 * CoverImage is read.
 */
using DaltaLio.Models.Common;
using System;
using System.Collections.Specialized;
using System.Linq;
using System.Web;

namespace DaltaLio.Models.General.Media
{
    public class VideoModel
    {
        public string Subject { get; set; }
        public string Description { get; set; }
        public string YoutubeLink { get; set; }
        public string CoverImage
        {
            get => GetCoverImage();
        }
        public DateTime VideoDate { get; set; }
        public DateTime CreateDate { get; set; }
        public Common.EmployeeDetailsModel CreatorDetails { get; set; }

        /// <summary>
        /// Takes the video id from the v query parameter when present, otherwise from the last path
        /// segment. So a link with v=abc and a link whose path ends in /abc both give abc.
        /// YoutubeLink must be an absolute URI; null or relative text makes the Uri constructor
        /// throw.
        /// </summary>
        public string GetCoverImage()
        {
            Uri myUri = new Uri(YoutubeLink);
            NameValueCollection qscoll = HttpUtility.ParseQueryString(myUri.Query);

            string videoID;
            if (qscoll.AllKeys.Contains("v"))
            {
                videoID = qscoll["v"];
            }
            else {
                videoID = myUri.Segments.Last();
            }

            return $"http://img.youtube.com/vi/{videoID}/0.jpg";
        }
    }
}
