/*
 * Shows one month's payout breakdown and lets the user step between months, expand each breakdown
 * section and download that month's payslip. Every change to CurrentDate, from the constructor or
 * from the previous and next commands, collapses all sections and sets IsRefreshing. OnLoadItems,
 * run through LoadItemsCommand, fetches the breakdown for CurrentDate into PayoutModel and shows
 * the download button only when the fetch succeeded. ToggleBreakdownExpandCommand flips the four
 * Show*Breakdown flags through ToggleVisibility, which ignores sections that have no items.
 * DownloadPayslip uses the same permission, progress and save-or-cancel sequence as the EA form
 * download, keyed to CurrentDate.
 */
using System;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Essentials;
using DaltaLio.Helpers.Utilities;
using DaltaLio.Helpers;
using DaltaLio.Repository.HR;
using DaltaLio.ViewModels.Common;
using DaltaLio.Models.HR.Payroll;
using DaltaLio.CustomRenderer;

namespace DaltaLio.ViewModels.HR.Payroll
{
    public class PayoutViewModel : BaseViewModel
    {
        private readonly PayrollRepository payrollRepository;
        public Action<string> ShowNoPermission;

        #region UI Logic Methods
        /// <summary>
        /// The command parameter is cast to string, so it must be a string or null; the titles it
        /// acts on are the cases in ToggleVisibility.
        /// </summary>
        public ICommand ToggleBreakdownExpandCommand => new Command((itemTitle) => ToggleVisibility((string)itemTitle));
        public ICommand LoadPrevMonthCommand => new Command(LoadPrevMonthBreakdown);
        public ICommand LoadNextMonthCommand => new Command(LoadNextMonthBreakdown);
        public ICommand LoadItemsCommand { get; }

        bool _showDownloadButton;
        public bool ShowDownloadButton
        {
            get { return _showDownloadButton; }
            set { SetProperty(ref _showDownloadButton, value); }
        }
        PayoutModel _payoutModel;
        public PayoutModel PayoutModel
        {
            get { return _payoutModel; }
            set { SetProperty(ref _payoutModel, value); }
        }

        private DateTime _currentDate;

        public DateTime CurrentDate
        {
            get { return _currentDate; }
            set {
                // Collapsing every section on each month change means a section opened for one
                // month is not left open over another month's data.
                SetProperty(ref _currentDate, value);
                ResetBreakdown();
                IsRefreshing = true; }
        }

        private bool _showEarningBreakdown;

        public bool ShowEarningBreakdown
        {
            get { return _showEarningBreakdown; }
            set
            {
                SetProperty(ref _showEarningBreakdown, value);
                // When a section opens, its items are copied out, the collection is cleared and
                // the same items are added back in the same order. The bound collection therefore
                // raises change notifications for unchanged contents. Closing a section leaves the
                // items alone. PayoutModel must not be null when this runs with true.
                if (value)
                {
                    var holdingValue = new System.Collections.ObjectModel.ObservableCollection<PayrollItemModel>(PayoutModel.EarningBreakdown);
                    PayoutModel.EarningBreakdown.Clear();
                    PayoutModel.EarningBreakdown.AddRange(holdingValue);
                }
            }
        }
        private bool _showDeductionBreakdown;

        public bool ShowDeductionBreakdown
        {
            get { return _showDeductionBreakdown; }
            set {
                SetProperty(ref _showDeductionBreakdown, value);
                if (value)
                {
                    var holdingValue = new System.Collections.ObjectModel.ObservableCollection<PayrollItemModel>(PayoutModel.DeductionBreakdown);
                    PayoutModel.DeductionBreakdown.Clear();
                    PayoutModel.DeductionBreakdown.AddRange(holdingValue);
                }
            }
        }

        private bool _showEmployerBreakdown;

        public bool ShowEmployerBreakdown
        {
            get { return _showEmployerBreakdown; }
            set {
                SetProperty(ref _showEmployerBreakdown, value);
                if (value)
                {
                    // The employer section is backed by ContributionBreakdown.
                    var holdingValue = new System.Collections.ObjectModel.ObservableCollection<PayrollItemModel>(PayoutModel.ContributionBreakdown);
                    PayoutModel.ContributionBreakdown.Clear();
                    PayoutModel.ContributionBreakdown.AddRange(holdingValue);
                }
            }
        }
        private bool _showOthersBreakdown;

        public bool ShowOthersBreakdown
        {
            get { return _showOthersBreakdown; }
            set {
                SetProperty(ref _showOthersBreakdown, value);
                if (value)
                {
                    var holdingValue = new System.Collections.ObjectModel.ObservableCollection<PayrollItemModel>(PayoutModel.OthersBreakdown);
                    PayoutModel.OthersBreakdown.Clear();
                    PayoutModel.OthersBreakdown.AddRange(holdingValue);
                }
            }
        }
        IFileDownloader downloader = DependencyService.Get<IFileDownloader>();
        #endregion

        public PayoutViewModel()
        {
            payrollRepository = new PayrollRepository();
            LoadItemsCommand = new Command(OnLoadItems);
            PayoutModel = new PayoutModel(); //!To prevent crash
            // CurrentDate is assigned last, after PayoutModel exists, because its setter runs
            // ResetBreakdown and sets IsRefreshing as side effects.
            this.CurrentDate = DateTime.Now;
        }

        #region UI Logic Methods
        void ToggleVisibility(string itemTitle)
        {
            // Unknown titles fall through the switch and change nothing. For a known title, a null
            // or empty breakdown returns early, so a section with no items never opens.
            switch (itemTitle)
            {
                case "Earning":
                    if (PayoutModel.EarningBreakdown is null || PayoutModel.EarningBreakdown.Count == 0)
                        return;

                    ShowEarningBreakdown = !ShowEarningBreakdown;
                    break;
                case "Deduction":
                    if (PayoutModel.DeductionBreakdown is null || PayoutModel.DeductionBreakdown.Count == 0)
                        return;

                    ShowDeductionBreakdown = !ShowDeductionBreakdown;
                    break;
                case "Employer Contribution":
                    if (PayoutModel.ContributionBreakdown is null || PayoutModel.ContributionBreakdown.Count == 0)
                        return;

                    ShowEmployerBreakdown = !ShowEmployerBreakdown;
                    break;
                case "Others":
                    if (PayoutModel.OthersBreakdown is null || PayoutModel.OthersBreakdown.Count == 0)
                        return;

                    ShowOthersBreakdown = !ShowOthersBreakdown;
                    break;
            }
        }

        /// <summary>
        /// Setting a flag to false skips the copy-and-refill in each setter, so this works even
        /// when the breakdowns are empty.
        /// </summary>
        public void ResetBreakdown()
        {
            ShowEarningBreakdown = false;
            ShowDeductionBreakdown = false;
            ShowEmployerBreakdown = false;
            ShowOthersBreakdown = false;
        }
        void LoadPrevMonthBreakdown()
        {
            // AddMonths clamps the day, so stepping back from the 31st lands on the last day of a
            // shorter month, and it keeps the time of day.
            this.CurrentDate = this.CurrentDate.AddMonths(-1);
        }
        void LoadNextMonthBreakdown()
        {
            this.CurrentDate = this.CurrentDate.AddMonths(1);
        }
        #endregion

        private async void OnLoadItems()
        {
            // This returns only when both flags are set; a call made while only IsFetching is true
            // still goes ahead.
            if (IsFetching && IsRefreshing)
                return;

            IsFetching = true;
            try
            {
                var result = await payrollRepository.GetPayoutBreakdown(this.CurrentDate);
                // On failure the data may be null, so an empty model is used in its place.
                PayoutModel = result.Data ?? new PayoutModel();
                // The button follows Success, not whether Data was present.
                this.ShowDownloadButton = result.Success;
            }
            catch (Exception)
            {
                this.ShowDownloadButton = false;
                // On any exception the view falls back to an empty model with the download button
                // hidden.
                PayoutModel = new PayoutModel();
                // something went wrong
            }
            finally
            {
                IsFetching = false;
                IsRefreshing = false;
            }
        }

        public async void DownloadPayslip()
        {
            if (IsBusy)
                return;

            IsBusy = true;
            int attachementDownloadId = DownloadFileHelper.GetIDForDownloadNotif();
            try
            {
                var storageStatus = await Permissions.RequestAsync<Permissions.StorageWrite>();
                if (storageStatus is PermissionStatus.Granted)
                {
                    // The time part comes from CurrentDate, not from the clock at download time,
                    // and AddMonths keeps the time of day taken from DateTime.Now in the
                    // constructor. For March at 9:05:07 this gives Payslip-3-<year>_957.pdf.
                    var fileName = "Payslip-" + CurrentDate.Month.ToString() + "-" + CurrentDate.Year.ToString() + "_" + CurrentDate.TimeOfDay.Hours.ToString()+ CurrentDate.TimeOfDay.Minutes.ToString()+ CurrentDate.TimeOfDay.Seconds.ToString() + ".pdf";

                    DownloadFileHelper.ShowProgress(fileName, attachementDownloadId);

                    var response = await payrollRepository.DownloadPayslip(CurrentDate);
                    // Unlike the EA form, a successful response with null Data is also treated as
                    // a failure and cancels the notification with the response message.
                    if (response.Success && response.Data != null)
                    {
                        DownloadFileHelper.DownloadFile(response.Data, fileName, attachementDownloadId);
                    }
                    else
                    {
                        DownloadFileHelper.CancelDownloadFile(attachementDownloadId, response.Message);
                    }
                }
                else
                {
                    ShowNoPermission.Invoke("App needs permission to download files");
                }
            }
            catch (Exception e)
            {
                DownloadFileHelper.CancelDownloadFile(attachementDownloadId, e.Message);
            }
            finally
            {
                // All three flags are cleared, so a payslip download also ends any IsFetching or
                // IsRefreshing state left by OnLoadItems.
                IsFetching = false;
                IsRefreshing = false;
                IsBusy = false;
            }
        }
    }
}
