using System;
using System.Collections;
using System.Linq;
using DaltaLio.Controls.Create.Sales;
using DaltaLio.Host;
using DaltaLio.Models.Common;
using DaltaLio.Models.Filter;
using DaltaLio.Models.Sales.SalesOrder;
using DaltaLio.Views.Filter;
using DaltaLio.Views.Auth;
using DaltaLio.Views.Sales;
using DaltaLio.Views.Sales.SalesItems;
using Xamarin.Forms;
using Xunit;
using static DaltaLio.Helpers.Enums.CustomerEnum;

namespace DaltaLio.Tests
{
    /// <summary>
    /// The steps the Sales jobs share: the SELSAVIK sign-in and the Sales home tiles, list rows,
    /// the customer and item pickers of the create pages, and the more-options menus.
    /// </summary>
    public abstract class SalesFlow : AppTest
    {
        readonly int _logStart = PhoneHost.Log.Count;

        /// <summary>
        /// What the device was asked during this test.
        /// </summary>
        protected System.Collections.Generic.List<string> Asked => PhoneHost.Log.Skip(_logStart).ToList();

        protected void OpenSales(string tile, string user = "sam", string password = "sam123")
        {
            LogIn(user, password, CustomerEnumType.SELSAVIK);
            OpenSalesTile(tile);
        }

        protected void OpenSalesTile(string tile)
        {
            Phone.Menu();
            Assert.True(Phone.Tap("Sales"));
            Expect<SalesHomePage>();
            Assert.True(Phone.Tap(tile));
            Phone.Settle();
        }

        /// <summary>
        /// Logs out through the side menu and signs in again as another person.
        /// </summary>
        protected void SwitchUser(string user, string password)
        {
            Phone.Settle();
            Assert.True(Phone.Menu());
            Phone.Settle();
            Assert.True(Phone.Tap("Logout"));
            Expect<LoginPage>();
            LogIn(user, password, CustomerEnumType.SELSAVIK);
        }

        /// <summary>
        /// Taps the row of the screen's first list that shows the text.
        /// </summary>
        protected void Row(string text)
        {
            var index = -1;
            Assert.True(Phone.WaitFor(() =>
            {
                var views = Phone.Views();
                var item = views.OfType<Label>().FirstOrDefault(l => (l.Text ?? l.FormattedText?.ToString())?.Trim() == text)?.BindingContext;
                var list = views.OfType<ListView>().FirstOrDefault();
                var items = list?.IsGroupingEnabled == true ? list.ItemsSource.Cast<IEnumerable>().SelectMany(g => g.Cast<object>()) : list?.ItemsSource?.Cast<object>();
                index = items?.ToList().IndexOf(item) ?? -1;
                return item != null && index >= 0;
            }), Phone.Describe());
            Assert.True(Phone.TapItem(index));
            Phone.Settle();
        }

        /// <summary>
        /// Opens the page's more-options menu (its toolbar button has no text) and taps the option.
        /// </summary>
        protected void Option(string title)
        {
            // The menu button shows once the details are loaded.
            Assert.True(Phone.WaitFor(() => Phone.Shown.ToolbarItems.Count > 0) && Phone.Tap(""), Phone.Describe());
            ListView menu = null;
            Assert.True(Phone.WaitFor(() => (menu = Phone.Views().OfType<ListView>().FirstOrDefault(l => l.ItemsSource is IEnumerable items &&
                items.OfType<NavigationMenuModel>().Any(m => m.MenuTitle == title))) != null), Phone.Describe());
            MainThread.Invoke(() =>
            {
                var entries = menu.ItemsSource.Cast<NavigationMenuModel>().ToList();
                var index = entries.FindIndex(m => m.MenuTitle == title);
                menu.NotifyRowTapped(index, new TextCell { BindingContext = entries[index] });
            });
            Phone.Settle();
        }

        /// <summary>
        /// The document number shown in a details page's header.
        /// </summary>
        protected string Number(string prefix)
        {
            string number = null;
            Assert.True(Phone.WaitFor(() => (number = Phone.Views().OfType<Label>().Select(l => l.Text).FirstOrDefault(t => t?.StartsWith(prefix + "-") == true)) != null), Phone.Describe());
            return number;
        }

        /// <summary>
        /// Approves or rejects, with remarks, the row of an approval list that shows the document
        /// number, through the row's own buttons.
        /// </summary>
        protected void Decide(string number, string image, string remarks)
        {
            ImageButton button = null;
            Assert.True(Phone.WaitFor(() => (button = Phone.Views().OfType<Label>().Where(l => l.Text == number)
                .Select(l => Descendants(Root(l)).OfType<ImageButton>().FirstOrDefault(b => (b.Source as FileImageSource)?.File == image))
                .FirstOrDefault(b => b != null)) != null), Phone.Describe());
            Phone.Answers.Enqueue(remarks);
            MainThread.Invoke(() => ((IButtonController)button).SendClicked());
            Assert.True(Phone.WaitFor(() => !Phone.Describe().Contains(number)), Phone.Describe());
        }

        static Element Root(Element element) => element.Parent is View parent && !(parent is ListView) ? Root(parent) : element;

        static System.Collections.Generic.IEnumerable<Element> Descendants(Element element) =>
            new[] { element }.Concat(((IElementController)element).LogicalChildren.SelectMany(Descendants));

        /// <summary>
        /// Waits until the device was asked to show (or do) something with the text.
        /// </summary>
        protected void Told(string text)
        {
            Assert.True(Phone.WaitFor(() => Asked.Any(entry => entry.Contains(text))), string.Join("\n", Asked));
        }

        /// <summary>
        /// Picks a date in a form's date field: its label opens the device's date dialog, which
        /// sets the field's hidden picker.
        /// </summary>
        protected void PickDate(string field, DateTime date)
        {
            MainThread.Invoke(() => Phone.Views().OfType<SalesCreateItemView>().First(v => v.ItemTitle == field).CustomDatePicker.Date = date);
        }

        /// <summary>
        /// Opens a picker field and chooses the item (ticked already when the list preselects it).
        /// </summary>
        protected void Choose(string field, string item)
        {
            Assert.True(Phone.Tap(field));
            Expect<ReusableFilterPage>();
            if (!Phone.Views().OfType<Label>().Any(l => l.Text == item && (l.BindingContext as FilterModel)?.IsSelected == true))
            {
                Row(item);
            }
            Assert.True(Phone.Tap("OK"));
            Assert.True(Phone.WaitFor(() => !(Phone.Shown is ReusableFilterPage)));
            Phone.Settle();
        }

        /// <summary>
        /// Pulls the page's list or details down to load them again.
        /// </summary>
        protected void Pull()
        {
            MainThread.Invoke(() => Phone.Views().OfType<RefreshView>().First().IsRefreshing = true);
        }

        protected void PickCustomer(string name, string contact)
        {
            Assert.True(Phone.Tap("Customer Code / Name*"));
            Expect<CustomerListPage>();
            Assert.True(Phone.Type("Search Customer", name));
            Row(name);
            See(contact);
        }

        /// <summary>
        /// Types each quantity, ticks the item and adds the ticked ones to the document.
        /// </summary>
        protected void AddItems(params (string Code, int Qty)[] lines)
        {
            Expect<SalesItemsListPage>();
            foreach (var (code, qty) in lines)
            {
                Assert.True(Phone.WaitFor(() => Phone.Views().OfType<Entry>().Any(e => (e.BindingContext as SalesOrderItemModel)?.ItemCode == code)));
                MainThread.Invoke(() => Phone.Views().OfType<Entry>().First(e => (e.BindingContext as SalesOrderItemModel)?.ItemCode == code).Text = qty.ToString());
                Row("ST#" + code);
            }
            Assert.True(Phone.Tap("ADD SELECTED"));
            Phone.Settle();
        }
    }
}
