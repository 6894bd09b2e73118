/*
 * Base for the detail pages of a request that can be loaded, approved, rejected or cancelled.
 * Subclasses supply LoadItemDetails and ProcessRequest, and the commands route these through
 * FetchingRunner and SubmitRunner, which report states to the page. UpdateButtons decides which
 * actions are offered, using the draft flag and the route model, which a subclass must assign
 * before calling it.
 */
using DaltaLio.Helpers.Enums;
using static DaltaLio.Helpers.Extensions;
using DaltaLio.Helpers.Utilities;
using DaltaLio.Models.Common;
using DaltaLio.RestApiClient;
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

#pragma warning disable CS1998

namespace DaltaLio.ViewModels.Common
{
    public abstract class DetailViewModel : FileViewModel
    {
        /// <summary>
        /// Stays empty when the session returns no current user id.
        /// </summary>
        protected string _loggedInId = "";
        private string _remarks = "";

        protected DetailApprovalRouteModel _routeModel;
        private ApprovalDetailsModel _approvalDetailsModel;

        private bool _isDraft;
        private bool _isForCancellation;
        private bool _isForApproval;
        private bool _isCancellable;

        public ApprovalDetailsModel ApprovalDetailsModel
        {
            get { return _approvalDetailsModel; }
            set { SetProperty(ref _approvalDetailsModel, value); }
        }
        public bool IsDraft
        {
            get { return _isDraft; }
            set { SetProperty(ref _isDraft, value); }
        }
        public bool IsForCancellation
        {
            get { return _isForCancellation; }
            set { SetProperty(ref _isForCancellation, value); }
        }
        public bool IsForApproval
        {
            get { return _isForApproval; }
            set { SetProperty(ref _isForApproval, value); }
        }
        public bool IsCancellable
        {
            get { return _isCancellable; }
            set { SetProperty(ref _isCancellable, value); }
        }

        public string Remarks
        {
            get { return _remarks; }
            set { SetProperty(ref _remarks, value); }
        }

        /// <summary>
        /// Each of these getters builds a new Command on every read.
        /// </summary>
        public ICommand LoadItemCommand { get { return new Command(async () => await OnLoadItemAsync()); } }
        public ICommand CancelApplicationCommand { get { return new Command(async (x) => await SubmitRequest(DetailActionEnum.CANCEL)); } }
        public ICommand RejectApplicationCommand { get { return new Command(async (x) => await SubmitRequest(DetailActionEnum.REJECT)); } }
        public ICommand ApproveApplicationCommand { get { return new Command(async (x) => await SubmitRequest(DetailActionEnum.APPROVE)); } }

        protected abstract Task LoadItemDetails();
        protected abstract Task<string> ProcessRequest(DetailActionEnum action);

        public DetailViewModel()
        {
            SessionManager.GetCurrentUserPersonalId
            ?.Apply((personalId) =>
            {
                _loggedInId = personalId;
            });
            FileItems = new ObservableCollection<AttachmentFile>();
        }

        protected virtual async Task OnLoadItemAsync()
        {
            // LoadItemDetails() is invoked before FetchingRunner checks its flags, so that check
            // does not prevent the call itself.
            await FetchingRunner(LoadItemDetails());
        }

        protected virtual async Task SubmitRequest(DetailActionEnum action)
        {
            // Checked here as well as in SubmitRunner, so that ProcessRequest is not even invoked
            // while a submission is running.
            if (IsBusy) return;
            await SubmitRunner(ProcessRequest(action));
        }

        public void UpdateButtons(bool isDetailCancellable, bool isForCurrentApproval, bool isDraft)
        {
            IsDraft = isDraft;
            // Drafts get neither the cancel nor the approve action, whatever the route says.
            if (isDraft)
            {
                IsCancellable = false;
                IsForApproval = false;
                return;
            }
            // Both lines require _routeModel to be set. For example, a default route with
            // isDetailCancellable false gives IsCancellable false, and IsForApproval needs both
            // the route's IsForApproval and isForCurrentApproval to be true.
            IsCancellable = _routeModel.IsDefaultRoute && isDetailCancellable;
            IsForApproval = _routeModel.IsForApproval && isForCurrentApproval;
        }
    }
}
