/*
 * Passes payout and statutory breakdown requests, and payslip and EA form downloads, to a
 * PayrollClient made in the constructor, and returns its responses unchanged. Unlike the other HR
 * repositories, it has no DEMO_GRADE branches.
 */
using System;
using System.Threading.Tasks;
using DaltaLio.Helpers.Constants;
using DaltaLio.Models.Dtos;
using DaltaLio.Models.HR.Claim;
using DaltaLio.Models.HR.Payroll;
using DaltaLio.RestApiClient.HR;

namespace DaltaLio.Repository.HR
{
    public class PayrollRepository
    {
        private readonly PayrollClient payrollClient;

        public PayrollRepository()
        {
            payrollClient = new PayrollClient();
        }
        
        public async Task<BaseResponse<PayoutModel>> GetPayoutBreakdown(DateTime payoutDate)
        {
            return await payrollClient.GetPayoutBreakdown(payoutDate);
        }

        /// <summary>
        /// The payslip comes back as a raw byte array inside the response. The repository does not
        /// inspect or save it.
        /// </summary>
        public async Task<BaseResponse<byte[]>> DownloadPayslip(DateTime payoutDate)
        {
            return await payrollClient.DownloadPayslip(payoutDate);
        }
        
        public async Task<BaseResponse<StatutoryModel>> GetStatutoryBreakdown()
        {
            return await payrollClient.GetStatutoryBreakdown();
        }

        public async Task<BaseResponse<byte[]>> DownloadEAForm(string selectedYear)
        {
            // The year is passed as a string, exactly as given, with no parsing or range check
            // here.
            return await payrollClient.DownloadEAForm(selectedYear);
        }
    }
}
