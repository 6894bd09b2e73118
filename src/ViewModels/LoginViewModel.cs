/*
 * Backs the login screen: it works out the server address, fills the list of databases to choose
 * from and runs the login request. The constructor starts SetUpInitialIPAndDB without waiting for
 * it, and GetDatabases then selects the first entry as Customer. Login results are reported only
 * through the LoginAction callback as Loading, Success or Error, so the view must assign
 * LoginAction before the command can run.
 */
using DaltaLio.Helpers.Constants;
using DaltaLio.Helpers.Enums;
using DaltaLio.Repository;
using DaltaLio.RestApiClient;
using DaltaLio.ViewModels.Common;
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using static DaltaLio.Helpers.Constants.Constants;
using static DaltaLio.Models.Auth.AuthDtos;
using DaltaLio.Helpers;

namespace DaltaLio.ViewModels
{
    public class LoginViewModel : BaseViewModel
    {
        public AuthRepository _authRepository;
        public Action<ResourceClient<object>> LoginAction;
        ObservableCollection<string> _databases;
        string _username = "";
        string _password = "";
        string _ip = "";
        string _customer = "";

        public Command LoginCommand { get; }

        public LoginViewModel()
        {
            this._authRepository = new AuthRepository();
            this.Databases = new ObservableCollection<string>();
            this.LoginCommand = new Command(OnLoginClicked);

            this.SetUpInitialIPAndDB();
        }

        /// <summary>
        /// Only the DaltaLio customer reads the address from the "base_url" secure-storage key;
        /// other customers use BASE_URL. If no address results, IP stays empty and no databases are
        /// loaded.
        /// </summary>
        private async void SetUpInitialIPAndDB() {
            string ipAdd = "";

            if(Constants.APP_CUSTOMER == CustomerEnum.CustomerEnumType.DaltaLio) {
                var ipAddr = await SecureStorage.GetAsync("base_url");

                if (ipAddr != null && ipAddr != "") {
                    ipAdd = ipAddr;
                }
            } else {
                ipAdd = Constants.BASE_URL;
            }

            if (ipAdd != null && ipAdd != "") {
                this.IP = ipAdd;
                await this.GetDatabases();
            }
        }

        public async Task GetDatabases()
        {
            // This shares IsBusy with login, so a call made while a login is running returns
            // without loading anything.
            if (IsBusy)
                return;

            IsBusy = true;

            try
            {
                Databases.Clear();

                if (Constants.APP_CUSTOMER == CustomerEnum.CustomerEnumType.DaltaLio){
                    var databases = await this._authRepository.GetDatabases();

                    // The fixed CUSTOMERS_DROPDOWN list is the fallback when the server response
                    // or its Data is null.
                    if (databases != null && databases.Data != null)
                    {
                        Databases.AddRange(databases.Data);
                    } else {
                        Databases.AddRange(Constants.CUSTOMERS_DROPDOWN);
                    }
                } else {
                    Databases.AddRange(Constants.CUSTOMERS_DROPDOWN);
                }

                await Task.Delay(100);

                // Picks the first database, or "" when the list is empty. Exceptions are swallowed
                // and leave whatever the list held, and IsBusy is still reset.
                Customer = Databases.Count > 0 ? Databases[0] : "";
            }
            catch (Exception)
            {

            }

            IsBusy = false;
        }

        async void OnLoginClicked(object obj)
        {
            // Validation comes before the busy check, so missing fields are reported even while
            // another request runs; only empty strings count as missing.
            if (this.UserName == "" || this.Password == "")
            {
                this.LoginAction.Invoke(ResourceClient<object>.Error("Please fillup all required fields."));

                return;
            }

            if (IsBusy)
                return;

            IsBusy = true;

            this.LoginAction.Invoke(ResourceClient<object>.Loading());

            try
            {
                // The database name is sent in upper case, so "demo" becomes "DEMO"; any exception
                // from the repository is reported with its message.
                await _authRepository.Login(new LoginRequestDto
                {
                    UserName = this.UserName,
                    Password = this.Password,
                    Database = this.Customer.ToUpper()
                });

                this.LoginAction.Invoke(ResourceClient<object>.Success(null, String.Empty));
            }
            catch (Exception e)
            {
                this.LoginAction.Invoke(ResourceClient<object>.Error(e.Message));
            }

            IsBusy = false;
        }

        public string UserName
        {
            get => _username;
            set
            {
                SetProperty(ref _username, value);
            }
        }

        public string Password
        {
            get => _password;
            set
            {
                SetProperty(ref _password, value);
            }
        }

        public string IP
        {
            get => _ip;
            set
            {
                SetProperty(ref _ip, value);
            }
        }

        public string Customer
        {
            get => _customer;
            set
            {
                SetProperty(ref _customer, value);
            }
        }

        public ObservableCollection<string> Databases
        {
            get => _databases;
            set
            {
                SetProperty(ref _databases, value);
            }
        }
    }
}
