/*
 * Manages the user's notifications: a paged list, marking one, several or all as read, and
 * archiving one, several or all. Every call goes through the inherited GET or PUT helpers. It
 * returns the BaseResponse envelope only when it is non-null and Success is true, and otherwise
 * throws TypeLoadException with the server's Message or a generic retry text. Single-item calls
 * put a string id in the path, the multiple-item calls send integer ids in the body, and the
 * all-item calls send no body.
 */
using DaltaLio.Models.Dtos;
using DaltaLio.Models.General.Messages;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace DaltaLio.RestApiClient.General
{
    public class MessagesClient : RestClient
    {
        #region *** Network API "End-Point" variables ***

        const string BaseMessagesURL = "/notifications";
        
        /// <summary>
        /// {0} takes the message id as given, so id "15" gives /notifications/15/read; the archive
        /// path below uses the same pattern.
        /// </summary>
        const string SetMessageAsReadURL = "/notifications/{0}/read";
        const string SetMultipleMessageAsReadURL = "/notifications/readMultiple";
        const string SetAllMessageAsReadURL = "/notifications/readAll";

        const string ArchiveMessageURL = "/notifications/{0}/archive";
        const string ArchiveMultipleMessageURL = "/notifications/archiveMultiple";
        const string ArchiveAllMessageURL = "/notifications/archiveAll";

        #endregion

        #region Methods

        public async Task<BaseResponse<PaginatedListResponse<MessagesModel>>> GetMessagesList(string queryParams)
        {
            // queryParams is appended after a literal ?, so passing page=1 requests
            // /notifications?page=1.
            var responseData = await GetGenericAsync<BaseResponse<PaginatedListResponse<MessagesModel>>>($"{BaseMessagesURL}?{queryParams}");
            if (responseData == null || !responseData.Success)
                throw new System.TypeLoadException(responseData != null ? responseData.Message : "Something went wrong. Please try again.");
            return responseData;
        }

        #endregion

        #region ***** Read ******

        public async Task<BaseResponse<MessagesModel>> SetMessageAsRead(string messageId)
        {
            var responseData = await PutGenericAsync<BaseResponse<MessagesModel>>(string.Format(SetMessageAsReadURL, messageId), null);
            if (responseData == null || !responseData.Success)
                throw new System.TypeLoadException(responseData != null ? responseData.Message : "Something went wrong. Please try again.");
            return responseData;
        }

        public async Task<BaseResponse<string>> ReadMultipleMessage(List<int> ids)
        {
            // The list is wrapped under the key "ids", so the body is an object with one ids
            // member rather than a bare array; ArchiveMultipleMessage builds the same shape.
            var dic = new Dictionary<string, List<int>>
            {
                { "ids", ids }
            };
            // Interpolating the constant alone yields the constant unchanged. The envelope is read
            // with a string payload rather than a MessagesModel.
            var responseData = await PutGenericAsync<BaseResponse<string>>($"{SetMultipleMessageAsReadURL}", dic);
            if (responseData == null || !responseData.Success)
                throw new System.TypeLoadException(responseData != null ? responseData.Message : "Something went wrong. Please try again.");
            return responseData;
        }

        public async Task<BaseResponse<string>> ReadAllMessage()
        {
            // No body is sent; the request path alone names the read-all action.
            var responseData = await PutGenericAsync<BaseResponse<string>>($"{SetAllMessageAsReadURL}", null);
            if (responseData == null || !responseData.Success)
                throw new System.TypeLoadException(responseData != null ? responseData.Message : "Something went wrong. Please try again.");
            return responseData;
        }

        #endregion

        #region ***** Archive ******

        public async Task<BaseResponse<MessagesModel>> ArchiveMessage(string messageId)
        {
            var responseData = await PutGenericAsync<BaseResponse<MessagesModel>>(string.Format(ArchiveMessageURL, messageId), null);
            if (responseData == null || !responseData.Success)
                throw new System.TypeLoadException(responseData != null ? responseData.Message : "Something went wrong. Please try again.");
            return responseData;
        }

        public async Task<BaseResponse<string>> ArchiveMultipleMessage(List<int> ids)
        {
            var dic = new Dictionary<string, List<int>>
            {
                { "ids", ids }
            };
            var responseData = await PutGenericAsync<BaseResponse<string>>($"{ArchiveMultipleMessageURL}", dic);
            if (responseData == null || !responseData.Success)
                throw new System.TypeLoadException(responseData != null ? responseData.Message : "Something went wrong. Please try again.");
            return responseData;
        }

        public async Task<BaseResponse<string>> ArchiveAllMessage()
        {
            // As in ReadAllMessage, the null body means no id list goes with the archive-all
            // request.
            var responseData = await PutGenericAsync<BaseResponse<string>>($"{ArchiveAllMessageURL}", null);
            if (responseData == null || !responseData.Success)
                throw new System.TypeLoadException(responseData != null ? responseData.Message : "Something went wrong. Please try again.");
            return responseData;
        }

        #endregion
    }
}
