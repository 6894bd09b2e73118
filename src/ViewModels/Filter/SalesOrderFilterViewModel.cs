/*
 * Backs a sales order filter page with three choices: a sales person, approval statuses and
 * document statuses. The constructor starts loading sales people from the repository without
 * waiting for them. It fills both status lists from FilterModel for the given module, then
 * replaces the selected lists with the caller's earlier choices. The single-item update methods
 * toggle IsSelected on the item whose FilterKey matches, while the collection overloads swap in a
 * whole selected list.
 */
using DaltaLio.Helpers.Enums;
using DaltaLio.Models.Filter;
using DaltaLio.Models.Sales.SalesOrder.Create;
using DaltaLio.Repository.Sales;
using DaltaLio.ViewModels.Common;
using System;
using System.Linq;
using System.Collections.ObjectModel;

namespace DaltaLio.ViewModels.Filter
{
    public class SalesOrderFilterViewModel : BaseViewModel
    {
        readonly SalesOrderRepository _salesOrderRepository;
        private ObservableCollection<FilterModel> _salesPersonItems { get; set; }
        public ObservableCollection<FilterModel> SalesPersonItems
        {
            get { return _salesPersonItems; }
            set
            {
                _salesPersonItems = value;
                OnPropertyChanged("SalesPersonItems");
            }
        }

        private FilterModel _selectedSalesPerson;
        public FilterModel SelectedSalesPerson
        {
            get { return _selectedSalesPerson; }
            set
            {
                _selectedSalesPerson = value;
                OnPropertyChanged("SelectedSalesPerson");
            }
        }

        private ObservableCollection<FilterModel> _statusFilterItems { get; set; }
        public ObservableCollection<FilterModel> StatusFilterItems
        {
            get { return _statusFilterItems; }
            set
            {
                _statusFilterItems = value;
                OnPropertyChanged("StatusFilterItems");
            }
        }

        private ObservableCollection<FilterModel> _selectedStatusFilterItems { get; set; }
        public ObservableCollection<FilterModel> SelectedStatusFilterItems
        {
            get { return _selectedStatusFilterItems; }
            set
            {
                _selectedStatusFilterItems = value;
                OnPropertyChanged("SelectedStatusFilterItems");
            }
        }

        private ObservableCollection<FilterModel> _docStatusFilterItems { get; set; }
        public ObservableCollection<FilterModel> DocStatusFilterItems
        {
            get { return _docStatusFilterItems; }
            set
            {
                _docStatusFilterItems = value;
                OnPropertyChanged("DocStatusFilterItems");
            }
        }

        private ObservableCollection<FilterModel> _selectedDocStatusFilterItems { get; set; }
        public ObservableCollection<FilterModel> SelectedDocStatusFilterItems
        {
            get { return _selectedDocStatusFilterItems; }
            set
            {
                _selectedDocStatusFilterItems = value;
                OnPropertyChanged("SelectedDocStatusFilterItems");
            }
        }

        public SalesOrderFilterViewModel(PageNavigationsEnum.PageModules module, FilterModel salesPerson, ObservableCollection<FilterModel> statuses, ObservableCollection<FilterModel>docItems)
        {
            _salesOrderRepository = new SalesOrderRepository();

            SalesPersonItems = new ObservableCollection<FilterModel>(); 
            // OnGetEmployees is async void, so the constructor returns with SalesPersonItems
            // empty, and the list arrives later through a new assignment.
            OnGetEmployees(salesPerson);

            StatusFilterItems = FilterModel.GetStatusFilters(module);
            SelectedStatusFilterItems = FilterModel.GetStatusFilters(module);
            // Replaces the default selected list with statuses, provided StatusFilterItems is not
            // empty.
            UpdateStatusDataSource(statuses);

            DocStatusFilterItems = FilterModel.GetDocStatusFilters(module);
            SelectedDocStatusFilterItems = FilterModel.GetDocStatusFilters(module);
            UpdateDocDataSource(docItems);
        }

        public void UpdateStatusDataSource(FilterModel selectedFilter)
        {
            // Only the available list is checked for emptiness, but the match is searched for in
            // SelectedStatusFilterItems; selectedFilter must not be null once the list has items.
            if (StatusFilterItems == null || StatusFilterItems.Count == 0) return;
            var filter = SelectedStatusFilterItems.FirstOrDefault(p => p.FilterKey == selectedFilter.FilterKey);
            if (filter != null)
            {
                // Toggles rather than sets, so a second call with the same key clears the
                // selection again.
                filter.IsSelected = !filter.IsSelected;
                OnPropertyChanged("SelectedStatusFilterItems");
            }
        }

        public void UpdateStatusDataSource(ObservableCollection<FilterModel> selectedStatus)
        {
            if (StatusFilterItems == null || StatusFilterItems.Count == 0) return;
            // Assigns the caller's collection itself, not a copy, so later edits through either
            // reference affect both.
            SelectedStatusFilterItems = selectedStatus;
        }

        public void UpdateDocDataSource(FilterModel selectedFilter)
        {
            if (DocStatusFilterItems == null || DocStatusFilterItems.Count == 0) return;
            // Unlike the status overload, the match is searched for in DocStatusFilterItems, and
            // the change is announced for that list.
            var filter = DocStatusFilterItems.Where(p => p.FilterKey == selectedFilter.FilterKey).FirstOrDefault();
            if (filter != null)
            {
                filter.IsSelected = !filter.IsSelected;
                OnPropertyChanged("DocStatusFilterItems");
            }
        }

        public void UpdateDocDataSource(ObservableCollection<FilterModel> selectedDocStatus)
        {
            if (DocStatusFilterItems == null || DocStatusFilterItems.Count == 0) return;
            SelectedDocStatusFilterItems = selectedDocStatus;
        }

        /// <summary>
        /// Any failure in fetching or converting is swallowed, leaving whatever SalesPersonItems
        /// already held and no sales person selected.
        /// </summary>
        public async void OnGetEmployees(FilterModel salesPerson)
        {
            try
            {
                var result = await _salesOrderRepository.GetSalesOrderBPEmployees();
                var tempResult = new ObservableCollection<FilterModel>();

                foreach ((int index, SalesOrderBPEmployeeModel value) body in result.Select((value, index) => (index, value)))
                {
                    // The key is the employee's SlpCode as text, so code 12 becomes "12", and that
                    // text is what the earlier selection's FilterKey is compared with below.
                    var model = FilterModel.ConvertToFilterModel(body.value.SlpCode.ToString() ?? "", body.value.SlpName, false, 0);
                    tempResult.Add(model);
                }
                // Assigning a fresh collection raises PropertyChanged once instead of once per
                // added item.
                SalesPersonItems = tempResult;
                if (salesPerson == null) return;
                // Matching uses FilterKey only, so if the saved sales person no longer appears,
                // nothing is selected.
                var salesPersonDetails = SalesPersonItems.FirstOrDefault(item => salesPerson.FilterKey == item.FilterKey);
                if (salesPersonDetails != null)
                {
                    salesPersonDetails.IsSelected = true;
                    SelectedSalesPerson = salesPersonDetails;
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
