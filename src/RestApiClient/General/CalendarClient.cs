/*
 * Wraps four calendar endpoints that share one base path: three GETs that take a caller-built
 * query string or an id, and one POST of an activity request. Each method calls the generic
 * helpers inherited from RestClient. Each one turns a null or unsuccessful BaseResponse into a
 * TypeLoadException, so any response it returns is non-null and successful.
 */
using DaltaLio.Helpers;
using DaltaLio.Models.Dtos;
using DaltaLio.Models.General.Calendar;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using static DaltaLio.Models.General.Calendar.CalendarActivityDtos;

namespace DaltaLio.RestApiClient.General
{
    public class CalendarClient : RestClient
    {
        /// <summary>
        /// The three endpoint paths below are all built from this prefix, so changing it moves
        /// every calendar call. The trailing slash is what separates the prefix from their
        /// suffixes.
        /// </summary>
        private const string BaseCalendarURL = "/ess/calendar/";
        private const string CalendarDayIndicatorsURL = BaseCalendarURL + "indicators";
        private const string CalendarDayEventsURL = BaseCalendarURL + "events";
        private const string CalendarDayActivityURL = BaseCalendarURL + "activity";

        public async Task<BaseResponse<List<DateTime>>> GetCalendarIndicators(string queryParams)
        {
            // queryParams is appended exactly as given after '?', so the caller must pass it
            // already encoded. For example, "month=3" gives "/ess/calendar/indicators?month=3",
            // and an empty string leaves a bare trailing '?'.
            var response = await GetGenericAsync<BaseResponse<List<DateTime>>>(CalendarDayIndicatorsURL + $"?{queryParams}");

            if (response == null || !response.Success)
            {
                // When a body arrived but Success is false, the server's Message becomes the
                // exception text. Only a null response uses the fixed retry text.
                throw new TypeLoadException(response != null ? response.Message : "Something went wrong. Please try again.");
            }

            return response;
        }

        public async Task<BaseResponse<PaginatedListResponse<CalendarActivityModel>>> GetCalendarEventDays(string queryParams)
        {
            var response = await GetGenericAsync<BaseResponse<PaginatedListResponse<CalendarActivityModel>>>(CalendarDayEventsURL + $"?{queryParams}");

            if (response == null || !response.Success)
            {
                throw new TypeLoadException(response != null ? response.Message : "Something went wrong. Please try again.");
            }

            return response;
        }

        public async Task<BaseResponse<CalendarActivityDetailsModel>> GetCalendarActivityDetails(string calendarId)
        {
            // The id becomes a path segment, so "42" yields "/ess/calendar/activity/42".
            var response = await GetGenericAsync<BaseResponse<CalendarActivityDetailsModel>>(CalendarDayActivityURL + $"/{calendarId}");
            if (response == null || !response.Success)
            {
                throw new TypeLoadException(response != null ? response.Message : "Something went wrong. Please try again.");
            }

            return response;
        }

        public async Task<BaseResponse<CalendarActivityDetailsModel>> SubmitCalendarActivity(CalendarActivityRequestDto requestDto)
        {
            // Posts the DTO to the same path that the detail read uses with an id suffix, and
            // reads back the saved activity details.
            var response = await PostGenericAsync<BaseResponse<CalendarActivityDetailsModel>>(string.Format(CalendarDayActivityURL), requestDto);
            if (response == null || !response.Success)
            {
                throw new TypeLoadException(response != null ? response.Message : "Something went wrong. Please try again.");
            }

            return response;
        }
    }
}
