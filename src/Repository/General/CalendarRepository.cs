/*
 * Supplies calendar data by forwarding each request to a CalendarClient that the repository
 * creates and keeps for its lifetime. When Constants.DEMO_GRADE is set, the event-day,
 * activity-detail and submit calls return fixed local results instead of reaching the client.
 * GetCalendarIndicators has no such check and always goes to the client. Reminder choices are
 * built locally on every call and never fetched.
 */
using DaltaLio.Helpers.Constants;
using DaltaLio.Models.Dtos;
using DaltaLio.Models.General.Calendar;
using static DaltaLio.Models.General.Calendar.CalendarActivityDtos;
using DaltaLio.RestApiClient.General;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace DaltaLio.Repository.General
{
    public class CalendarRepository
    {
        /// <summary>
        /// Created once in the constructor; every non-demo call shares this instance.
        /// </summary>
        private readonly CalendarClient calendarClient;

        public CalendarRepository()
        {
            this.calendarClient = new CalendarClient();
        }

        /// <summary>
        /// Returns the client's BaseResponse as is, with no demo branch.
        /// </summary>
        public async Task<BaseResponse<List<DateTime>>> GetCalendarIndicators(string queryParams)
        {
            return await this.calendarClient.GetCalendarIndicators(queryParams);
        }

        public async Task<PaginatedListResponse<CalendarActivityModel>> GetCalendarEventDays(string queryParams)
        {
            // In this branch queryParams is ignored and four fixed activities are returned: two
            // Leave entries, one Holiday and one Birthday.
            if (Constants.DEMO_GRADE)
            {
                // The integer arguments are constants here, independent of queryParams.
                return new PaginatedListResponse<CalendarActivityModel>(
                    new List<CalendarActivityModel>
                    {
                        new CalendarActivityModel()
                        {
                            DayType = "Leave", DayDescription = "Annual Leave",
                            EmployeeDetails = new Models.Common.EmployeeDetailsModel()
                            {
                                Name = "Jane Doe"
                            }
                        },
                        new CalendarActivityModel()
                        {
                            DayType = "Leave", DayDescription = "Sick Leave",
                            EmployeeDetails = new Models.Common.EmployeeDetailsModel()
                            {
                                Name = "John Roe"
                            }
                        },
                        new CalendarActivityModel()
                        {
                            DayType = "Holiday", DayDescription = "Holiday",
                            EmployeeDetails = new Models.Common.EmployeeDetailsModel()
                            {
                                Name = "John Roe"
                            }
                        },

                        new CalendarActivityModel()
                        {
                            DayType = "Birthday", DayDescription = "Holiday",
                            EmployeeDetails = new Models.Common.EmployeeDetailsModel()
                            {
                                Name = "John Roe"
                            }
                        }
                    }, 10, 10, 10
                );
            }

            // Unwraps the client's BaseResponse and returns only its Data, so the response's
            // status is not passed on; the awaited result must be non-null.
            return (await this.calendarClient.GetCalendarEventDays(queryParams)).Data;
        }

        public async Task<BaseResponse<CalendarActivityDetailsModel>> GetCalendarActivityDetails(string calendarId)
        {
            // No detail is built here: BaseResponse.Empty receives null.
            if (Constants.DEMO_GRADE)
            {
                return BaseResponse<CalendarActivityDetailsModel>.Empty(null);
            }

            return await this.calendarClient.GetCalendarActivityDetails(calendarId);
        }

        /// <summary>
        /// Built fresh on each call, without the client or the demo flag. Each Value equals the
        /// lead time in hours named by its label, e.g. "1 Day Before" is 24 and "2 Days Before" is
        /// 48.
        /// </summary>
        public List<CalendarReminderModel> GetCalendarReminders()
        {
            return new List<CalendarReminderModel>
            {
                new CalendarReminderModel()
                {
                    Name = "1 Hour Before", Value = 1,
                },
                new CalendarReminderModel()
                {
                    Name = "2 Hours Before", Value = 2,
                },
                new CalendarReminderModel()
                {
                    Name = "3 Hours Before", Value = 3,
                },
                new CalendarReminderModel()
                {
                    Name = "1 Day Before", Value = 24,
                },
                new CalendarReminderModel()
                {
                    Name = "2 Days Before", Value = 48,
                }
            };
        }

        public async Task<BaseResponse<CalendarActivityDetailsModel>> SubmitCalendarActivity(
            CalendarActivityRequestDto requestDto
        )
        {
            // Unlike the detail lookup, the demo path hands BaseResponse.Empty a new, unfilled
            // CalendarActivityDetailsModel rather than null, and requestDto is not sent anywhere.
            if (Constants.DEMO_GRADE)
            {
                return BaseResponse<CalendarActivityDetailsModel>.Empty(
                    new CalendarActivityDetailsModel()
                );
            }

            return await this.calendarClient.SubmitCalendarActivity(requestDto);
        }
    }
}
