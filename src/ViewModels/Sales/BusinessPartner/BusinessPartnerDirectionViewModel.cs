/*
 * Keeps a bindable list of business partner addresses for a view. The constructor creates the
 * repository and fills the list with two fixed entries built in code, one billing and one
 * shipping, both flagged to display their address type.
 */
using Xamarin.Forms.Internals;
using DaltaLio.Helpers.Constants;
using DaltaLio.Models.BusinessPartner;
using BusinessPartnerModel = DaltaLio.Models.BusinessPartner.BusinessPartnerModel;
using Xamarin.Forms;
using DaltaLio.Models.Sales;
using DaltaLio.Models.Common;
using DaltaLio.Models;
using DaltaLio.Repository.Sales;
using DaltaLio.ViewModels.Common;
using System.Collections.ObjectModel;

namespace DaltaLio.ViewModels.Sales.BusinessPartner
{
    public class BusinessPartnerDirectionViewModel : BaseViewModel
    {
        public BusinessPartnerRepository businessPartnerRepository;
        /// <summary>
        /// Plain auto-property behind AddressItems: setting it directly raises no change
        /// notification, so views bound to AddressItems would not refresh.
        /// </summary>
        public ObservableCollection<BusinessPartnerModel.BusinessPartnerAddressModel> _addressItems { get; set; }


        public BusinessPartnerDirectionViewModel()
        {
            businessPartnerRepository = new BusinessPartnerRepository();
            UpdateDataSource();
        }

        public ObservableCollection<BusinessPartnerModel.BusinessPartnerAddressModel> AddressItems
        {
            get => _addressItems;
            set
            {
                _addressItems = value;
                // Notifies under the name "AddressItems", so the view redraws when the collection
                // instance is replaced.
                OnPropertyChanged("AddressItems");
            }
        }

        /// <summary>
        /// Fills a new collection completely before assigning it. The view therefore sees one
        /// property change after both entries are in place, not one change per added item.
        /// </summary>
        private void UpdateDataSource()
        {
            ObservableCollection<BusinessPartnerModel.BusinessPartnerAddressModel> tempAddressItems = new ObservableCollection<BusinessPartnerModel.BusinessPartnerAddressModel>()
            {
                new BusinessPartnerModel.BusinessPartnerAddressModel()
                {
                    ShowAdressType = true,
                    AddressType = "BILLING",
                    LocationName = "SALES OFFICE",
                    Location = "NO 2, SAMPLE ROAD, EXAMPLE INDUSTRIAL PARK, EXAMPLE STATE, EXAMPLE COUNTRY",

                },

                new BusinessPartnerModel.BusinessPartnerAddressModel()
                {
                    ShowAdressType = true,
                    AddressType = "SHIPPING",
                    LocationName = "WAREHOUSE",
                    Location = "NO 5, SAMPLE ROAD, EXAMPLE INDUSTRIAL PARK, EXAMPLE STATE, EXAMPLE COUNTRY"
                }
            };
            AddressItems = tempAddressItems;
        }
    }
}
