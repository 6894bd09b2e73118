/*
 * Adds multi-select to the paged employee list, and the selection persists across pages and
 * reloads. SelectedEmployees holds the chosen employees, matched by Code, while the IsSelected
 * flag on loaded items mirrors it for display. When a page loads, any item whose Code is already
 * selected is marked. ToggleSelectionItem and RemoveAttendee update SelectedEmployees first, then
 * flip the flag on the displayed copy, found through its first-letter group in Employees.
 * HasSelectedEmployees tracks whether the selection is non-empty, and GetSelectedEmployees hands
 * out a copy.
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
using DaltaLio.RestApiClient;
using DaltaLio.Models.Common.Query;
using DaltaLio.Models.Filter;

namespace DaltaLio.ViewModels.General.Workforce
{
    public class EmployeeListSelectionViewModel : EmployeeListPageViewModel
    {
        public ObservableCollection<EmployeeDetailsModel> SelectedEmployees { get; set; }

        bool _hasSelectedEmployees;
        public bool HasSelectedEmployees
        {
            get { return _hasSelectedEmployees; }
            set { SetProperty(ref _hasSelectedEmployees, value); }
        }

        public EmployeeListSelectionViewModel(IList<EmployeeDetailsModel> selectedEmployees)
        {
            SelectedEmployees = new ObservableCollection<EmployeeDetailsModel>();
            // A null list leaves the selection empty and HasSelectedEmployees false.
            if (selectedEmployees != null)
            {
                SelectedEmployees.AddRange(selectedEmployees);
                HasSelectedEmployees = SelectedEmployees.Count > 0;
            }
        }

        public override async void OnLoadMoreItems()
        {
            if (IsFetching)
            {
                return;
            }

            IsFetching = true;
            try
            {
                // Page 1 is a fresh load and clears the list; later pages stop once past the last
                // page. For example, with totalPageCount 3, page 4 returns without a request.
                if (page != 1)
                {
                    if (page > totalPageCount)
                    {
                        IsFetching = false;
                        IsRefreshing = false;
                        return;
                    }
                }
                else
                {
                    Employees.Clear();
                }

                var items = await teamsRepository.GetEmployeeList(GetQueryParams());
                // This restores the checked state for employees picked on earlier pages or in an
                // earlier session.
                items.Results.Where(res => SelectedEmployees.Any(sel => sel.Code == res.Code)).ToList().ForEach(x => { x.IsSelected = true; });

                Employees.AddRange(items.Results);
                totalPageCount = items.PageCount;
                ItemCount = items.RecordCount;
                // The page advances only after a successful fetch, so a failed request retries the
                // same page next time.
                page++;
            }
            catch (Exception)
            {
            }
            finally
            {
                IsFetching = false;
                IsRefreshing = false;
                // ItemCount is the server's record count, not the number of items loaded so far.
                IsEmpty = ItemCount == 0;
            }
        }

        public void ToggleSelectionItem(EmployeeDetailsModel model)
        {
            var stored = SelectedEmployees.FirstOrDefault(x => x.Code == model.Code);
            if (stored != null)
                SelectedEmployees.Remove(stored);
            else
                SelectedEmployees.Add(model);

            RepopulateListWithSelection(model);
        }

        public void RemoveAttendee(EmployeeDetailsModel attendee)
        {
            var storedAttendee = SelectedEmployees.FirstOrDefault(x => x.Code == attendee.Code);
            SelectedEmployees.Remove(storedAttendee);
            RepopulateListWithSelection(attendee);
        }


        private void RepopulateListWithSelection(EmployeeDetailsModel model)
        {
            // Groups are keyed by first letter, so the group is found by comparing its key
            // case-insensitively with the first character of Name (for example, "anna" matches
            // "A"); Name must be non-empty.
            var storedIndexEmployee = Employees.FirstOrDefault(x => x.Key.ToLower() == model.Name[0].ToString().ToLower());
            if (storedIndexEmployee != null && Employees.IndexOf(storedIndexEmployee) >= 0)
            {
                var emp = storedIndexEmployee.FirstOrDefault(x => x.Code == model.Code);
                // The flag is toggled rather than set from SelectedEmployees, so it stays in step
                // only if it matched the selection before the call.
                if (emp != null)
                    emp.IsSelected = !emp.IsSelected;
            }
            HasSelectedEmployees = SelectedEmployees.Count > 0;
        }


        public List<EmployeeDetailsModel> GetSelectedEmployees()
        {
            // A new list is returned so that a caller's changes do not alter the stored selection.
            return new List<EmployeeDetailsModel>(SelectedEmployees);
        }
    }
}
