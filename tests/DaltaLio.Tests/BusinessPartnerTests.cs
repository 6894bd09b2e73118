/*
 * Tests the sales business-partner screens: customer and lead lists and their sorting, calling and
 * directions from a row, details with customer aging, creating, editing and deleting leads, and
 * the checks done before a submit. Each test opens the partner list from the sales tile, then
 * moves through the screens by tapping visible text or image names. It relies on partners already
 * seeded on the server, such as Kampar Tiles and the rejected leads Sunrise Events and
 * Harbourfront Cafe.
 */
using System.Linq;
using DaltaLio.Views.Sales.BusinesPartner.Listing;
using DaltaLio.Views.Sales.BusinessPartner;
using DaltaLio.Views.Sales.BusinessPartner.Create;
using DaltaLio.Views.Sales.CustomerAging;
using Xamarin.Forms;
using Xunit;

namespace DaltaLio.Tests
{
    public class BusinessPartnerTests : SalesFlow
    {
        /// <summary>
        /// The sales home screen's tile is found by its image name.
        /// </summary>
        const string Tile = "ic_sales_bp_2x.png";

        /// <summary>
        /// Reads the first label ending in a company suffix, which gives the top customer row. It
        /// is null while no such row is shown.
        /// </summary>
        string FirstCustomer() => Phone.Views().OfType<Label>().Select(l => l.Text).FirstOrDefault(t => t?.EndsWith("Sdn Bhd") == true || t?.EndsWith("Pte Ltd") == true);

        void OpenLead(string name)
        {
            Assert.True(Phone.Tap("Lead"));
            Row(name);
            Expect<BusinessPartnerDetails>();
        }

        [Fact]
        public void BrowseCustomersAndLeads()
        {
            OpenSales(Tile);
            Expect<BusinessPartnerPage>();
            See("Kampar Tiles Sdn Bhd");
            // The customer tab opens by default and does not list leads.
            Assert.DoesNotContain("Sunrise Events Co", Phone.Describe());

            Assert.True(Phone.Tap("ic_top_filter.png"));
            Row("By Descending");
            Assert.True(Phone.Tap("OK"));
            // Polls because the list reloads after the sort is applied.
            Assert.True(Phone.WaitFor(() => FirstCustomer() == "Acme Trading Sdn Bhd"), Phone.Describe());
            Assert.True(Phone.Tap("Lead"));
            See("Sunrise Events Co");
            Assert.DoesNotContain("Acme Trading Sdn Bhd", Phone.Describe());
        }

        [Fact]
        public void CallOrNavigateFromAPartnersRow()
        {
            OpenSales(Tile);
            Expect<BusinessPartnerPage>();

            // Tap is retried until the rows have loaded and their call icon can be tapped.
            Assert.True(Phone.WaitFor(() => Phone.Tap("act_call_3.png")));
            Expect<BusinessPartnerContact>();
            Assert.True(Phone.Tap("CALL"));
            Told("dial ");
            Phone.Back();
            Expect<BusinessPartnerPage>();
            Assert.True(Phone.Tap("act_direction_3.png"));
            Expect<BusinessPartnerDirection>();
            Assert.True(Phone.Tap("WAZE"));
            // Only the start of the link is checked, because the partner's address follows q=.
            Told("launch https://waze.com/ul?q=");
        }

        [Fact]
        public void DetailsAndAging()
        {
            OpenSales(Tile);
            Row("Kampar Tiles Sdn Bhd");
            Expect<BusinessPartnerDetails>();
            See("MYR 1,484.00");
            See("MYR 1,000.00");
            See("21 Jalan Kampar, 31900 Kampar, Perak");
            See("Wong Mei");

            Assert.True(Phone.Tap("View Customer Aging"));
            Expect<CustomerAgingDetailPage>();
            See("1,484.00");
        }

        [Fact]
        public void CreateALead()
        {
            OpenSales(Tile);
            Expect<BusinessPartnerPage>();
            // The add button is tapped by its empty text.
            Assert.True(Phone.Tap(""));
            Expect<CreateBPPage>();

            Phone.Type("Customer Name*", "Kinta Valley Traders");
            // The credit amount field is found by its "0.00" placeholder.
            Phone.Type("0.00", "15000");
            Choose("Term Code", "Net 30");
            Choose("BP Type", "Lead");
            Choose("Group Code", "Leads");
            Choose("BP Currency", "MYR");
            Choose("Price List", "Retail");
            Choose("Tax Code", "SST10 - 10.00%");
            Assert.True(Phone.Tap("btn_addnew.png"));
            Expect<PopupAddNewAddress>();
            Phone.Type("Address Name", "HQ");
            Phone.Type("Street 1", "1 Jalan Ipoh");
            Choose("Country", "Malaysia");
            Choose("State", "Selangor");
            Assert.True(Phone.Tap("SAVE"));
            See("HQ");
            // The contact's add button shows the same image as the address's, below it.
            Assert.True(Phone.Tap("btn_addnew.png#2"));
            Expect<PopupAddNewContact>();
            Phone.Type("Name", "Lim Siew Ling");
            Phone.Type("Position", "Buyer");
            Phone.Type("Contact No.", "+60 5-241 7788");
            Assert.True(Phone.Tap("SAVE"));
            See("Lim Siew Ling");
            Assert.True(Phone.Tap("Submit"));
            Told("Business partner submitted.");

            // The new partner is looked for under the Lead tab because it was created with BP Type
            // Lead.
            Phone.Back();
            Expect<BusinessPartnerPage>();
            Assert.True(Phone.Tap("Lead"));
            Row("Kinta Valley Traders");
            Expect<BusinessPartnerDetails>();
            See("1 Jalan Ipoh, Selangor");
            See("Lim Siew Ling");
        }

        [Fact]
        public void EditARejectedLeadAndSubmitItAgain()
        {
            OpenSales(Tile);
            OpenLead("Sunrise Events Co");
            See("MYR 5,000.00");

            Option("Edit");
            Expect<CreateBPPage>();
            // Waits until the form shows the lead's saved data before the amount is changed.
            Assert.True(Phone.WaitFor(() => Phone.Describe().Contains("Sunrise Events Co")));
            Assert.True(Phone.Type("0.00", "8000"));
            Assert.True(Phone.Tap("Submit"));
            Told("Business partner submitted.");
            Phone.Back();
            Expect<BusinessPartnerDetails>();
            See("MYR 8,000.00");
        }

        [Fact]
        public void DeleteARejectedLead()
        {
            OpenSales(Tile);
            OpenLead("Harbourfront Cafe");
            See("L0003");

            Option("Delete");
            Told("Business partner deleted.");
            Expect<BusinessPartnerPage>();
            Assert.True(Phone.Tap("Lead"));
            // Polls because the lead list reloads after the delete.
            Assert.True(Phone.WaitFor(() => !Phone.Describe().Contains("Harbourfront Cafe")), Phone.Describe());
        }

        [Fact]
        public void APartnerWithoutANameIsNotSent()
        {
            OpenSales(Tile);
            Expect<BusinessPartnerPage>();
            Assert.True(Phone.Tap(""));
            Expect<CreateBPPage>();

            // On the first submit with an empty form only the missing name is reported; once the
            // name is filled, the remaining required fields are reported.
            Assert.True(Phone.Tap("Submit"));
            Told("Please fill out customer name.");
            Phone.Type("Customer Name*", "Nameless Lead");
            Assert.True(Phone.Tap("Submit"));
            Told("Please fill out required fields.");
            // Neither invalid submit may produce a submission confirmation.
            Assert.DoesNotContain(Asked, entry => entry.Contains("Business partner submitted."));
        }
    }
}
