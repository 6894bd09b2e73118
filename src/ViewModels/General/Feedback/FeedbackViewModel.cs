/*
 * Collects a feedback subject and message, checks them, and posts them through FeedbackRepository.
 * Each stage is reported to the page via SubmitActions. Empty fields are reported before the
 * IsBusy guard, so these errors show even while a submit is pending. A valid submit reports
 * Loading, then Success with the response and its message, or Error with the exception message.
 */
using System;
using System.Windows.Input;
using DaltaLio.Models.General.Feedback;
using DaltaLio.Repository.General;
using DaltaLio.RestApiClient;
using DaltaLio.ViewModels.Common;
using MvvmHelpers.Commands;

namespace DaltaLio.ViewModels.General.Feedback
{
    public class FeedbackViewModel : BaseViewModel
    {
        private readonly FeedbackRepository feedbackRepository;
        private string subject = "";
        private string comment;
        public string Subject
        {
            get
            {
                return subject;
            }

            set
            {
                SetProperty(ref subject, value);
            }
        }
        public string Comment
        {
            get
            {
                return comment;
            }

            set
            {
                SetProperty(ref comment, value);
            }
        }

        public ICommand SubmitFeedbackCommand
        {
            get
            {
                // Each read returns a new Command wrapping PostFeedback.
                return new Command(PostFeedback);
            }

        }

        /// <summary>
        /// Invoked without a null check by PostFeedback, so the page must set it before submitting.
        /// </summary>
        public Action<ResourceClient<object>> SubmitActions;

        public FeedbackViewModel()
        {
            // Sets both fields to empty text, which matches the checks in PostFeedback for an
            // untouched form.
            ClearFields();

            feedbackRepository = new FeedbackRepository();
        }

        public void ClearFields()
        {
            Subject = "";
            Comment = "";
        }

        /// <summary>
        /// Takes a snapshot of the fields, so edits made during the await do not change what is
        /// posted.
        /// </summary>
        private FeedbackDtos GetRequestDto()
        {
            return new FeedbackDtos
            {
                Subject = Subject,
                Comment = Comment
            };
        }

        private async void PostFeedback()
        {
            FeedbackDtos feedbackDtos = GetRequestDto();

            // Only exactly empty text is rejected; text made only of spaces passes this check.
            if (feedbackDtos.Subject == "")
            {
                SubmitActions(ResourceClient<object>.Error("Please fill out a Subject"));
                return;
            }

            if (feedbackDtos.Comment == "")
            {
                SubmitActions(ResourceClient<object>.Error("Please fill out the message section"));
                return;
            }

            if (IsBusy)
                return;

            IsBusy = true;
            SubmitActions(ResourceClient<object>.Loading());
            try
            {
                var response = await feedbackRepository.PostFeedback(feedbackDtos);
                SubmitActions(ResourceClient<object>.Success(response, response.Message));
            }
            catch (Exception e)
            {
                SubmitActions(ResourceClient<object>.Error(e.Message));
            }
            // Cleared after both success and a caught error. The fields are left as typed.
            IsBusy = false;
        }
    }
}
