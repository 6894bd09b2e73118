/*
 * Forwards event list, detail and read-state requests to an EventsClient created in the
 * constructor; there is no demo branch, so every call reaches the client.
 */
using DaltaLio.Models.Dtos;
using DaltaLio.Models.General.Events;
using DaltaLio.RestApiClient.General;
using System.Threading.Tasks;

namespace DaltaLio.Repository.General
{
    public class EventsRepository
    {
        private readonly EventsClient eventsClient;

        public EventsRepository()
        {
            this.eventsClient = new EventsClient();
        }

        public async Task<PaginatedListResponse<EventsModel>> GetEventsList(string queryParams)
        {
            // Returns only the Data of the client's response, dropping its status; the awaited
            // result must be non-null.
            return (await this.eventsClient.GetEventsList(queryParams)).Data;
        }

        public async Task<BaseResponse<EventsModel>> GetEventDetails(int eventsId)
        {
            return await this.eventsClient.GetEventDetails(eventsId);
        }
        
        /// <summary>
        /// The read and unread calls both pass the client's response back unchanged.
        /// </summary>
        public async Task<BaseResponse<EventsModel>> SetEventsAsRead(int eventsId)
        {
            return await eventsClient.SetEventsAsRead(eventsId);
        }
		
        public async Task<BaseResponse<EventsModel>> SetEventsAsUnread(int eventsId)
        {
            return await eventsClient.SetEventsAsUnread(eventsId);
        }
    }
}
