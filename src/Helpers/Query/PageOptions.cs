/*
 * Immutable page number and size, checked to be positive when built. Offset is computed as
 * (PageNumber - 1) * PageSize, so page 3 of size 5 gives offset 10. Default is page 1 of size 5,
 * and AllData is the same with All set.
 */
using System;

namespace DaltaLio.Helpers.Query
{
    public class PageOptions
    {
        public int PageNumber { private set; get; }

        public int PageSize { private set; get; }

        public bool All { private set; get; }

        public int Offset
        {
            get
            {
                return ((PageNumber - 1) * PageSize);
            }
        }

        public const int DefaultPageNumber = 1;

        public const int DefaultPageSize = 5;

        /// <summary>
        /// Each access builds a new instance.
        /// </summary>
        public static PageOptions Default
        {
            get
            {
                return new PageOptions();
            }
        }

        public static PageOptions AllData
        {
            get
            {
                return new PageOptions(pageNumber: DefaultPageNumber, pageSize: DefaultPageSize, all: true);
            }
        }

        /// <summary>
        /// new PageOptions() binds to this overload rather than the one with optional parameters;
        /// both give page 1 of size 5.
        /// </summary>
        public PageOptions() : this(DefaultPageNumber, DefaultPageSize, false)
        {

        }

        public PageOptions(int pageNumber = DefaultPageNumber, int pageSize = DefaultPageSize, bool all = false)
        {
            // Zero or negative values throw ArgumentException, so Offset is never negative.
            if (pageNumber <= 0) throw new ArgumentException("pageNumber cannot be less than or equal to zero.");
            if (pageSize <= 0) throw new ArgumentException("pageSize cannot be less than or equal to zero.");

            PageNumber = pageNumber;
            PageSize = pageSize;
            All = all;
        }
    }
}
