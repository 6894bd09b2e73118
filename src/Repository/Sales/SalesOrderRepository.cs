/*
 * Wraps a SalesOrderClient for sales orders and for the lookups used while building one. The read
 * methods, covering submissions, details, approvals, doc status, addresses, contacts, employees
 * and tax codes, always call the client and either return its response whole or unwrap Data. Every
 * write method checks Constants.DEMO_GRADE first. When it is set, the method returns an Empty
 * response around a blank SalesOrderModel, or around an empty string for delete, without calling
 * the client and without any delay.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using DaltaLio.Helpers.Constants;
using DaltaLio.Models.Dtos;
using DaltaLio.Models.Sales.SalesOrder;
using DaltaLio.Models.Sales.SalesOrder.Create;
using DaltaLio.Models.Sales.SalesOrder.CreateSalesOrder;
using DaltaLio.RestApiClient.Sales;

namespace DaltaLio.Repository.Sales
{
    public class SalesOrderRepository
    {
        /// <summary>
        /// Owned by this instance; the constructor creates it, and because the field is readonly
        /// nothing replaces it afterwards.
        /// </summary>
        private readonly SalesOrderClient salesOrderClient;
        public SalesOrderRepository()
        {
            this.salesOrderClient = new SalesOrderClient();
        }

        public async Task<PaginatedListResponse<SalesOrderMonthModel>> GetSalesOrderMonthlySubmissions(string queryParams)
        {
            var result = await salesOrderClient.GetSalesOrderMonthlySubmissions(queryParams);
            // As in the quotation repository, the collection size is passed for both count
            // arguments, so 12 monthly rows give (data, 12, 12).
            var paginatedResult = new PaginatedListResponse<SalesOrderMonthModel>(result.Data, result.Data.Count, result.Data.Count);
            return paginatedResult;
        }

        /// <summary>
        /// The client's Data is already a PaginatedListResponse and is returned as is.
        /// </summary>
        public async Task<PaginatedListResponse<SalesOrderModel>> GetSalesOrderSubmissions(int month, int year, string queryParams)
        {
            var result = await salesOrderClient.GetSalesOrderSubmissions(month, year, queryParams);
            return result.Data;
        }

        public async Task<BaseResponse<SalesOrderModel>> GetSalesOrderDetails(string salesOrderId)
        {
            return await salesOrderClient.GetSalesOrderDetails(salesOrderId);
        }

        public async Task<PaginatedListResponse<SalesOrderApprovalModel>> GetSalesApprovals(string queryParams)
        {
            var result = await salesOrderClient.GetSalesOrderApprovals(queryParams);
            return result.Data;
        }

        /// <summary>
        /// Keeps the BaseResponse wrapper, like GetSalesOrderDetails.
        /// </summary>
        public async Task<BaseResponse<SalesOrderModel>> CheckSalesOrderDocStatus(string salesOrderId)
        {
            return await salesOrderClient.CheckSalesOrderDocStatus(salesOrderId);
        }

        /// <summary>
        /// Lookups keyed by bpCode; only the Data list is returned and the rest of the client's
        /// response is dropped.
        /// </summary>
        public async Task<List<SalesOrderBPAddressModel>> GetSalesOrderBPAddresses(string bpCode)
        {
            var result = await salesOrderClient.GetBPAddressess(bpCode);
            return result.Data;
        }

        public async Task<List<SalesOrderBPContactModel>> GetSalesOrderBPContacts(string bpCode)
        {
            var result = await salesOrderClient.GetBPContacts(bpCode);
            return result.Data;
        }

        /// <summary>
        /// Takes no key; like the tax-code lookup below it, it returns the client's Data list as
        /// is.
        /// </summary>
        public async Task<List<SalesOrderBPEmployeeModel>> GetSalesOrderBPEmployees()
        {
            var result = await salesOrderClient.GetBPEmployees();
            return result.Data;
        }

        public async Task<List<SalesOrderTaxCodeModel>> GetSalesOrderTaxCode()
        {
            var result = await salesOrderClient.GetTaxCode();
            return result.Data;
        }

        /// <summary>
        /// Demo mode returns a blank model and ignores the id and remarks; unlike the quotation
        /// version it does not wait or set Status.
        /// </summary>
        public async Task<BaseResponse<SalesOrderModel>> ApproveApplication(string salesOrderApplicationId, string remarks)
        {
            if (Constants.DEMO_GRADE)
            {
                return BaseResponse<SalesOrderModel>.Empty(new SalesOrderModel());
            }

            return await salesOrderClient.ApproveApplication(salesOrderApplicationId, remarks);
        }

        public async Task<BaseResponse<SalesOrderModel>> RejectApplication(string salesOrderApplicationId, string remarks)
        {
            if (Constants.DEMO_GRADE)
            {
                return BaseResponse<SalesOrderModel>.Empty(new SalesOrderModel());
            }

            return await salesOrderClient.RejectApplication(salesOrderApplicationId, remarks);
        }

        /// <summary>
        /// Demo mode skips the client entirely, so nothing is sent for the application.
        /// </summary>
        public async Task<BaseResponse<SalesOrderModel>> ApplySalesOrder(SalesOrderApplicationModel requestDto)
        {
            if (Constants.DEMO_GRADE)
            {
                return BaseResponse<SalesOrderModel>.Empty(new SalesOrderModel());
            }

            return await salesOrderClient.ApplySalesOrder(requestDto);
        }

        public async Task<BaseResponse<SalesOrderModel>> SubmitDraftSalesOrder(string salesOrderApplicationId, SalesOrderApplicationModel requestDto)
        {
            if (Constants.DEMO_GRADE)
            {
                return BaseResponse<SalesOrderModel>.Empty(new SalesOrderModel());
            }
            return await salesOrderClient.SubmitDraftSalesOrder(salesOrderApplicationId, requestDto);
        }


        /// <summary>
        /// Forwards to the client's EditSalesOrder, whose name differs from this method's.
        /// </summary>
        public async Task<BaseResponse<SalesOrderModel>> EditDraftSalesOrder(string salesOrderApplicationId, SalesOrderApplicationModel requestDto)
        {
            if (Constants.DEMO_GRADE)
            {
                return BaseResponse<SalesOrderModel>.Empty(new SalesOrderModel());
            }

            return await salesOrderClient.EditSalesOrder(salesOrderApplicationId, requestDto);
        }

        public async Task<BaseResponse<SalesOrderModel>> DuplicateSalesOrder(string salesOrderApplicationId, SalesOrderApplicationModel requestDto)
        {
            if (Constants.DEMO_GRADE)
            {
                return BaseResponse<SalesOrderModel>.Empty(new SalesOrderModel());
            }

            return await salesOrderClient.DuplicateSalesOrder(salesOrderApplicationId, requestDto);
        }

        /// <summary>
        /// Demo mode returns an Empty response carrying an empty string in place of the client's
        /// result.
        /// </summary>
        public async Task<BaseResponse<string>> DeleteSalesOrder(string salesOrderApplicationId)
        {
            if (Constants.DEMO_GRADE)
            {
                return BaseResponse<string>.Empty("");
            }

            return await salesOrderClient.DeleteSalesOrder(salesOrderApplicationId);
        }
    }
}
