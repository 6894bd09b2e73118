/*
 * Lists the items from DataStore and routes taps and the add action to Shell navigation.
 * LoadItemsCommand refills Items from the store while IsBusy is true. Selecting an item, either
 * through SelectedItem or ItemTapped, opens the detail page with the item's id in the query
 * string.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using DaltaLio.Models.Common;
using DaltaLio.Views;
using DaltaLio.Views.Common;
using Xamarin.Forms;

namespace DaltaLio.ViewModels.Common
{
    public class ItemsViewModel : BaseViewModel
    {
        private Item _selectedItem;

        public ObservableCollection<Item> Items { get; }
        public Command LoadItemsCommand { get; }
        public Command AddItemCommand { get; }
        public Command<Item> ItemTapped { get; }

        public ItemsViewModel()
        {
            Title = "Browse";
            Items = new ObservableCollection<Item>();
            LoadItemsCommand = new Command(async () => await ExecuteLoadItemsCommand());

            ItemTapped = new Command<Item>(OnItemSelected);

            AddItemCommand = new Command(OnAddItem);
        }

        private async Task ExecuteLoadItemsCommand()
        {
            // Items is cleared before the fetch, so a failed fetch leaves the list empty; errors
            // are swallowed and finally always resets IsBusy.
            IsBusy = true;

            try
            {
                Items.Clear();
                var items = await DataStore.GetItemsAsync(true);
                foreach (var item in items)
                {
                    Items.Add(item);
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                IsBusy = false;
            }
        }

        public void OnAppearing()
        {
            IsBusy = true;
            // Clearing the selection lets the same item be selected again later; the setter passes
            // null to OnItemSelected, which ignores it.
            SelectedItem = null;
        }

        public Item SelectedItem
        {
            get => _selectedItem;
            set
            {
                SetProperty(ref _selectedItem, value);
                OnItemSelected(value);
            }
        }

        private async void OnAddItem(object obj)
        {
            await Shell.Current.GoToAsync(nameof(NewItemPage));
        }

        /// <summary>
        /// Builds a route such as ItemDetailPage?ItemId=abc for an item with Id abc;
        /// ItemDetailViewModel picks the value up through its QueryProperty.
        /// </summary>
        private async void OnItemSelected(Item item)
        {
            if (item == null)
                return;

            // This will push the ItemDetailPage onto the navigation stack
            await Shell.Current.GoToAsync($"{nameof(ItemDetailPage)}?{nameof(ItemDetailViewModel.ItemId)}={item.Id}");
        }
    }
}
