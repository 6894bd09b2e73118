/*
 * Supports adding a contact to a business partner. Picking an employee copies its title into
 * ContactName and its ObjectTag into Positon, and HasIncompleteFields reports whether the name,
 * number or position is still missing.
 */
using System;
using System.Collections.ObjectModel;
using DaltaLio.Models.BusinessPartner.BusinessPartnerModel;
using DaltaLio.Models.Filter;
using DaltaLio.Repository.Sales;
using DaltaLio.ViewModels.Common;

namespace DaltaLio.ViewModels.Sales.BusinessPartner.Create
{
    public class CreateBusinessPartnerContactViewModel : BaseViewModel
    {
        private BusinessPartnerRepository _businessPartnerRepository;
        private BusinessPartnerContactModel _requestModel;
        private FilterModel _selectedEmployee;
        public ObservableCollection<FilterModel> Employees { get; set; }
        public BusinessPartnerContactModel RequestModel
        {
            get { return _requestModel; }
            set
            {
                SetProperty(ref _requestModel, value);
            }
        }
        public FilterModel SelectedEmployee
        {
            get { return _selectedEmployee; }
            set
            {
                SetProperty(ref _selectedEmployee, value);
                RequestModel.ContactName = value.FilterTitle;
                // The cast needs ObjectTag to be a string or null. Null becomes an empty string,
                // which HasIncompleteFields still counts as missing.
                RequestModel.Positon = (string)value.ObjectTag ?? "";

            }
        }
        public CreateBusinessPartnerContactViewModel(BusinessPartnerContactModel bpContact)
        {
            RequestModel = bpContact;
            _businessPartnerRepository = new BusinessPartnerRepository();
        }
        /// <summary>
        /// Fills Employees from the sales employee list. Any failure is swallowed and Employees is
        /// left as it was.
        /// </summary>
        private async void OnLoadItems()
        {
            try
            {
                var employeeResponse = await _businessPartnerRepository.GetSalesEmployeeList();
                Employees = new ObservableCollection<FilterModel>(employeeResponse.Data);
            }
            catch (Exception)
            {
            }

        }
        public bool HasIncompleteFields()
        {
            // True if any of the three required fields is null or empty.
            return RequestModel.ContactName == "" || RequestModel.ContactName == null || RequestModel.ContactNumber == "" || RequestModel.ContactNumber == null || RequestModel.Positon == "" || RequestModel.Positon == null;
        }
    }
}
