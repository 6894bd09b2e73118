/*
 * Fetches customer aging data from the sales partner endpoints: a paged list, one customer's
 * monthly record, and per-month details. Each call separates two failures. No response at all
 * raises TypeLoadException with a fixed text, while a response whose Success is not true is
 * wrapped whole in ApiErrorException, so the caller keeps the server's payload.
 */
using DaltaLio.Helpers;
using DaltaLio.Models.Dtos;
using DaltaLio.Models.Sales.CustomerAging;
using Newtonsoft.Json;
using System;
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace DaltaLio.RestApiClient.Sales
{
    public class CustomerAgingClient : RestClient
    {
        private const string BaseCustomerAgingURL = "/sales/partners/customeraging";
        private const string CustomerAgingMonthlyURL = "/sales/partners/customeraging/{0}";
        /// <summary>
        /// bpCode fills {0} and monthCode fills {1}, so "C1" and "M2" give
        /// "/sales/partners/customeraging/C1/details/M2".
        /// </summary>
        private const string CustomerAgingDetailsURL = "/sales/partners/customeraging/{0}/details/{1}";

        public async Task<BaseResponse<PaginatedListResponse<CustomerAgingModel>>> GetCustomerAgingList(string queryParams)
        {
            // queryParams is appended after "?" unchanged, and an empty value leaves a trailing
            // "?".
            var url = $"{BaseCustomerAgingURL}?{queryParams}";
            var response = await GetGenericAsync<BaseResponse<PaginatedListResponse<CustomerAgingModel>>>(url);
            if (response == null)
            {
                throw new TypeLoadException("Something went wrong. Please try again.");
            }
            if (response.Success != true)
            {
                // The full response object, not just its message, is handed to the exception, so a
                // caller that catches it can read the server's error details.
                throw new ApiErrorException<PaginatedListResponse<CustomerAgingModel>>(response);
            }
            return response;
        }
        public async Task<BaseResponse<CustomerAgingModel>> GetCustomerAgingMonthly(string bpCode)
        {
            // The surrounding interpolation adds nothing; the URL is the formatted template with
            // bpCode as the final path segment.
            var url = $"{String.Format(CustomerAgingMonthlyURL, bpCode)}";
            var response = await GetGenericAsync<BaseResponse<CustomerAgingModel>>(url);
            if (response == null)
            {
                throw new TypeLoadException("Something went wrong. Please try again.");
            }
            if (response.Success != true)
            {
                throw new ApiErrorException<CustomerAgingModel>(response);
            }
            return response;
        }
        public async Task<BaseResponse<System.Collections.ObjectModel.ObservableCollection<CustomerAgingModel>>> GetCustomerAgingDetails(string bpCode, string monthCode)
        {
            var url = $"{String.Format(CustomerAgingDetailsURL, bpCode, monthCode)}";
            var response = await GetGenericAsync<BaseResponse<System.Collections.ObjectModel.ObservableCollection<CustomerAgingModel>>>(url);
            if (response == null)
            {
                throw new TypeLoadException("Something went wrong. Please try again.");
            }
            if (response.Success != true)
            {
                throw new ApiErrorException<System.Collections.ObjectModel.ObservableCollection<CustomerAgingModel>>(response);
            }
            return response;
        }
    }
}
