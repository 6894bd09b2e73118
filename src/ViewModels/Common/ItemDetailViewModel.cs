/*
 * Loads one Item from DataStore when Shell navigation supplies its id through the ItemId query
 * parameter, and exposes its text and description for binding.
 */
using System;
using DaltaLio.Models.Common;
using Xamarin.Forms;

namespace DaltaLio.ViewModels.Common
{
    [QueryProperty(nameof(ItemId), nameof(ItemId))]
    public class ItemDetailViewModel : BaseViewModel
    {
        private string itemId;
        private string text;
        private string description;
        public string Id { get; set; }

        public string Text
        {
            get => text;
            set => SetProperty(ref text, value);
        }

        public string Description
        {
            get => description;
            set => SetProperty(ref description, value);
        }

        public string ItemId
        {
            get
            {
                return itemId;
            }
            // Setting ItemId starts LoadItemId without awaiting it, so the fields fill in after
            // the setter returns.
            set
            {
                itemId = value;
                LoadItemId(value);
            }
        }

        /// <summary>
        /// Any exception is swallowed, including the one thrown when no item has the id and item is
        /// null, leaving the previous values in place.
        /// </summary>
        public async void LoadItemId(string itemId)
        {
            try
            {
                var item = await DataStore.GetItemAsync(itemId);
                Id = item.Id;
                Text = item.Text;
                Description = item.Description;
            }
            catch (Exception)
            {
            }
        }
    }
}
