/*
 * Exposes the signed-in user's name and code for binding, read once from SessionManager when the
 * view model is created.
 */
using DaltaLio.Helpers.Utilities;
using DaltaLio.Models.Common;
using DaltaLio.Helpers;

namespace DaltaLio.ViewModels.Common
{
    public class UserViewModel : BaseViewModel
    {
        private string _employeeName;
        private string _employeeCode;

        public string EmployeeName 
        { 
            get { return _employeeName; }
            set
            {
                _employeeName = value;
                OnPropertyChanged(nameof(EmployeeName));
            } 
        }
        
        public string EmployeeCode 
        { 
            get { return _employeeCode; } 
            set
            {
                _employeeCode = value;
                OnPropertyChanged(nameof(EmployeeCode));
            } 
        }


        public UserViewModel()
        {
            var user = SessionManager.GetCurrentUser;
            // With no current user both properties stay null, and nothing here updates them if the
            // session changes later.
            if(user is null) { return; }

            // The lambda copies Name and Code into the properties, whose setters raise change
            // notifications.
            user.Apply(user =>
            {
                EmployeeName = user.Name;
                EmployeeCode = user.Code;
            });
        }
    }
}
