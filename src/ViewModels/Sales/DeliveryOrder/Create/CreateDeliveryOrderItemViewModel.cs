/*
 * Wraps one delivery order line for editing on top of the generic sales item view model, seeding
 * its amounts from the line's unit price and quantity at construction and again whenever the line
 * is replaced.
 */
using DaltaLio.Helpers;
using DaltaLio.Helpers.Enums;
using DaltaLio.Models.Dtos;
using DaltaLio.Models.Sales.DeliveryOrder.Create;
using DaltaLio.RestApiClient;
using DaltaLio.ViewModels.Common;
using DaltaLio.ViewModels.Sales.Transaction;
using DaltaLio.Views.Common;
using System.Net.Http;
using Xamarin.CommunityToolkit.Helpers;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace DaltaLio.ViewModels.Sales.DeliveryOrder.Create
{
    public class CreateDeliveryOrderItemViewModel : CreateSalesItemViewModel<DeliveryOrderItemModel>
    {
        public CreateDeliveryOrderItemViewModel(DeliveryOrderItemModel itemModel) : base(itemModel)
        {
            InitializeItemAmounts(itemModel, itemModel.UnitPrice, itemModel.Qty);
        }

        /// <summary>
        /// Replaces the line through the base overload first, then recomputes the amounts from the
        /// given price and quantity.
        /// </summary>
        public void UpdateSalesOrderItem(DeliveryOrderItemModel salesOrderItemModel, decimal? price, decimal? quantity = null)
        {
            UpdateSalesOrderItem(salesOrderItemModel);
            InitializeItemAmounts(salesOrderItemModel, price, quantity);
        }

        /// <summary>
        /// A zero quantity is raised to one on the model itself before being copied into Quantity.
        /// </summary>
        public void UpdateQuantity(DeliveryOrderItemModel model)
        {
            if (model.Qty == decimal.Zero)
            {
                model.Qty = decimal.One;
            }
            Quantity = model.Qty;    
        }
    }
}
