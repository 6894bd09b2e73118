/*
 * Fetches KPI dashboard data with a single GET and turns a null or unsuccessful reply into a
 * TypeLoadException.
 */
using DaltaLio.Models.Dtos;
using DaltaLio.Models.Sales.KPI;
using System.Threading.Tasks;

namespace DaltaLio.RestApiClient.Sales
{
    public class KpiClient : RestClient
    {
        const string BaseKpiURL = "/kpi/dashboard";
        public KpiClient()
        {
        }

        public async Task<BaseResponse<KpiModel>> GetKpi(string queryParams)
        {
            // queryParams follows '?' verbatim, so "month=3" gives "/kpi/dashboard?month=3".
            var response = await GetGenericAsync<BaseResponse<KpiModel>>($"{BaseKpiURL}?{queryParams}");

            if (response == null || !response.Success)
            {
                throw new System.TypeLoadException(response != null ? response.Message : "Something went wrong. Please try again.");
            }
            return response;
        }


    }
}
