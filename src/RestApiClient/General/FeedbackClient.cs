/*
 * Sends user feedback with a single POST to /feedbacks carrying the FeedbackDtos body. It returns
 * the response envelope on success and throws TypeLoadException on failure, with the server's
 * Message or a generic text when no envelope came back.
 */
using System;
using System.Threading.Tasks;
using DaltaLio.Models.Dtos;
using DaltaLio.Models.General.Feedback;

namespace DaltaLio.RestApiClient.General
{
    public class FeedbackClient : RestClient
    {
        #region *** Network API "End-Point" variables ***

        const string FeedbackURL = "/feedbacks";
      
        #endregion

        #region Methods

        public async Task<BaseResponse<FeedbackModel>> PostFeedback(FeedbackDtos feedbackDtos)
        {
            var responseData = await PostGenericAsync<BaseResponse<FeedbackModel>>(FeedbackURL, feedbackDtos);
            if (responseData == null || !responseData.Success)
                throw new System.TypeLoadException(responseData != null ? responseData.Message : "Something went wrong. Please try again.");
            return responseData;
        }

      
        #endregion

    }
}
