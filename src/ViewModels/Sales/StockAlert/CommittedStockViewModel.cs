/*
 * Shows the committed-stock rows for one stock item. These rows come from the StockItemModel
 * passed in, not from a repository call. The constructor sets IsRefreshing, and LoadItemsCommand
 * rebuilds the list.
 */
using DaltaLio.Helpers;
using DaltaLio.Models.Sales.StockAlert;
using DaltaLio.ViewModels.Common;
using System;
using System.Collections.ObjectModel;
using System.Windows.Input;
using Xamarin.Forms;

namespace DaltaLio.ViewModels.Sales.StockAlert
{
    public class CommittedStockViewModel : BaseViewModel
    {
        public ObservableCollection<CommittedStockModel> CommitedStockDetailsItem { get; set; }

        private StockItemModel stockItemModel;
        public StockItemModel StockItemModel
        {
            get => stockItemModel;
            set => SetProperty(ref stockItemModel, value);
        }

        public ICommand LoadItemsCommand { get; }
        public CommittedStockViewModel(StockItemModel stockItemModel)
        {
            StockItemModel = stockItemModel;
            CommitedStockDetailsItem = new ObservableCollection<CommittedStockModel>();
            LoadItemsCommand = new Command(OnLoadItems);
            IsRefreshing = true;
        }

        private void OnLoadItems()
        {
            // IsFetching stops a second load from starting while one is already running.
            if (IsFetching)
            {
                return;
            }
            IsFetching = true;
            try
            {
                CommitedStockDetailsItem.Clear();

                CommitedStockDetailsItem.AddRange(StockItemModel.GetCommittedStockItem());
            }
            catch (Exception)
            {
            }
            IsFetching = false;
            IsRefreshing = false;
        }
    }
}
