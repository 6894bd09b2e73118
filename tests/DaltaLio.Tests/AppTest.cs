using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using DaltaLio.Host;
using DaltaLio.Server;
using DaltaLio.Views.Main;
using Microsoft.AspNetCore.Builder;
using Xamarin.Forms;
using Xunit;
using static DaltaLio.Helpers.Enums.CustomerEnum;

namespace DaltaLio.Tests
{
    /// <summary>
    /// One backend stand-in for the whole run (the app reads the SELSAVIK server address once), and
    /// for each test a fresh phone: its own data folder, the app started through the Host.
    /// </summary>
    public abstract class AppTest : IDisposable
    {
        static readonly Lazy<string> server = new Lazy<string>(() =>
        {
            var app = ServerApp.Build(new[] { "--urls", "http://127.0.0.1:0" });
            app.StartAsync().Wait();
            return ServerApp.Address(app);
        });

        protected static string ServerUrl => server.Value;

        protected PhoneHost Phone { get; private set; }

        protected PhoneHost Start(CustomerEnumType customer = CustomerEnumType.DaltaLio)
        {
            var data = Path.Combine(Path.GetTempPath(), "daltalio-tests", Guid.NewGuid().ToString("N"));
            Phone = PhoneHost.Start(new HostOptions { Customer = customer, Server = ServerUrl, DataFolder = data });
            Phone.Settle();
            return Phone;
        }

        /// <summary>
        /// Signs in on the login page as the person would, and waits for the main page.
        /// </summary>
        protected MainPage LogIn(string user = "sam", string password = "sam123", CustomerEnumType customer = CustomerEnumType.DaltaLio)
        {
            if (Phone == null)
                Start(customer);
            Phone.Type("Username", user);
            Phone.Type("Password", password);
            if (customer == CustomerEnumType.DaltaLio)
            {
                Phone.Type("IP Address", ServerUrl);
                Assert.True(Phone.Tap("reloadCompanies"));
                Phone.Settle();
            }
            Assert.True(Phone.Tap("SIGN IN"));
            Assert.True(Phone.WaitFor(() => Application.Current.MainPage is MainPage), Phone.Describe());
            Phone.Settle();
            return (MainPage)Application.Current.MainPage;
        }

        /// <summary>
        /// Waits until the shown page is of the type, after the screen settles.
        /// </summary>
        protected T Expect<T>() where T : Page
        {
            var page = Phone.WaitForPage<T>();
            Assert.True(page != null, Phone.Describe());
            Phone.Settle();
            return page;
        }

        protected void See(string text)
        {
            Assert.True(Phone.WaitFor(() => Phone.Describe().Contains(text)), Phone.Describe());
        }

        /// <summary>
        /// Where the first list on the screen holds a row whose item matches; -1 while none does.
        /// </summary>
        protected int RowIndex<T>(Func<T, bool> match) => MainThread.Invoke(() =>
        {
            var list = Phone.Views().OfType<ListView>().FirstOrDefault();
            var items = list?.IsGroupingEnabled == true ? list.ItemsSource.Cast<IEnumerable>().SelectMany(g => g.Cast<object>()) : list?.ItemsSource?.Cast<object>();
            return items?.ToList().FindIndex(o => o is T t && match(t)) ?? -1;
        });

        /// <summary>
        /// Taps the row of the first list on the screen whose item matches, once one does.
        /// </summary>
        protected void TapRow<T>(Func<T, bool> match)
        {
            Assert.True(Phone.WaitFor(() => RowIndex(match) >= 0), Phone.Describe());
            Assert.True(Phone.TapItem(RowIndex(match)));
            Phone.Settle();
        }

        public void Dispose()
        {
            Phone?.Stop();
        }
    }
}
