/*
 * Loads the relief staff list once and filters it on the client. OnLoadItems fetches from
 * LeaveRepository, keeps a flat copy in OrgininalEmployees, and fills Employees with the same
 * people sorted by name and grouped by upper-cased first letter. Search filters the flat copy by
 * case-insensitive substring, regroups the matches and rebuilds Employees on the main thread. The
 * SearchString setter runs Search on every change. Hiding the search box clears the text, which
 * brings back the full list. ItemCount holds the number of people loaded or matched, never the
 * number of groups.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using DaltaLio.Helpers;
using DaltaLio.Models.Common;
using DaltaLio.Models.Dtos;
using Xamarin.Forms;
using System.Windows.Input;
using MvvmHelpers;
using DaltaLio.ViewModels.Common;
using BaseViewModel = DaltaLio.ViewModels.Common.BaseViewModel;
using DaltaLio.Repository.HR;

namespace DaltaLio.ViewModels.General.Workforce
{
    public class ReliefStaffListSelectionViewModel : BaseViewModel
    {
        private readonly LeaveRepository leaveRepository;
        public ObservableCollection<Grouping<string, EmployeeDetailsModel>> Employees { get; set; } = new ObservableCollection<Grouping<string, EmployeeDetailsModel>>();
        public ObservableCollection<EmployeeDetailsModel> OrgininalEmployees { get; set; } = new ObservableCollection<EmployeeDetailsModel>();

        public ICommand LoadItemsCommand { get; }
        public ICommand LoadMoreItemsCommand { get; }
        public ICommand ShowHideSearchCommand { get; }
        public ICommand ClearSearchCommand { get; }

        public string _searchString;
        public string SearchString
        {
            get => _searchString;
            set
            {
                // Search runs on every change, including each keystroke, and it calls ToLower on
                // the key, so it expects a non-null string.
                SetProperty(ref _searchString, value, nameof(SearchString));
                Search(_searchString);
                // This is true only when the text is neither null nor empty.
                ShowRecordsFound = _searchString != null && _searchString != "";
            }
        }

        public bool _isSearching;
        public bool IsSearching
        {
            get => _isSearching;
            set => SetProperty(ref _isSearching, value);
        }

        public bool _showRecordsFound;
        public bool ShowRecordsFound
        {
            get => _showRecordsFound;
            set => SetProperty(ref _showRecordsFound, value);
        }

        private int itemCount;
        public int ItemCount
        {
            get => itemCount;
            set => SetProperty(ref itemCount, value, nameof(ItemCount));
        }

        public ReliefStaffListSelectionViewModel()
        {
            leaveRepository = new LeaveRepository();
            LoadItemsCommand = new Command(OnLoadItems);
            ShowHideSearchCommand = new Command(ShowHideSearch);
            ClearSearchCommand = new Command(ClearSearch);
            // IsRefreshing starts true and is cleared when the first load finishes.
            IsRefreshing = true;
        }


        private void ClearSearch()
        {
            // An empty key is contained in every name, so clearing the search shows all loaded
            // employees again.
            SearchString = "";
        }

        private void ShowHideSearch()
        {
            IsSearching = !IsSearching;
            // Hiding the search box also resets the text, so the list never stays filtered while
            // the box is hidden.
            if (!IsSearching)
            {
                ClearSearch();
            }
        }


        private async void OnLoadItems()
        {
            // It returns early only when both flags are set.
            if (IsFetching && IsRefreshing)
            {
                return;
            }

            IsFetching = true;
            try
            {
                // Both collections are cleared before the await, so old entries are not shown
                // while the fetch is pending.
                Employees.Clear();
                OrgininalEmployees.Clear();
                var response = await leaveRepository.GetEmployeeReliefs();
                // For example, "bob", "Ann" and "alan" are sorted by name, then grouped so that
                // Ann and alan sit under "A" and bob under "B".
                var projectedItems = response.Data
                    .OrderBy(item => item.Name)
                    .GroupBy(item => item.Name[0].ToString().ToUpperInvariant())
                    .Select(itemGroup => new Grouping<string, EmployeeDetailsModel>(itemGroup.Key, itemGroup));

                Employees.AddRange(projectedItems);
                OrgininalEmployees.AddRange(response.Data);
                // This counts people, not groups.
                ItemCount = response.Data.Count;
            }
            catch (Exception)
            {
            }
            finally
            {
                IsFetching = false;
                IsRefreshing = false;
            }
        }

        public void Search(string searchKey)
        {
            // This LINQ query is deferred, so it is evaluated again each time it is enumerated:
            // once in the main-thread loop and again in the Sum below, each time against
            // OrgininalEmployees.
            var projectedItems = OrgininalEmployees.Where(item => item.Name.ToLower().Contains(searchKey.ToLower()))
                .OrderBy(item => item.Name)
                .GroupBy(item => item.Name[0].ToString().ToUpperInvariant())
                .Select(itemGroup => new Grouping<string, EmployeeDetailsModel>(itemGroup.Key, itemGroup));

            // Clears the bound collection in place so the view is notified of the change.
            Employees.Clear();

            // Groups are added on the main thread because Employees is bound to the view. If a
            // group with the same key already exists, items are merged into it; otherwise the
            // group is added.
            Device.BeginInvokeOnMainThread(() =>
            {
                foreach (Grouping<string, EmployeeDetailsModel> items in projectedItems)
                {
                    var currentKey = items.Key;
                    var existingGroup = Employees.Where(e => e.Key == currentKey).FirstOrDefault();
                    if (existingGroup != null)
                        DaltaLio.Helpers.Extensions.AddRange(existingGroup, items);
                    else
                        Employees.Add(items);
                    // This is recomputed after each group is added.
                    IsEmpty = (Employees.Count == 0 ? true : false);
                }
            });

            // For example, the key "an" matching Ann and alan gives 2; this sum may run before the
            // main-thread callback has filled Employees.
            ItemCount = projectedItems.Sum(x => x.Items.Count());
        }
    }
}
