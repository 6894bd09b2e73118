/*
 * Shows the in-stock rows for one stock item, built locally from the StockItemModel passed in. It
 * follows the same pattern as the committed-stock view: the constructor sets IsRefreshing, and
 * LoadItemsCommand clears and refills the list.
 */
using DaltaLio.Helpers;
using DaltaLio.Repository.Sales;
using DaltaLio.ViewModels.Common;
using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Windows.Input;
using Xamarin.Forms;
using DaltaLio.Models.Dtos;
using DaltaLio.Models.Sales.StockAlert;

namespace DaltaLio.ViewModels.Sales.StockAlert
{
    public class InStockViewModel : BaseViewModel
    {
        public ObservableCollection<InStockModel> InStockDetailsItem { get; set; }

        private StockItemModel stockItemModel;
        public StockItemModel StockItemModel
        {
            get => stockItemModel;
            set => SetProperty(ref stockItemModel, value);
        }

        public ICommand LoadItemsCommand { get; }
        public InStockViewModel(StockItemModel stockItemModel)
        {
            StockItemModel = stockItemModel;
            InStockDetailsItem = new ObservableCollection<InStockModel>();
            LoadItemsCommand = new Command(OnLoadItems);
            IsRefreshing = true;
        }

        private void OnLoadItems()
        {
            if (IsFetching)
            {
                return;
            }
            IsFetching = true;
            try
            {
                InStockDetailsItem.Clear();
                InStockDetailsItem.AddRange(StockItemModel.GetInStockItems());
                // Raises a change for the collection property as well as the collection's own
                // change events.
                OnPropertyChanged(nameof(InStockDetailsItem));
            }
            catch (Exception)
            {
            }
            IsFetching = false;
            IsRefreshing = false;
        }
    }
}
