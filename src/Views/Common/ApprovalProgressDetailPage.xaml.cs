/*
 * Shows approval steps on a page: the constructor flags the final step with IsLast, then binds a
 * view model built from the caller's list and cancellation flag.
 */
using DaltaLio.Models.Common;
using DaltaLio.ViewModels.Common;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DaltaLio.Views.Common
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ApprovalProgressDetailPage : Xamarin.Forms.ContentPage
    {
        ApprovalProgressDetailViewModel vm;
        List<Models.HR.Attendance.AttendanceApprovalStatusModel> approvalStatusList;
        public ApprovalProgressDetailPage(List<ApprovalStatusModel> approvalStatusModel, bool isForCancellation = false)
        {
            InitializeComponent();

            // The copy shares the step objects, so setting IsLast also changes the step in the
            // list given to the view model.
            var tempList = new List<ApprovalStatusModel>(approvalStatusModel);
            // An empty list has no last index, so nothing is flagged.
            if (tempList.Count > 0)
                tempList[tempList.Count - 1].IsLast = true;

            BindingContext = vm = new ApprovalProgressDetailViewModel(approvalStatusModel, isForCancellation);
        }
    }
}
