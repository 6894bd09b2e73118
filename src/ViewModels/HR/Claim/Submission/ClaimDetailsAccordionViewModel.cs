/*
 * Holds state for one claim's expandable detail section: approval details, an attachment list, and
 * a flag and count for an extra "more" attachments indicator. The constructor keeps the claim and
 * creates an empty FileItems collection; the other properties start at their defaults and are
 * filled by other code.
 */
using DaltaLio.Models.Common;
using DaltaLio.Models.HR.Claim;
using System.Collections.ObjectModel;
using DaltaLio.ViewModels.Common;

namespace DaltaLio.ViewModels.HR.Claim.Submission
{
    public class ClaimDetailsAccordionViewModel:BaseViewModel
    {
        #region Observable Variables
        private ApprovalDetailsModel approvalDetailsModel;
        public ApprovalDetailsModel ApprovalDetailsModel { get => approvalDetailsModel; set => SetProperty(ref approvalDetailsModel, value); }
        #region FileViewModel
        public ObservableCollection<AttachmentFile> FileItems { get; set; }
        private bool isAttachmentVisible;
        public bool IsAttachmentVisible { get => isAttachmentVisible; set => SetProperty(ref isAttachmentVisible, value); }
        private bool moreAttachmentVisible;
        public bool MoreAttachmentVisible { get => moreAttachmentVisible; set => SetProperty(ref moreAttachmentVisible, value); }
        private int moreAttachmentCount;
        public int MoreAttachmentCount { get => moreAttachmentCount; set => SetProperty(ref moreAttachmentCount, value); }
        #endregion
        #endregion
        private readonly ClaimModel claimModel;

        public ClaimDetailsAccordionViewModel(ClaimModel claimModel)
        {
            this.claimModel = claimModel;
            FileItems = new ObservableCollection<AttachmentFile>();
        }
    }
}
