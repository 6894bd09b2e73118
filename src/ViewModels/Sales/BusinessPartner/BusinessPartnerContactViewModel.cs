/*
 * Keeps a bindable list of business partner contacts for a view. The constructor creates the
 * repository and then fills the list with two fixed contact entries built in code; nothing is
 * fetched from the repository here.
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
    public class BusinessPartnerContactViewModel : BaseViewModel
    {
        public BusinessPartnerRepository businessPartnerRepository;
        /// <summary>
        /// Plain auto-property behind ContactItems: assigning it directly raises no change
        /// notification, so bound views only refresh when ContactItems is set.
        /// </summary>
        public ObservableCollection<BusinessPartnerModel.BusinessPartnerContactModel> _contactItems { get; set; }
        public ObservableCollection<BusinessPartnerModel.BusinessPartnerContactModel> ContactItems
        {
            get => _contactItems;
            set
            {
                _contactItems = value;
                // Raises the notification under the bound name "ContactItems", so the whole list
                // is redrawn whenever the collection instance is replaced.
                OnPropertyChanged("ContactItems");
            }
        }


        public BusinessPartnerContactViewModel()
        {
            businessPartnerRepository = new BusinessPartnerRepository();
            UpdateDataSource();
        }

        /// <summary>
        /// Builds the full collection first and assigns it once at the end. No view is subscribed
        /// to the new collection while the two items are added, so the view sees a single property
        /// change instead of one change per item.
        /// </summary>
        private void UpdateDataSource()
        {
            ObservableCollection<BusinessPartnerModel.BusinessPartnerContactModel> tempContactItems = new ObservableCollection<BusinessPartnerModel.BusinessPartnerContactModel>()
            {
                new BusinessPartnerModel.BusinessPartnerContactModel()
                {
                    ContactName = "JOHN SAMPLE",
                    Positon = "SALES MANAGER",
                    ContactNumber = "000-0000001",
                },

                new BusinessPartnerModel.BusinessPartnerContactModel()
                {
                    ContactName = "JANE EXAMPLE",
                    Positon = "WAREHOUSE MANAGER",
                    ContactNumber = "000-0000002",
                }
            };
            ContactItems = tempContactItems;
        }
     

    }
}
