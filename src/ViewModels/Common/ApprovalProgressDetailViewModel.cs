/*
 * Holds the data for a page that lists the approvers of a request and their status, with a title
 * that switches between cancellation and approval wording.
 */
using DaltaLio.Models.Common;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace DaltaLio.ViewModels.Common
{
    public class ApprovalProgressDetailViewModel : BaseViewModel
    {
        private string _pageTitle;
        private ObservableCollection<ApprovalStatusModel> _approvers;

        public string PageTitle
        {
            get { return _pageTitle; }
            set { SetProperty(ref _pageTitle, value); }
        }
        public ObservableCollection<ApprovalStatusModel> Approvers
        {
            get { return _approvers; }
            set { SetProperty(ref _approvers, value); }
        }
        public ApprovalProgressDetailViewModel(List<ApprovalStatusModel> approvers, bool IsForCancellation)
        {
            PageTitle = IsForCancellation ? "Cancellation Process" : "Approval Process";
            // The incoming list is copied into a new collection, so later changes to that list do
            // not show in Approvers.
            Approvers = new ObservableCollection<ApprovalStatusModel>(approvers);
        }
    }
}
