/*
 * Lists resource folders in an infinite list and opens a folder page when one is tapped, guarding
 * against repeated taps with _canNavigate. The filter button asks the view model to load filters,
 * and the view model reports back through GetDataActions, which GetDataResult handles. A Loading
 * result pushes a modal loading page. Any later result pops that page. A Success result then
 * pushes a filter page, whose selection is passed to the view model and shown as the count on the
 * toolbar badge.
 */
using System;
using DaltaLio.Controls.List;
using DaltaLio.Models.General.Resources;
using DaltaLio.Models.Filter;
using DaltaLio.RestApiClient;
using DaltaLio.ViewModels.General.Resources;
using DaltaLio.Views.Filter;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using DaltaLio.Helpers;

namespace DaltaLio.Views.General.Resources
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ResourcesPage : ContentPage
    {
        private readonly ResourcesViewModel vm;
        /// <summary>
        /// Set while a loading page pushed by this page may still be on the modal stack, so it is
        /// popped only then.
        /// </summary>
        private bool isForDismissLoading;
        bool _canNavigate;
        public ResourcesPage(ResourceModel model = null)
        {
            _canNavigate = true;
            InitializeComponent();
            // The id is null when the page is created without a model, and the title is then left
            // unchanged.
            BindingContext = vm = new ResourcesViewModel(model?.Id);
            if (model != null)
            {
                Title = model.Name;
            }
            // Every status the view model reports for a filter load is routed into GetDataResult.
            vm.GetDataActions += (result) =>
            {
                GetDataResult(result);
            };
            SetupInfiniteListview();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // The badge is set on the main thread because it changes toolbar items.
            Device.BeginInvokeOnMainThread(() =>
            {
                ToolbarBadgeHelper.AddBadgeInToolbar(this, vm.FilterNotif);
            });
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Resets the badge to "0" on leaving, and OnAppearing restores it from vm.FilterNotif.
            ToolbarBadgeHelper.AddBadgeInToolbar(this, "0");
        }

        void SetupInfiniteListview()
        {
            CustomInfiniteListRefreshView.Content.BindingContext = vm;
            CustomInfiniteListRefreshView.InfiniteListView.ItemTemplate = new DataTemplate(() =>
            {
                return new ListItems.General.Resources.FolderResourceCell();
            });
            CustomInfiniteListRefreshView.CellItemTapped += (sender, args) =>
            {
                Handle_ItemTapped(sender, args);
            };
        }

        public async void Handle_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            if (_canNavigate)
            {
                _canNavigate = false;
                ResourceModel item = (ResourceModel)e.Item;
                await Navigation.PushAsync(new FolderResourcePage(item));
                _canNavigate = true;
            }
        }

        protected void OnFilterBtnTapped(object sender, EventArgs e)
        {
            vm.OnLoadFilters();
        }

        public async void OnShowLoadingAsync()
        {
            isForDismissLoading = true;
            await Navigation.PushModalAsync(new LoadingIndicatorPage(), false);
        }

        public async void OnDismissLoadingAsync()
        {
            // Any exception from the pop is caught and ignored, so a failed dismiss does not end
            // the app.
            try
            {
                isForDismissLoading = false;
                await Navigation.PopModalAsync(false);
            }
            catch (Exception)
            {
            }
        }

        private async void GetDataResult(ResourceClient<object> result)
        {
            // A non-Loading status means the request has finished, so the loading page is removed
            // before any filter page is shown.
            if (isForDismissLoading && result.RequestStatus != RequestStatus.Loading)
            {
                OnDismissLoadingAsync();
            }
            switch (result.RequestStatus)
            {
                case RequestStatus.Success:
                    var reusableFilerPage = new ReusableFilterPage(vm.SelectedResourceFilters, "", true, false, false);
                    reusableFilerPage.UpdateSelectedFilters += (selectedFilters) =>
                    {
                        // The view model applies the new selection first, so the badge reads the
                        // updated FilterNotif.
                        vm.OnFilterChange(selectedFilters);
                        ToolbarBadgeHelper.AddBadgeInToolbar(this, vm.FilterNotif);
                    };
                    await Navigation.PushModalAsync(reusableFilerPage, false);
                    break;
                case RequestStatus.Loading:
                    OnShowLoadingAsync();
                    break;
            }
        }
    }
}
