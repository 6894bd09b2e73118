/*
 * Fetches payroll data: a monthly payout breakdown, year-to-date statutory figures, and payslip
 * and EA form documents as byte arrays, each through one GET whose query comes from a date or a
 * year. None of these methods throws on failure. Each returns the BaseResponse as received,
 * possibly null, so callers must check it themselves. GetPayoutBreakdown is the only one that
 * alters a failed response.
 */
using DaltaLio.Helpers;
using DaltaLio.Models.Dtos;
using DaltaLio.Models.HR.Payroll;
using System;
using System.Threading.Tasks;

namespace DaltaLio.RestApiClient.HR
{
    public class PayrollClient : RestClient
    {
        private const string BasePayrollURL = "/ess/payroll";
        private const string GetPayoutURL = BasePayrollURL + "/payout";
        private const string DownloadPayslipURL = BasePayrollURL + "/payslip/download";
        private const string GetStatutoryURL = BasePayrollURL + "/ytd";
        private const string DownloadEAFormURL = BasePayrollURL + "/eaform/download";

        public async Task<BaseResponse<PayoutModel>> GetPayoutBreakdown(DateTime payoutDate)
        {
            // Only the month and year of payoutDate are sent, so any day or time in the argument
            // is ignored. A date in March sends month=3 together with that date's year.
            var response = await GetGenericAsync<BaseResponse<PayoutModel>>(GetPayoutURL + $"?month={payoutDate.Month}&year={payoutDate.Year}");
            // A null response is returned as is; only a non-null failed response gets an empty
            // PayoutModel.
            if (response == null)
            {
                return response;
            }

            if (!response.Success)
            {
                response.Data = new PayoutModel();
            }

            return response;
        }

        public async Task<BaseResponse<byte[]>> DownloadPayslip(DateTime payoutDate)
        {
            // Both guards return the response unchanged, so a null or unsuccessful result reaches
            // the caller with Data left as the server sent it.
            var response = await GetGenericAsync<BaseResponse<byte[]>>(DownloadPayslipURL + $"?month={payoutDate.Month}&year={payoutDate.Year}");
            if (response == null)
            {
                return response;
            }

            if (!response.Success)
            {
                return response;
            }
            return response;
        }

        public async Task<BaseResponse<StatutoryModel>> GetStatutoryBreakdown()
        {
            // The year comes from DateTime.Now on the local clock, so this call takes no argument
            // and always asks for the current calendar year.
            var response = await GetGenericAsync<BaseResponse<StatutoryModel>>(GetStatutoryURL + $"?year={DateTime.Now.Year}");

            if (response == null)
            {
                return response;
            }

            if (!response.Success)
            {
                return response;
            }
            return response;
        }

        public async Task<BaseResponse<byte[]>> DownloadEAForm(string selectedYear)
        {
            // selectedYear is inserted as given, so the caller must supply it already in the form
            // the endpoint expects. Failures are returned untouched, as in DownloadPayslip.
            var response = await GetGenericAsync<BaseResponse<byte[]>>(DownloadEAFormURL + $"?year={selectedYear}");
            if (response == null)
            {
                return response;
            }

            if (!response.Success)
            {
                return response;
            }
            return response;
        }
    }
}
