/*
 * Loads claim summary categories once, on construction, and drives a two-level Category/Type
 * dropdown from them. Choosing a category through SelectedClaimCategoryModel rebuilds the type
 * list and the second dropdown, then picks the first type. Choosing a type writes its title to the
 * dropdown and rebuilds ClaimSummaryItems, the rows for the summary table. Both selection setters
 * write to DropdownViewModel, so the constructor creates it before running the load command.
 */
using DaltaLio.ViewModels.Filter;
using DaltaLio.Models.HR.Leave;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using DaltaLio.Repository.HR;
using DaltaLio.Models.Dtos;
using System.Windows.Input;
using Xamarin.Forms;
using DaltaLio.Models.HR.Claim;
using DaltaLio.Helpers;

namespace DaltaLio.ViewModels.HR.Claim
{
   public class ClaimSummaryViewModel : Common.BaseViewModel
    {
        public readonly ClaimRepository claimRepository;
        #region Observable Variables
        private DropdownFilterViewModel _dropdownViewModel;
        public DropdownFilterViewModel DropdownViewModel { get => _dropdownViewModel; set => SetProperty(ref _dropdownViewModel, value); }
        private ObservableCollection<ClaimSummaryCategoryModel> _claimCategoryModelArr;
        public ObservableCollection<ClaimSummaryCategoryModel> ClaimCategoryModelArr { get => _claimCategoryModelArr; set => SetProperty(ref _claimCategoryModelArr, value); }
        private ClaimSummaryCategoryModel _selectedClaimCategoryModel;
        /// <summary>
        /// Setting a category cascades in order: dropdown label, type list copied from the
        /// category's ClaimTypeList, second dropdown options, then selection of the first type,
        /// which in turn fills ClaimSummaryItems. The setter reads value.FilterTitle, so it expects
        /// a non-null category.
        /// </summary>
        public ClaimSummaryCategoryModel SelectedClaimCategoryModel { get => _selectedClaimCategoryModel; set { SetProperty(ref _selectedClaimCategoryModel, value); DropdownViewModel.SelectedOption = value.FilterTitle; ClaimTypesModelArr = new ObservableCollection<ClaimSummaryTypeModel>(SelectedClaimCategoryModel.ClaimTypeList); 
                // GroupBy on ClaimName followed by First keeps one option per name, so two types
                // both named "Travel" give a single dropdown entry while ClaimTypesModelArr still
                // holds both.
                DropdownViewModel.SecondDropdownOptions = new ObservableCollection<Models.Filter.FilterModel>(
                ClaimTypesModelArr.GroupBy(x => x.ClaimName).Select(x => x.First())); 
                // A type is chosen only when the category has at least one; with an empty list the
                // previous type and summary rows stay as they were.
                if (ClaimTypesModelArr.Count > 0) { SelectedClaimTypeModel = ClaimTypesModelArr[0]; } } }
        private ObservableCollection<ClaimSummaryTypeModel> _claimTypesModelArr;
        public ObservableCollection<ClaimSummaryTypeModel> ClaimTypesModelArr { get => _claimTypesModelArr; set => SetProperty(ref _claimTypesModelArr, value); }
        private ClaimSummaryTypeModel _selectedClaimTypeModel;
        public ClaimSummaryTypeModel SelectedClaimTypeModel { get => _selectedClaimTypeModel; set { SetProperty(ref _selectedClaimTypeModel, value); DropdownViewModel.SecondSelectedOption = value.FilterTitle; ClaimSummaryItems = SelectedClaimTypeModel.GetSummaryTableFields(); } }
        private List<Models.Common.SummaryListItemModel> _claimSummaryItems;
        public List<Models.Common.SummaryListItemModel> ClaimSummaryItems { get => _claimSummaryItems; set => SetProperty(ref _claimSummaryItems, value); }
        #endregion
        public ICommand LoadItemsCommand { get; }

        /// <summary>
        /// Titles both dropdowns and creates the empty collections before executing
        /// LoadItemsCommand, so loading starts as soon as the view model is constructed.
        /// </summary>
        public ClaimSummaryViewModel()
        {
            claimRepository = new ClaimRepository();
            DropdownViewModel = new DropdownFilterViewModel();
            DropdownViewModel.DropdownTitle = "Category";
            DropdownViewModel.SecondDropdownTitle = "Type";
            ClaimCategoryModelArr = new ObservableCollection<ClaimSummaryCategoryModel>();
            ClaimTypesModelArr = new ObservableCollection<ClaimSummaryTypeModel>();
            LoadItemsCommand = new Command(OnLoadItems);
            LoadItemsCommand.Execute(null);
        }

        /// <summary>
        /// Runs as async void from the command, with IsRefreshing set for the whole request. The
        /// first category is selected only when none is selected yet, so a later run keeps the
        /// user's current choice.
        /// </summary>
        async void OnLoadItems()
        {
            IsRefreshing = true;
            try
            {
                BaseResponse<List<ClaimSummaryCategoryModel>> claimResponse = await claimRepository.GetClaimSummaryList();
                // A null response leaves early, and the finally block still clears IsRefreshing.
                if (claimResponse == null)
                {
                    return;
                }
                // Distinct depends on how ClaimSummaryCategoryModel defines equality; the same
                // distinct data also fills the dropdown options below.
                ClaimCategoryModelArr.AddRange(claimResponse.Data.Distinct());
                IsEmpty = ClaimCategoryModelArr.Count == 0;
                DropdownViewModel.DropdownOptions.Clear();
                DropdownViewModel.DropdownOptions.AddRange(claimResponse.Data.Distinct());
                if (ClaimCategoryModelArr.Count > 0 && SelectedClaimCategoryModel == null)
                {
                    SelectedClaimCategoryModel = ClaimCategoryModelArr[0];
                }
                
            }
            catch (Exception)
            {
                // Any failure during the request or the cascade marks the view as empty.
                IsEmpty = true;
            }
            finally
            {
                IsRefreshing = false;
            }
        }
    }
}
