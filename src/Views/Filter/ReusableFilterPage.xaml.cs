/*
 * Shows a modal list of filter items, lets the user pick one or several through the view model,
 * and on confirmation hands the result to the caller through the public callbacks before closing
 * itself. The caller sets the callbacks before the user confirms; closing through the close button
 * invokes neither.
 */
using System;
using System.Linq;
using DaltaLio.CustomRenderer;
using DaltaLio.Models.Filter;
using DaltaLio.ViewModels.Filter;
using System.Collections.ObjectModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DaltaLio.Views.Filter
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ReusableFilterPage : ContentPage
    {
        public Action<FilterModel> UpdateSelectedItem;
        public Action<ObservableCollection<FilterModel>> UpdateSelectedFilters;

        private ReusableFilterViewModel vm;
        private bool IsMultipleSelection;
        private bool AllowEmptySelection;
        public ReusableFilterPage(ObservableCollection<FilterModel> FilterItems, string FilterTitle="Filter", bool IsMultipleSelection = false, bool AllowEmptySelection = false, bool EnableSearching = false)
        {
            InitializeComponent();

            string title = "";
            // The parameter default covers only an omitted argument, so an explicit null or empty
            // title also falls back to "Filter" here.
            if (FilterTitle == null || FilterTitle.Length==0)
            {
                title = "Filter";
            }
            else
            {
                title = FilterTitle;
            }

            BindingContext = vm = new ReusableFilterViewModel(FilterItems, title, IsMultipleSelection, EnableSearching);
            this.IsMultipleSelection = IsMultipleSelection;
            this.AllowEmptySelection = AllowEmptySelection;

            // The confirm button's Clicked handler runs the same confirmation logic.
            CTABtns.SinglePrimaryBtn.Clicked += (sender, args) => OnOkBtnTapped(sender, args);
        }

        private void OnItemTapped(object sender, ItemTappedEventArgs e)
        {
            // Selection state lives in the view model; clearing the list's SelectedItem drops the
            // row highlight so state is shown only through the bound items.
            vm.UpdateSelectedItems(e.Item as FilterModel);
            (sender as ListView).SelectedItem = null;
        }
      
        private async void OnCloseBtnTapped(object sender, EventArgs args)
        {
            try
            {
                // Any failure while popping is swallowed.
                await Navigation.PopModalAsync(false);
            }
            catch(Exception exc) { }
          
        }

        private async void OnOkBtnTapped(object sender, EventArgs args)
        {
            if (IsMultipleSelection)
            {
                // The whole collection is passed, not only the selected items, so the caller reads
                // IsSelected on each.
                UpdateSelectedFilters?.Invoke(vm.SearchedFilterItems);
            }
            else
            {
                if (vm.HasSelectedItem || AllowEmptySelection)
                {
                    if (UpdateSelectedItem != null)
                    {
                        if (vm.HasSelectedItem)
                        {
                            UpdateSelectedItem.Invoke(vm.SearchedFilterItems.Where(p => p.IsSelected).First());
                        }
                        else
                        {
                            // With empty selection allowed and nothing picked, the caller receives
                            // an item with empty key and title.
                            UpdateSelectedItem.Invoke(new FilterModel { FilterKey = "", FilterTitle = ""});
                        }
                    }
                }
                else
                {
                    await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("No Selected Filter", "Please select at least one item", "OK");
                    // Returning here keeps the page open until something is selected.
                    return;
                }
            }

            await Navigation.PopModalAsync(false);
        }
    }
}
