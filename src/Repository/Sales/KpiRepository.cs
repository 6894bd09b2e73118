/*
 * Passes KPI queries to one KpiClient created with the repository and returns the client's
 * response unchanged, with no fixed-data branch.
 */
using System.Threading.Tasks;
using DaltaLio.Models.Dtos;
using DaltaLio.Models.Sales.KPI;
using DaltaLio.RestApiClient.Sales;

namespace DaltaLio.Repository.Sales
{
    public class KpiRepository
    {
        private readonly KpiClient kpiClient;

        public KpiRepository()
        {
            kpiClient = new KpiClient();
        }


        public async Task<BaseResponse<KpiModel>> GetKpi(string queryParams)
        {
            return await kpiClient.GetKpi(queryParams);
        } 
    }
}
