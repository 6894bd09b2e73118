/*
 * Fills Employee once, at construction, from SessionManager's current user, raising a change
 * notification for the binding.
 */
using Xamarin.Forms;
using Xamarin.Essentials;
using DaltaLio.Helpers.Utilities;
using DaltaLio.Helpers;
using DaltaLio.Repository.HR;
using DaltaLio.ViewModels.Common;
using DaltaLio.Models.Dtos;
using DaltaLio.Models.HR.Payroll;
using DaltaLio.Repository;
using DaltaLio.Models.Common;

namespace DaltaLio.ViewModels.HR.Payroll
{
    public class PayrollViewModel : BaseViewModel
    {
        private readonly AuthRepository authRepository;

        private EmployeeDetailsModel _employee;
        public EmployeeDetailsModel Employee
        {
            get { return _employee; }
            set { _employee = value; OnPropertyChanged("Employee"); }
        }
        public PayrollViewModel()
        {
            GetEmployeeDetails();
        }

        public void GetEmployeeDetails()
        {
            var currentUser = SessionManager.GetCurrentUser;
            // With no current user Employee stays null; otherwise the lambda given to Apply
            // assigns the user.
            if (currentUser == null)
                return;
            currentUser.Apply(user =>
            {
                Employee = user;
            });
        }
    }
}
