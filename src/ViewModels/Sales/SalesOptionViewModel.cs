/*
 * Builds the fixed set of eleven option buttons for the sales menu, in the order they appear on
 * screen. Each button pairs a plain name, a display title and an image file. Nothing is loaded or
 * changed after construction.
 */
using System.Collections.ObjectModel;

using DaltaLio.ViewModels.Common;
using DaltaLio.Models.Common;
using Xamarin.Forms;


namespace DaltaLio.ViewModels.Sales
{
    public class SalesOptionViewModel : BaseViewModel
    {
        /// <summary>
        /// Filled once in the constructor; its order is the order the buttons are listed here.
        /// </summary>
        public ObservableCollection<ButtonOptionModel> MenuOptions { get; set; }

        public SalesOptionViewModel()
        {
            // Each title uses "\n" to split a two-word label over two lines, while OptionClassId
            // keeps the plain name with a space. This keeps the identifier apart from the display
            // text, so changing a label's line breaks does not change the identifier.
            this.MenuOptions = new ObservableCollection<ButtonOptionModel>
            {
                new ButtonOptionModel
                {
                    // This value is the plain name of the option and differs from the title only
                    // in case and line breaks.
                    OptionClassId = "Business Partner",
                    OptionTitle = "BUSINESS\nPARTNER",
                    OptionImage = "ic_sales_bp_2x.png"
                },
                new ButtonOptionModel
                {
                    OptionClassId = "Quotation",
                    OptionTitle = "QUOTATION",
                    OptionImage = "ic_sales_quotation_2x.png"
                },
                new ButtonOptionModel
                {
                    OptionClassId = "Sales Order",
                    OptionTitle = "SALES\nORDER",
                    OptionImage = "ic_sales_so_2x.png"
                },
                new ButtonOptionModel
                {
                    OptionClassId = "Delivery Order",
                    OptionTitle = "DELIVERY\nORDER",
                    OptionImage = "ic_sales_do_2x.png"
                },
                new ButtonOptionModel
                {
                    OptionClassId = "Sales Invoice",
                    OptionTitle = "SALES\nINVOICE",
                    OptionImage = "ic_sales_invoice_2x.png"
                },
                new ButtonOptionModel
                {
                    OptionClassId = "Proforma Invoice",
                    OptionTitle = "PROFORMA\nINVOICE",
                    OptionImage = "ic_proforma_inv_1.png"
                },
                new ButtonOptionModel
                {
                    OptionClassId = "Credit Note",
                    OptionTitle = "CREDIT\nNOTE",
                    OptionImage = "ic_sales_cn_2x.png"
                },
                new ButtonOptionModel
                {
                    OptionClassId = "Purchase Requisition",
                    OptionTitle = "PURCHASE\nREQUISITION",
                    OptionImage = "ic_sales_pr_2x.png"
                },
                new ButtonOptionModel
                {
                    OptionClassId = "Stock Alert",
                    OptionTitle = "STOCK\nALERT",
                    OptionImage = "ic_sales_alert_2x.png"
                },
                new ButtonOptionModel
                {
                    OptionClassId = "Customer Aging",
                    OptionTitle = "CUSTOMER\nAGING",
                    OptionImage = "ic_sales_aging_2x.png"
                },
                new ButtonOptionModel
                {
                    OptionClassId = "Sales KPI",
                    OptionTitle = "SALES\nKPI",
                    OptionImage = "ic_sales_kpi_2x.png"
                }
            };
        }
    }
}
