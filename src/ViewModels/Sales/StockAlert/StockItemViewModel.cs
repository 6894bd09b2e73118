/*
 * Shows one stock alert's per-warehouse stock, a totals row and detail rows. The constructor fills
 * the detail rows from the model it is given, so they appear before any fetch. LoadItemsCommand
 * then refetches the alert by ItemCode and rebuilds all three displays from the result.
 */
using DaltaLio.Helpers;
using DaltaLio.Repository.Sales;
using DaltaLio.ViewModels.Common;
using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Windows.Input;
using Xamarin.Forms;
using DaltaLio.Models.Sales.StockAlert;

namespace DaltaLio.ViewModels.Sales.StockAlert
{
    public class StockItemViewModel : BaseViewModel
    {
        private readonly StockAlertRepository _stockAlertRepository;
        public ObservableCollection<StockItemModel> StockItems { get; set; }
        public ObservableCollection<StockAlertDetailsModel> StockAlertDetailsItem { get; set; }

        private StockAlertModel stockAlertModel;
        public StockAlertModel StockAlertModel
        {
            get => stockAlertModel;
            set => SetProperty(ref stockAlertModel, value);
        }

        private StockItemModel totalStockItemModel;
        public StockItemModel TotalStockItemModel
        {
            get => totalStockItemModel;
            set => SetProperty(ref totalStockItemModel, value);
        }

        public ICommand LoadItemsCommand { get; }
        public StockItemViewModel(StockAlertModel stockAlert)
        {
            _stockAlertRepository = new StockAlertRepository();

            StockItems = new ObservableCollection<StockItemModel>();
            StockAlertDetailsItem = new ObservableCollection<StockAlertDetailsModel>();
            LoadItemsCommand = new Command(OnLoadItems);
            StockAlertModel = stockAlert;
            StockAlertDetailsItem.AddRange(StockAlertModel.GetStockDetails());
            IsRefreshing = true;
        }

        /// <summary>
        /// Being async void, this method's exceptions can't reach the caller. The catch block keeps
        /// them from escaping the awaited fetch.
        /// </summary>
        private async void OnLoadItems()
        {
            if (IsFetching)
            {
                return;
            }
            IsFetching = true;
            try
            {
                // On success the fetched model replaces the current one. On failure
                // StockAlertModel keeps its previous value.
                StockAlertModel = (await _stockAlertRepository.GetStockDetails(StockAlertModel.ItemCode)).Data;
            }
            catch (Exception)
            {

            }
            finally
            {
                // The finally block rebuilds the lists even after a failed fetch, using whichever
                // model is current.
                IsFetching = false;
                IsRefreshing = false;

                StockItems.Clear();
                StockItems.AddRange(StockAlertModel.WareHouseDetails);
                TotalStockItemModel = StockAlertModel.GetTotalStockItems();
                StockAlertDetailsItem.Clear();
                StockAlertDetailsItem.AddRange(StockAlertModel.GetStockDetails());
            }
        }
    }
}
