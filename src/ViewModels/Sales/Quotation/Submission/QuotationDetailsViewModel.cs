/*
 * Shows one quotation and carries out the actions a user can take on it: submitting a draft,
 * deleting it, checking its status, and approving or rejecting it. The constructor takes any
 * quotation passed in the route tag and sets IsRefreshing. The LoadItemDetails override fetches
 * the quotation by the route's DetailId and caches each distinct version it sees. It then calls
 * SetupDataFromQuoModel, which derives the labels, visibility flags, the More Options menu and the
 * summary boxes from the loaded model. ProcessRequest sends the chosen action to
 * QuotationRepository, broadcasts the change through MessagingCenter, and sets IsRefreshing again.
 */
using DaltaLio.Helpers;
using DaltaLio.Helpers.Enums;
using DaltaLio.Models.Common;
using DaltaLio.Models.Dtos;
using DaltaLio.Models.Sales;
using DaltaLio.Models.Sales.Quotation;
using DaltaLio.Models.Sales.SalesOrder;
using DaltaLio.Models.Sales.SalesOrder.CreateSalesOrder;
using DaltaLio.Repository.Sales;
using DaltaLio.RestApiClient;
using DaltaLio.ViewModels.Common;
using DaltaLio.Views.Common;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace DaltaLio.ViewModels.Sales.Quotation.Submission
{
    public class QuotationDetailsViewModel : SaleDetailViewModel
    {
        private readonly QuotationRepository _quotationRepository;

        public ObservableCollection<SalesOrderItemModel> SalesItems { get; set; }
        public ObservableCollection<KeyValueItemModel> ApprovalDetails { get; set; }

        /// <summary>
        /// The expression body builds a new Command each time the property is read, and every
        /// instance submits the current quotation.
        /// </summary>
        public ICommand SubmitApplicationCommand => new Command<object>(async (x) =>
        {
            await SubmitRequest(DetailActionEnum.SUBMIT);
        });

        private string _SOcurrency;
        public string SOCurrency
        {
            get => _SOcurrency;
            set => SetProperty(ref _SOcurrency, value);
        }

        private QuotationModel _quotationModel;
        public QuotationModel QuotationModel
        {
            get => _quotationModel;
            set => SetProperty(ref _quotationModel, value);
        }

        private string _headerDescription;
        public string HeaderDescription
        {
            get => _headerDescription;
            set => SetProperty(ref _headerDescription, value);
        }

        private string _superiorComments;
        public string SuperiorComments
        {
            get => _superiorComments;
            set => SetProperty(ref _superiorComments, value);
        }

        private string _approvalByDescription = "";
        public string ApprovalByDescription
        {
            get => _approvalByDescription;
            set => SetProperty(ref _approvalByDescription, value);
        }

        private string _approvalOnDescription = "";
        public string ApprovalOnDescription
        {
            get => _approvalOnDescription;
            set => SetProperty(ref _approvalOnDescription, value);
        }

        private bool _isSubmitButtonShown;
        public bool IsSubmitButtonShown
        {
            get => _isSubmitButtonShown;
            set => SetProperty(ref _isSubmitButtonShown, value);
        }

        private bool _showStatus;
        public bool ShowStatus 
        {
            get => _showStatus;
            set => SetProperty(ref _showStatus, value);
        }
        /// <summary>
        /// Holds the list of versions the user can pick from, and it stays empty until at least two
        /// distinct versions have been loaded.
        /// </summary>
        private ObservableCollection<decimal> _versions;
        public ObservableCollection<decimal> Versions
        {
            get => _versions;
            set => SetProperty(ref _versions, value);
        }

        private decimal _selectedVersion;
        public decimal SelectedVersion
        {
            get => _selectedVersion;
            // A user pick closes the version list and sets IsRefreshing. Code that only needs to
            // record the loaded version writes the backing field directly, so these side effects
            // don't run.
            set
            {
                SetProperty(ref _selectedVersion, value);
                IsToolbarAvailable = !IsForApproval;
                ShowVersionList = false;
                IsRefreshing = true;
            }
        }

        private ObservableCollection<QuotationModel> _quotationModelItems;
        public ObservableCollection<QuotationModel> QuotationModelItems
        {
            get => _quotationModelItems;
            set => SetProperty(ref _quotationModelItems, value);
        }


        private bool _showVersionIndicator;
        public bool ShowVersionIndicator
        {
            get => _showVersionIndicator;
            set => SetProperty(ref _showVersionIndicator, value);
        }

        private bool _showVersionList = false;
        public bool ShowVersionList
        {
            get => _showVersionList;
            set => SetProperty(ref _showVersionList, value);
        }

        private bool _hasMultipleVersions;
        public bool HasMultipleVersions
        {
            get => _hasMultipleVersions;
            set => SetProperty(ref _hasMultipleVersions, value);
        }

        /// <summary>
        /// Any quotation in the route tag is shown at once. LoadItemDetails replaces it with the
        /// copy fetched from the repository.
        /// </summary>
        public QuotationDetailsViewModel(DetailApprovalRouteModel routeModel)
        {
            _routeModel = routeModel;
            if (_routeModel.Tag != null)
                QuotationModel = (QuotationModel)_routeModel.Tag;

            _quotationRepository = new QuotationRepository();

            // The caches must exist before LoadItemDetails runs, because it calls All on
            // QuotationModelItems and reads Versions.Count.
            SetupDemoModels();
            IsRefreshing = true;
        }

        private void SetupDataFromQuoModel()
        {
            // Every status other than APPROVED gets the "Rejected" wording, including drafts and
            // pending quotations.
            ApprovalOnDescription = QuotationModel.StatusCode == StatusEnum.ApprovalStatusEnum.APPROVED ? "Approved On" : "Rejected On";
            ApprovalByDescription = QuotationModel.StatusCode == StatusEnum.ApprovalStatusEnum.APPROVED ? "Approved By" : "Rejected By";

            ShowVersionIndicator = (Versions.Count > 1 && (QuotationModel.StatusCode != StatusEnum.ApprovalStatusEnum.DRAFT));
            HasMultipleVersions = Versions.Count > 1 && !IsForApproval;
            // The submit button appears only for drafts, and only when the page isn't being viewed
            // as an approver.
            IsSubmitButtonShown = (!IsForApproval && QuotationModel.Status == StatusEnum.GetApprovalStatusCode(StatusEnum.ApprovalStatusEnum.DRAFT));

            // The business partner's currency takes precedence, and the quotation's own currency
            // is used only when no partner details are attached.
            SOCurrency = QuotationModel.BpDetails == null ? QuotationModel.Currency : QuotationModel.BpDetails.Currency;

            // Draft lines get a null open quantity, while every other status gets zero.
            if (QuotationModel.StatusCode == StatusEnum.ApprovalStatusEnum.DRAFT)
            {
                QuotationModel.DocItems.ForEach((p) => p.OpenQty = null);
            }
            else
            {
                QuotationModel.DocItems.ForEach((p) => p.OpenQty = new decimal());
            }

            SetupMoreOptionsMenu();
            SetupBoxItems();
        }

        private void SetupBoxItems()
        {
            // A third box for the document status is added only for approved quotations whose
            // document status isn't NULL. ShowStatus hides the separate status display in that
            // case.
            bool isShowDocStatus = QuotationModel != null && QuotationModel.StatusCode == StatusEnum.ApprovalStatusEnum.APPROVED && QuotationModel.DocStatusCode != DocStatusEnum.DocumentStatusEnum.NULL;

            SalesBoxCount = isShowDocStatus ? 3 : 2;
            ShowStatus = !isShowDocStatus;

            if(isShowDocStatus)
            {
                FirstBoxItem = SalesDetailBoxItem.DocStatus(DocStatusEnum.GetDocStatusDescription(QuotationModel.DocStatusCode).ToUpper());
                SecondBoxItem = SalesDetailBoxItem.DocDate(QuotationModel?.DocDate);
                ThirdBoxItem = SalesDetailBoxItem.TotalAmount(QuotationModel?.TotalAmount, QuotationModel?.Currency, "Total Amount");
                return;
            }

            FirstBoxItem = SalesDetailBoxItem.DocDate(QuotationModel?.DocDate);
            SecondBoxItem = SalesDetailBoxItem.TotalAmount(QuotationModel?.TotalAmount, QuotationModel?.Currency, "Total Amount");
        }

        private void SetupMoreOptionsMenu()
        {
            // This is true when several versions are cached and the selected one is the newest. It
            // is also true when the version list is empty, the quotation is not a draft and its
            // document is OPEN. Versions is never left with exactly one entry, so the second
            // clause covers the single-version case.
            bool isMostLatestApproved = (Versions.Count > 1 && SelectedVersion == Versions.Last()) 
                || (Versions.Count == 0 && QuotationModel.StatusCode != StatusEnum.ApprovalStatusEnum.DRAFT && QuotationModel.DocStatusCode == DocStatusEnum.DocumentStatusEnum.OPEN);

            var moreMenus = new List<NavigationMenuEnum.MoreOptionsKeyEnum>();

            // For example, a single-version draft fails isMostLatestApproved, so it gets only EDIT
            // and DELETE, and the menu width is 120.
            if (isMostLatestApproved || QuotationModel.StatusCode != StatusEnum.ApprovalStatusEnum.DRAFT)
                moreMenus.Add(NavigationMenuEnum.MoreOptionsKeyEnum.DUPLICATE);

            if (isMostLatestApproved)
                moreMenus.Add(NavigationMenuEnum.MoreOptionsKeyEnum.COPY_TO_SALES_ORDER);

            if (isMostLatestApproved || QuotationModel.DocStatusCode == DocStatusEnum.DocumentStatusEnum.CLOSED)
                moreMenus.Add(NavigationMenuEnum.MoreOptionsKeyEnum.SEND_E_QUOTATION);

            if (isMostLatestApproved || QuotationModel.StatusCode == StatusEnum.ApprovalStatusEnum.DRAFT)
                moreMenus.Add(NavigationMenuEnum.MoreOptionsKeyEnum.EDIT);

            if (QuotationModel.StatusCode == StatusEnum.ApprovalStatusEnum.DRAFT || QuotationModel.StatusCode == StatusEnum.ApprovalStatusEnum.REJECTED)
                moreMenus.Add(NavigationMenuEnum.MoreOptionsKeyEnum.DELETE);

            if (isMostLatestApproved)
                moreMenus.Add(NavigationMenuEnum.MoreOptionsKeyEnum.CLOSE_QUOTATION);


            UpdateMenus(moreMenus);
            MenuWidth = isMostLatestApproved ? 200 : 120;
        }

        protected override async Task LoadItemDetails()
        {
            IsToolbarAvailable = false;
            // IsToolbarAvailable is switched off during the fetch and switched on again at the
            // end.
            var response = await _quotationRepository.GetQuotationDetails(_routeModel.DetailId);
            QuotationModel = response.Data;
            QuotationModel.UserInputDiscount = response.Data.DiscountAmount;
            QuotationModel.SetupTemporaryBPInfo();

            // Each version the page loads is kept; once there are several they can be compared.
            if (QuotationModelItems.All(q => q.Version != QuotationModel.Version))
            {
                QuotationModelItems.Add(QuotationModel);
                Versions = new ObservableCollection<decimal>(QuotationModelItems.Count > 1 ? QuotationModelItems.Select(q => q.Version) : new decimal[0]);
            }
            // This writes the backing field so the SelectedVersion setter's side effects don't
            // run. Otherwise they would set IsRefreshing again in the middle of a load.
            SetProperty(ref _selectedVersion, QuotationModel.Version, nameof(SelectedVersion));

            Remarks = "";
            IsApprovalProgressShown = (QuotationModel.Status != StatusEnum.GetApprovalStatusCode(StatusEnum.ApprovalStatusEnum.DRAFT));
            ApprovalDetailsModel = QuotationModel.GetApprovalDetails(false);
            SetupDataFromQuoModel();
            // A BP number appears on a second line only when business-partner details are present.
            string cardCodeSuffix = QuotationModel == null || QuotationModel.BpDetails == null ? "" : $"\n(BP#{QuotationModel.BpDetails.CardCode})";
            HeaderDescription = QuotationModel == null ? "" : QuotationModel.CardName + cardCodeSuffix;
            IsToolbarAvailable = _routeModel.IsDefaultRoute && QuotationModel != null;
            // Approval mode needs both the route flag and the loaded quotation naming the
            // logged-in user as a current approver.
            IsForApproval = _routeModel.IsForApproval && QuotationModel.IsForCurrentUserApproval(_loggedInId);
            IsToolbarAvailable = _routeModel.IsDefaultRoute;
        }

        public async void OnDeleteApplication()
        {
            // Returning early while busy keeps repeated taps from starting a second request.
            if (IsBusy) return;
            await SubmitRunner(ProcessRequest(DetailActionEnum.DELETE), false);
        }

        /// <summary>
        /// CHECK_STATUS matches no case in ProcessRequest, so it runs only the shared steps that
        /// follow the switch.
        /// </summary>
        public async void OnCheckDocStatus()
        {
            if (IsBusy) return;
            await SubmitRunner(ProcessRequest(DetailActionEnum.CHECK_STATUS), false);
        }

        protected override async Task<string> ProcessRequest(DetailActionEnum action)
        {
            string messageResponse = "";
            switch (action)
            {
                // Delete returns straight away, so the shared approval broadcast and IsRefreshing
                // below are skipped for it.
                case DetailActionEnum.DELETE:
                    var deleteResponse = await _quotationRepository.DeleteQuotation(_routeModel.DetailId);
                    MessagingCenter.Send<BaseViewModel, QuotationModel>(this, "DeleteQuoDetailChanges", new QuotationModel { Id = _routeModel.DetailId });
                    SubmitActions(ResourceClient<object>.Success("delete", deleteResponse.Data));

                    return "";
                case DetailActionEnum.SUBMIT:
                    // The quotation's ValidUntil becomes the application's DocDueDate. Listeners
                    // receive a new model built from the submit response.
                    var submitResponse = await _quotationRepository.SubmitDraftQuotation(_routeModel.DetailId, new SalesOrderApplicationModel(QuotationModel) { DocDueDate = QuotationModel.ValidUntil });

                    MessagingCenter.Send<BaseViewModel, QuotationModel>(this, "UpdateQuoDetailChanges", new QuotationModel(submitResponse.Data));

                    messageResponse = submitResponse.Message;
                    break;
                case DetailActionEnum.APPROVE:
                    // Approve and reject act on the route's ApprovalId rather than on DetailId,
                    // and they send the user's Remarks with the call.
                    messageResponse = (await _quotationRepository.ApproveApplication(_routeModel.ApprovalId, Remarks)).Message;
                    break;
                case DetailActionEnum.REJECT:
                    messageResponse = (await _quotationRepository.RejectApplication(_routeModel.ApprovalId, Remarks)).Message;
                    break;
            }

            // Every action except submit ends approval mode and tells listeners, keyed by
            // ApprovalId, that the approval changed.
            if (action != DetailActionEnum.SUBMIT){
                IsForApproval = false;
                MessagingCenter.Send<BaseViewModel, string>(this, "UpdateQuoApprovalDetailChanges", _routeModel.ApprovalId);
            }

            IsRefreshing = true;

            return messageResponse;
        }

        private void SetupDemoModels()
        {
            Versions = new ObservableCollection<decimal>();
            QuotationModelItems = new ObservableCollection<QuotationModel>();
        }
    }
}
