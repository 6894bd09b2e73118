/*
 * Represents one event and derives its display strings: a price label, an online tag, and date and
 * time ranges that collapse to a single value when both ends match. Only IsRead raises a change
 * notification. The other values are recomputed on each read.
 */
using DaltaLio.Helpers;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace DaltaLio.Models.General.Events
{
    public class EventsModel : HasNotifyPropertyChanged
    {
        public int Id { get; set; }

        public string Subject { get; set; }

        public DateTime StartDate { get; set; }

        public DateTime EndDate { get; set; }

        public bool IsDayEvent { get; set; }

        public string VenueName { get; set; }

        public string VenueAddress { get; set; }

        public string Description { get; set; }

        public byte[] CoverImage { get; set; }

        public byte[] Attachment { get; set; }

        public List<byte[]> AttachmentList { get; set; }

        public decimal? Latitude { get; set; }

        public decimal? Longitude { get; set; }

        public string YoutubeLink { get; set; }

        public decimal TicketPrice { get; set; }

        public string Companies { get; set; }

        public DateTime EntryDate { get; set; }

        public bool IsFreeEvent { get; set; }

        public bool IsOnlineEvent { get; set; }

        public DateTime CreateDate { get; set; }

        public DateTime UpdateDate { get; set; }

        public int CreateBy { get; set; }

        [JsonIgnore]
        private bool isRead;
        public bool IsRead
        {
            get => isRead;
            set
            {
                isRead = value;
                // Lets a bound list refresh its read marker when the flag changes.
                OnPropertyChanged("IsRead");
            }
        }

        public string Price
        {
            get
            {
                // Any non-zero price shows as "RM" followed by the amount in default decimal form,
                // so 25.50 gives "RM25.50". Zero shows "FREE" whatever IsFreeEvent holds.
                if (TicketPrice != 0)
                {
                    return string.Format($"RM{TicketPrice}");
                }
                else
                {
                    return "FREE";
                }
            }
        }

        public bool HasCoverImage
        {
            // An empty array counts as no image, the same as null.
            get { return CoverImage != null && CoverImage.Length > 0; }
        }

        public bool IsSameDay
        {
            // Compares calendar dates only and ignores the times.
            get { return StartDate.Date == EndDate.Date; }
        }

        public bool IsSameTime
        {
            // Compares time of day only, so 9:00 on two different days counts as the same time.
            get { return StartDate.TimeOfDay == EndDate.TimeOfDay; }
        }

        public bool HasLoc
        {
            // Either the name or the address being non-null is enough; an empty string still
            // counts as present.
            get { return VenueAddress != null || VenueName != null; }
        }

        public string EventType
        {
            get
            {
                if (IsOnlineEvent)
                {
                    return "Online Event";
                }
                else
                {
                    return "";
                }
            }
        }

        public string DurationDate
        {
            get
            {
                // Both ends use a two-digit day, the full month name and the year. A multi-day
                // event joins them with " - ".
                var sdate = $"{StartDate:dd MMMM, yyyy}";
                var edate = $"{EndDate:dd MMMM, yyyy}";

                if (!IsSameDay)
                {
                    return  sdate + " - " + edate;
                }
                else
                {
                    return sdate;
                }
            }
        }

        public string DurationDateWithDay
        {
            get
            {
                // Same as DurationDate, but with the abbreviated weekday in parentheses after the
                // year.
                var sdate = $"{StartDate:dd MMMM, yyyy (ddd)}";
                var edate = $"{EndDate:dd MMMM, yyyy (ddd)}";

                if (!IsSameDay)
                {
                    return sdate + " - " + edate;
                }
                else
                {
                    return sdate;
                }
            }
        }

        public string DurationTime
        {
            get
            {
                // Uses 12-hour times with no leading zero on the hour. When IsSameTime holds, only
                // the start time is shown, even for a multi-day event.
                var stime = $"{StartDate:h:mm tt}";
                var etime = $"{EndDate:h:mm tt}";

                if (!IsSameTime)
                {
                    return stime + " - " + etime;
                }
                else
                {
                    return stime;
                }
            }
        }
    }
}
