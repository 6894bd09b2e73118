using System;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Text.Json.Nodes;
using DaltaLio.Host;
using DaltaLio.Models.Sales.SalesOrder;
using Xamarin.Forms;
using Xunit;

namespace DaltaLio.Tests
{
    /// <summary>
    /// Helpers for the sales document tests (delivery orders, invoices, proforma invoices, credit
    /// notes, purchase requisitions): list rows by their item, and the backend's own routes for the
    /// other person's part of a job.
    /// </summary>
    public abstract class SalesDocumentTest : SalesFlow
    {
        static readonly HttpClient http = new HttpClient();

        /// <summary>
        /// Calls the backend as the user (password user + "123") and returns the envelope's data.
        /// </summary>
        protected static JsonNode Api(string user, string method, string path, string body = null)
        {
            var login = Send(null, "POST", "/auth/login", $"{{\"username\":\"{user}\",\"password\":\"{user}123\",\"database\":\"SelsaVik\"}}");
            return Send(login["authToken"].ToString(), method, path, body);
        }

        static JsonNode Send(string token, string method, string path, string body)
        {
            var request = new HttpRequestMessage(new HttpMethod(method), ServerUrl + path);
            if (token != null)
                request.Headers.Add("Authorization", "Bearer " + token);
            if (body != null)
                request.Content = new StringContent(body, Encoding.UTF8, "application/json");
            var reply = JsonNode.Parse(http.SendAsync(request).Result.Content.ReadAsStringAsync().Result);
            Assert.True((bool)reply["success"], reply["message"]?.ToString());
            return reply["data"];
        }

        /// <summary>
        /// Adds a sales document as the user through the backend (a draft, or submitted), with
        /// item lines of item code and quantity.
        /// </summary>
        protected static JsonNode NewDoc(string user, string path, bool draft, params (string Item, int Qty)[] lines)
        {
            var items = string.Join(",", lines.Select(l => $"{{\"ItemCode\":\"{l.Item}\",\"Qty\":{l.Qty}}}"));
            return Api(user, "POST", path, $"{{\"CardCode\":\"C0001\",\"IsDraft\":{(draft ? "true" : "false")},\"DocItems\":[{items}]}}");
        }

        /// <summary>
        /// The approver answers the pending approval of the document through the backend.
        /// </summary>
        protected static void Decide(string approver, string segment, JsonNode doc, string action = "approve")
        {
            var rows = Api(approver, "GET", $"/ess/approval/{segment}/self")["results"].AsArray();
            var row = rows.First(r => r["DocId"].ToString() == doc["Id"].ToString());
            Api(approver, "PUT", $"/ess/approval/{row["Id"]}/{action}", "{\"remarks\":\"ok\"}");
        }

        protected void Tap(string text)
        {
            Assert.True(Phone.Tap(text), text + "\n" + Phone.Describe());
            Phone.Settle();
        }

        /// <summary>
        /// Types into the entry of the list row whose item matches.
        /// </summary>
        protected void TypeInRow<T>(Func<T, bool> match, string text)
        {
            MainThread.Invoke(() => Phone.Views().OfType<Entry>().First(e => e.BindingContext is T t && match(t)).Text = text);
            Phone.Settle();
        }

        /// <summary>
        /// The amount as the sales pages show it: currency and two decimals.
        /// </summary>
        protected static string Money(JsonNode doc, string field = "TotalAmount") =>
            doc["Currency"] + " " + ((decimal)doc[field]).ToString("N2", System.Globalization.CultureInfo.InvariantCulture);

        /// <summary>
        /// From a document option page: My Submission, the month of the document, then the document.
        /// </summary>
        protected void OpenSubmitted<T>(JsonNode doc) where T : SalesOrderModel
        {
            var date = DateTime.Parse(doc["DocDate"].ToString());
            Tap("My Submission");
            TapRow<SalesOrderMonthModel>(m => m.Month == date.Month && m.Year == date.Year);
            TapRow<T>(d => d.Id == doc["Id"].ToString());
        }
    }
}
