/*
 * Reads stock alerts and single-item stock details through StockAlertClient, or returns generated
 * placeholders when Constants.DEMO_GRADE is set.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using DaltaLio.Helpers.Constants;
using DaltaLio.Models.Dtos;
using DaltaLio.Models.Sales.StockAlert;
using DaltaLio.RestApiClient.Sales;

namespace DaltaLio.Repository.Sales
{
    public class StockAlertRepository
    {
        private readonly StockAlertClient stockAlertClient;
        public StockAlertRepository()
        {
            this.stockAlertClient = new StockAlertClient();
        }

        public async Task<PaginatedListResponse<StockAlertModel>> GetStocks(string queryParams)
        {
            if (Constants.DEMO_GRADE)
            {
                var res = new List<StockAlertModel>();
                // The loop runs for i = 3 to 9, giving seven items; for i = 3 the code is
                // "ST#1021013", the name "AS-10213", and OnHand equals MinLevel at 3.
                for (int i = 3; i < 10; i++)
                    res.Add(new StockAlertModel
                    {
                        ItemCode = "ST#102101" + i,
                        ItemName = "AS-1021" + i,
                        OnHand = i,
                        MinLevel = i
                    });
                // The three numeric arguments are fixed at 1, whatever the seven items and
                // queryParams.
                return new PaginatedListResponse<StockAlertModel>(res, 1, 1, 1);
            }

            var result = await this.stockAlertClient.GetStockAlert(queryParams);
            return result.Data;
        }

        public async Task<BaseResponse<StockAlertModel>> GetStockDetails(string itemCode)
        {
            if (Constants.DEMO_GRADE)
            {
                // The demo response wraps null, so callers get no model to read.
                return BaseResponse<StockAlertModel>.Empty(null);
            }

            var result = await this.stockAlertClient.GetStockAlertDetails(itemCode);
            return result;
        }
    }
}
