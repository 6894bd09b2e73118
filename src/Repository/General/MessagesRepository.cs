/*
 * Wraps a MessagesClient for listing messages and for changing their read or archive state one at
 * a time, for a set of ids, or for all messages. Every call reaches the client; there is no demo
 * branch.
 */
using DaltaLio.Models.Dtos;
using DaltaLio.Models.General.Messages;
using DaltaLio.RestApiClient.General;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace DaltaLio.Repository.General
{
    public class MessagesRepository
    {
        private readonly MessagesClient messagesClient;

        public MessagesRepository()
        {
            this.messagesClient = new MessagesClient();
        }

        /// <summary>
        /// Returns only the response's Data, so its status is dropped; the awaited result must be
        /// non-null.
        /// </summary>
        public async Task<PaginatedListResponse<MessagesModel>> GetMessagesList(string queryParams)
        {
            return (await this.messagesClient.GetMessagesList(queryParams)).Data;
        }

        public async Task<BaseResponse<MessagesModel>> SetMessageAsRead(string messageId)
        {
            return await this.messagesClient.SetMessageAsRead(messageId);
        }
        
        /// <summary>
        /// Bulk calls take a List&lt;int&gt; of ids, whereas single-message calls take a string id.
        /// </summary>
        public async Task<BaseResponse<string>> SetMultipleMessageAsRead(List<int> ids)
        {
            return await messagesClient.ReadMultipleMessage(ids);
        }

        /// <summary>
        /// Needs no ids; which messages change is left to the client's ReadAllMessage.
        /// </summary>
        public async Task<BaseResponse<string>> SetAllMessageAsRead()
        {
            return await messagesClient.ReadAllMessage();
        }

        public async Task<BaseResponse<MessagesModel>> SetMessageAsArchive(string messageId)
        {
            return await this.messagesClient.ArchiveMessage(messageId);
        }

        public async Task<BaseResponse<string>> SetMultipleMessageAsArchive(List<int> ids)
        {
            return await messagesClient.ArchiveMultipleMessage(ids);
        }

        public async Task<BaseResponse<string>> SetAllMessageAsArchive()
        {
            return await messagesClient.ArchiveAllMessage();
        }
    }
}
