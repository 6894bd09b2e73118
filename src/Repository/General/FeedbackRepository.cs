/*
 * Sends feedback through a FeedbackClient unless Constants.DEMO_GRADE is set; in that case
 * requestDto is not sent, and a new, empty FeedbackModel is passed to BaseResponse.Empty.
 */
using DaltaLio.Helpers.Constants;
using DaltaLio.Models.Dtos;
using DaltaLio.Models.General.Feedback;
using DaltaLio.RestApiClient.General;
using System;
using System.Threading.Tasks;

namespace DaltaLio.Repository.General
{
    /// <summary>
    /// Declared without an access modifier, so it is internal to its assembly.
    /// </summary>
    class FeedbackRepository
    {
        private readonly FeedbackClient feedbackClient;

        public FeedbackRepository()
        {
            this.feedbackClient = new FeedbackClient();
        }

        public async Task<BaseResponse<FeedbackModel>> PostFeedback(FeedbackDtos requestDto)
        {
            if (Constants.DEMO_GRADE)
            {
                return BaseResponse<FeedbackModel>.Empty(new FeedbackModel());
            }
            return await feedbackClient.PostFeedback(requestDto);
        }
    }
}
