/*
 * Wraps the server's event endpoints: a paged list, one event's details, and marking an event read
 * or unread. Each method builds a path from the constants below and awaits a GET or PUT through
 * the inherited RestClient helpers. It returns the BaseResponse envelope only when it is non-null
 * and Success is true. Otherwise it throws TypeLoadException with the server's Message, or a
 * generic retry text when no envelope came back, so callers must catch that exception type to show
 * errors.
 */
using DaltaLio.Models.Dtos;
using DaltaLio.Models.General.Events;
using System.Net.Http;
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace DaltaLio.RestApiClient.General
{
    public class EventsClient : RestClient
    {
        #region *** Network API "End-Point" variables ***

        const string BaseEventsURL = "/general/events";

        /// <summary>
        /// string.Format fills {0} with the event id, so id 42 becomes /general/events/42/read; the
        /// unread path below follows the same pattern.
        /// </summary>
        const string SetEventsAsReadURL = "/general/events/{0}/read";
        const string SetEventsAsUnreadURL = "/general/events/{0}/unread";

        #endregion

        #region Methods

        public async Task<BaseResponse<PaginatedListResponse<EventsModel>>> GetEventsList(string queryParams)
        {
            // queryParams is appended after a literal ?, so it must not start with one; passing
            // page=2 requests /general/events?page=2.
            var responseData = await GetGenericAsync<BaseResponse<PaginatedListResponse<EventsModel>>>($"{BaseEventsURL}?{queryParams}");
            if (responseData == null || !responseData.Success)
                throw new System.TypeLoadException(responseData != null ? responseData.Message : "Something went wrong. Please try again.");
            return responseData;
        }

        public async Task<BaseResponse<EventsModel>> GetEventDetails(int eventsId)
        {
            var responseData = await GetGenericAsync<BaseResponse<EventsModel>>($"{BaseEventsURL}/{eventsId}");
            if (responseData == null || !responseData.Success)
                throw new System.TypeLoadException(responseData != null ? responseData.Message : "Something went wrong. Please try again.");
            return responseData;
        }

        public async Task<BaseResponse<EventsModel>> SetEventsAsRead(int eventsId)
        {
            // The PUT sends a null body, so only the id in the path selects the event.
            var responseData = await PutGenericAsync<BaseResponse<EventsModel>>(string.Format(SetEventsAsReadURL, eventsId), null);
            if (responseData == null || !responseData.Success)
                throw new System.TypeLoadException(responseData != null ? responseData.Message : "Something went wrong. Please try again.");
            return responseData;
        }

        #endregion

        #region ***** Unread ******

        public async Task<BaseResponse<EventsModel>> SetEventsAsUnread(int eventsId)
        {
            var responseData = await PutGenericAsync<BaseResponse<EventsModel>>(string.Format(SetEventsAsUnreadURL, eventsId), null);
            if (responseData == null || !responseData.Success)
                throw new System.TypeLoadException(responseData != null ? responseData.Message : "Something went wrong. Please try again.");
            return responseData;
        }

        #endregion


    }
}
