/*
 * Drives the invoice approval list, loading rows from the API when a connection is judged
 * available and from the local store otherwise. InitViewModel picks the source. InitFromOnline
 * replaces the list with a first page, and on failure falls back to InitFromOffline.
 * OnLoadMoreItems appends later pages, and OnFilterChange reloads from the start. The shared
 * Filter dictionary carries Skip, Take and the date bounds between these calls, so each method
 * sets Skip before it requests. DeleteItem drops a row by id once the page reports a change to it.
 */
using AsyncAwaitBestPractices;
using DaltaLio.Helpers;
using DaltaLio.Helpers.Constants;
using DaltaLio.Models.Sales.Invoice;
using DaltaLio.ViewModels.Common;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace DaltaLio.ViewModels.Sales.Invoice.Approval
{
    // InvoiceApprovalViewModel
    public class InvoiceApprovalViewModel : BaseListBLEViewModel
    {
        // override master base to intercept URI param should be called for appraoval
        public override void InitViewModel(IDictionary<string, string> parameter = null)
        {
            // When CheckInternetFlag is set, the device's actual network access decides the
            // source. Otherwise the app-level IsUserConnected flag decides.
            if (App.CheckInternetFlag)
            {
                if (Connectivity.NetworkAccess == NetworkAccess.Internet)
                {
                    InitFromOnline();
                }
                else
                {
                    InitFromOffline();
                }
            }
            else
            {
                if (App.IsUserConnected)
                {
                    InitFromOnline();
                }
                else
                {
                    InitFromOffline();
                }
            }

            // every reinitialize the filter values purpose, will be reset the flag appear
            Items.CollectionChanged += OnCollectionChanged;
        }

        public override async Task OnLoadMoreItems(CancellationToken cancellationToken, bool isRefreshing = false)
        {
            // Paging needs the API, so offline mode only shows the "unable to load next page"
            // message, clears IsLoadingMore and makes no request.
            if (FromOffline || !App.IsUserConnected)
            {
                HideConnectionFailedView();
                ShowError = false;
                SetErrorMessage(AppResources.UnableToLoadNextPage, "");
                IsLoadingMore = false;
                return;
            }

            try
            {
                var oldCount = Items.Count;
                // Skip is the number of rows already shown, so the next page continues after them.
                // For example, 40 loaded rows give Skip "40".
                Filter["Skip"] = oldCount.ToString();
                var result = await new ApiService().GetInvoiceApproval(Filter);
                if (result != null)
                {
                    ConfigSize(result.NumberOfPages);
                    if (result.Items != null)
                    {
                        var removeDuplicates = result.Items;

                        foreach (var item in removeDuplicates)
                        {
                            // Null entries in the response are skipped and not added as rows.
                            if (item != null)
                            {
                                Items.Add(item);
                            }
                        }



                        ContentVisible = true;
                        FromOffline = false;
                    }
                    else
                    {
                        // A response without items shows its message as an error toast and leaves
                        // the list unchanged.
                        await ToastNotification.ShowError(result.Message);
                    }
                }
            }
            catch
            {
            }
        }

        public async void OnFilterChange(DateTime? from, DateTime? to, string keyword)
        {
            // sending data
            if (from != null)
            {
                // A null bound leaves the previous value in Filter, so changing only one date
                // keeps the other. Dates are sent as date-only text in yyyy-MM-dd form.
                Filter["FromDate"] = from.Value.Date.ToString("yyyy-MM-dd");
            }
            if (to != null)
            {
                Filter["ToDate"] = to.Value.Date.ToString("yyyy-MM-dd");
            }

            // retrieving data with known condition
            IsLoading = true;
            // A filtered request always starts from the first row.
            Filter["Skip"] = 0.ToString();
            var orders = await new ApiService().GetInvoiceApproval(Filter);
            Items.Clear();
            Items.AddRange(orders.Items);
            NotifyViewCondition();
            // The error view shows exactly when the filtered result is empty.
            ToggleErrorView(!orders.Items.Any());
            ConfigSize(orders.NumberOfPages);
            IsLoading = false;
        }

        public void DeleteItem(string id)
        {
            // The id must be present in Items, because First throws when nothing matches.
            var itemToCompare = Items.Where(i => i.Id == id).First();
            Items.Remove(itemToCompare);

            // To Handle Sync when Condition has Reached for hiding list has empty
            NotifyViewCondition();         
        }

        void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
        }

        public void InitFromOnline()
        {
            Filter["Skip"] = 0.ToString();

            // Runs off the UI thread. Any exception goes to the handler below rather than to the
            // caller.
            Task.Run(async () =>
            {
                // Take is at least the number of rows already shown, so a reload keeps the list
                // the same length. With 45 rows loaded and a smaller DefaultTake, Take becomes
                // "45".
                Filter["Take"] = Math.Max(DefaultTake, Items.Count).ToString();

                IsLoadingMore = true;
                var result = await new ApiService().GetInvoiceApproval(Filter);
                if (result != null)
                {
                    if (result.Items != null)
                    {
                        // Rows are deduplicated with ItemComparer before replacing the whole list
                        // in one step.
                        var removeDuplicates = result.Items.Distinct(new ItemComparer()).ToList();
                        Items.ReplaceRange(removeDuplicates);
                        
                        ContentVisible = true;
                        FromOffline = false;

                        NotifyViewCondition();
                        ConfigSize(result.NumberOfPages);
                        IsLoadingMore = false;
                    }
                    else
                    {
                        await ToastNotification.ShowError(result.Message);
                    }
                }
            }).SafeFireAndForget(ex =>
            {
                // On any failure, the slow-connection message is set and the list is filled from
                // the local store instead.
                ShowError = false;
                SetErrorMessage(NoInternetConstant.SlowConnectionTitle, NoInternetConstant.SlowConnectionBody);
                InitFromOffline();
            });
        }

        public void InitFromOffline()
        {
            // Runs on the main thread because it updates bound properties and the item collection.
            DeviceMainThread(async () =>
            {
                Toggle(false);
                ContentVisible = true;
                FromOffline = true;
                StatusVisible = true;

                var targetBusPartner = App.LoginUser.BusinessPartnerId;
                // Offline data is read with the default paging, limited to the logged-in user's
                // business partner.
                var datas = await new ApiService().GetInvoiceAppFromDb(DefaultSkip, DefaultTake, targetBusPartner);
                Items.ReplaceRange(datas);
                NotifyViewCondition();
                Toggle(true);

                HideConnectionFailedView();
            });
        }
    }
}
