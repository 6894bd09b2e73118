/*
 * Wraps a QuotationClient for the quotation screens, passing each call through and unwrapping the
 * client's Data where a method returns a list. The approval listing and every write operation
 * first check Constants.DEMO_GRADE; when it is set they skip the client and return canned results,
 * and the approval rows are drawn from the in-memory DEMODATA list. The monthly, per-month and
 * detail reads have no such check and always go to the client. The only state is the client and
 * the demo list, both set up when the repository is built.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using DaltaLio.Helpers.Constants;
using DaltaLio.Models.Common;
using DaltaLio.RestApiClient.Sales;
using DaltaLio.Models.Dtos;
using DaltaLio.Models.Sales.Quotation;
using DaltaLio.Models.Sales.SalesOrder;
using DaltaLio.Models.Sales.SalesOrder.CreateSalesOrder;

namespace DaltaLio.Repository.Sales
{
    public class QuotationRepository
    {
        /// <summary>
        /// Created by the constructor and owned by this instance; every non-demo path goes through
        /// it.
        /// </summary>
        private readonly QuotationClient quotationClient;

        /// <summary>
        /// Five sample quotations read only by the demo branch of GetQuotationApprovals, which uses
        /// indices 1 and 2 (Ids "2" and "3"). Because this is an instance field initializer,
        /// DateTime.Now is taken when the repository is built, not when the list is read, so Id "2"
        /// is dated one day and Id "3" two days before construction.
        /// </summary>
        private readonly List<QuotationModel> DEMODATA = new List<QuotationModel>
        {
            new QuotationModel
            {
                // Entries differ in SalesDocStatus (null, PENDING, CLOSED, OPEN, CANCELLED in
                // order). Entry 1 alone has Status "X". Entry 5 alone leaves Subtotal unset, so it
                // keeps the type's default, and has a TotalAmount of 33 instead of 1000.
                Id = "1",
                Version = 1,
                ReferenceNo = "DRF#0069",
                PostingDate = DateTime.Now,
                ItemDate = DateTime.Now,
                Status = "X",
                TotalAmount = 1000,
                Subtotal = 1000,
                SalesDocStatus = null,
                Currency = "AUD",
                CustomerName = "Demo Customer One",
                CustomerCode = "12830"
            },

            new QuotationModel
            {
                Id = "2",
                Version = 2,
                ReferenceNo = "REF#0068",
                PostingDate = DateTime.Now.AddDays(-1),
                ItemDate = DateTime.Now.AddDays(-1),
                Status = "A",
                TotalAmount = 1000,
                Subtotal = 1000,
                SalesDocStatus = "PENDING",
                Currency = "AUD",
                CustomerName = "Demo Customer Two",
                CustomerCode = "98783"
            },

            new QuotationModel
            {
                Id = "3",
                Version = 3,
                ReferenceNo = "REF#0055",
                PostingDate = DateTime.Now.AddDays(-2),
                ItemDate = DateTime.Now.AddDays(-2),
                Status = "A",
                TotalAmount = 1000,
                Subtotal = 1000,
                SalesDocStatus = "CLOSED",
                Currency = "AUD",
                CustomerName = "SDN BHD",
                CustomerCode = "7827"
            },

            new QuotationModel
            {
                Id = "4",
                Version = 1,
                ReferenceNo = "REF#12111",
                Status = "A",
                PostingDate = DateTime.Now.AddDays(-3),
                ItemDate = DateTime.Now.AddDays(-3),
                SalesDocStatus = "OPEN",
                Currency = "AUD",
                TotalAmount = 1000,
                Subtotal = 1000,
                CustomerName = "Demo Customer Three",
                CustomerCode = "09102"
            },

            new QuotationModel
            {
                Id = "5",
                Version = 1,
                ReferenceNo = "REF#786786",
                Status = "A",
                PostingDate = DateTime.Now.AddDays(-3),
                ItemDate = DateTime.Now.AddDays(-3),
                TotalAmount = 33,
                SalesDocStatus = "CANCELLED",
                Currency = "AUD",
                CustomerName = "Demo Customer Four",
                CustomerCode = "09102"
            }
        };
        /// <summary>
        /// Each repository builds its own client, so two instances never share one.
        /// </summary>
        public QuotationRepository()
        {
            this.quotationClient = new QuotationClient();
        }

        /// <summary>
        /// Unlike the other list methods, this one builds the paginated response itself from the
        /// client's Data collection.
        /// </summary>
        public async Task<PaginatedListResponse<SalesOrderMonthModel>> GetQuotationMonthlySubmissions(string queryParams)
        {
            var result = await quotationClient.GetQuotationMonthlySubmissions(queryParams);
            // Both count arguments get the collection's own size, so 12 monthly rows give (data,
            // 12, 12) and an empty result gives (data, 0, 0).
            var paginatedResult = new PaginatedListResponse<SalesOrderMonthModel>(result.Data, result.Data.Count, result.Data.Count);
            return paginatedResult;
        }

        /// <summary>
        /// Passes month and year through with the query string and returns the client's Data, which
        /// is already the paginated list.
        /// </summary>
        public async Task<PaginatedListResponse<QuotationModel>> GetQuotationSubmissions(int month, int year, string queryParams)
        {
            var result = await quotationClient.GetQuotationSubmissions(month, year, queryParams);
            return result.Data;
        }

        /// <summary>
        /// Keeps the BaseResponse wrapper rather than unwrapping Data, so callers receive the
        /// client's response unchanged.
        /// </summary>
        public async Task<BaseResponse<QuotationModel>> GetQuotationDetails(string salesOrderId)
        {
            return await quotationClient.GetQuotationDetails(salesOrderId);
        }

        public async Task<PaginatedListResponse<QuotationApprovalModel>> GetQuotationApprovals(string queryParams)
        {
            // In demo mode the query string is ignored and four fixed approval rows are built
            // after a 500 ms wait.
            if (Constants.DEMO_GRADE)
            {
                await Task.Delay(500);
                List<QuotationApprovalModel> data = new List<QuotationApprovalModel>
                {
                    new QuotationApprovalModel
                    {
                        // Rows alternate between DEMODATA[1] and DEMODATA[2], so each of those two
                        // quotations appears twice with a different employee.
                        OrderDetails = DEMODATA[1],
                        EmployeeDetails = new EmployeeDetailsModel
                        {
                            Name = "Jane Doe",
                            Position = "Project Manager",
                        }
                    },

                     new QuotationApprovalModel
                    {
                        OrderDetails = DEMODATA[2],
                         EmployeeDetails = new EmployeeDetailsModel
                        {
                            Name = "John Smith",
                            Position = "Team Lead",
                        }
                    },

                      new QuotationApprovalModel
                    {
                          OrderDetails = DEMODATA[1],
                          EmployeeDetails = new EmployeeDetailsModel
                        {
                            Name = "Mary Major",
                            Position = "Sales Manager",
                        }
                    },

                       new QuotationApprovalModel
                    {
                          OrderDetails = DEMODATA[2],
                          EmployeeDetails = new EmployeeDetailsModel
                        {
                            Name = "Richard Roe",
                            Position = "Software Dev",
                        }
                    }
                };
                // data.Count is 4 here; the remaining two arguments are fixed at 2 regardless of
                // queryParams.
                return new PaginatedListResponse<QuotationApprovalModel>(data, data.Count, 2, 2);
            }
            var result = await quotationClient.GetQuotationApprovals(queryParams);
            return result.Data;
        }

        /// <summary>
        /// In demo mode the call waits one second and returns an approval whose Status is "A",
        /// without contacting the client; orderId and remarks are ignored.
        /// </summary>
        public async Task<BaseResponse<QuotationApprovalModel>> ApproveApplication(string orderId, string remarks)
        {
            if (Constants.DEMO_GRADE)
            {
                await Task.Delay(1000);
                return BaseResponse<QuotationApprovalModel>.Empty(new QuotationApprovalModel { Status = "A" });
            }
            return await quotationClient.ApproveApplication(orderId, remarks);
        }

        /// <summary>
        /// The demo branch mirrors ApproveApplication but returns a blank approval model with no
        /// Status set.
        /// </summary>
        public async Task<BaseResponse<QuotationApprovalModel>> RejectApplication(string applicationId, string remarks)
        {
            if (Constants.DEMO_GRADE)
            {
                await Task.Delay(1000);
                return BaseResponse<QuotationApprovalModel>.Empty(new QuotationApprovalModel());
            }
            return await quotationClient.RejectApplication(applicationId, remarks);
        }

        /// <summary>
        /// In demo mode this returns at once with an Empty-wrapped blank QuotationModel, awaiting
        /// nothing, so the request is never sent.
        /// </summary>
        public async Task<BaseResponse<QuotationModel>> ApplyQuotation(SalesOrderApplicationModel requestDto)
        {
            if (Constants.DEMO_GRADE)
            {
                return BaseResponse<QuotationModel>.Empty(new QuotationModel());
            }

            return await quotationClient.ApplyQuotation(requestDto);
        }

        /// <summary>
        /// Same demo short-circuit as ApplyQuotation; otherwise the draft id and request are
        /// forwarded together.
        /// </summary>
        public async Task<BaseResponse<QuotationModel>> SubmitDraftQuotation(string salesOrderApplicationId, SalesOrderApplicationModel requestDto)
        {
            if (Constants.DEMO_GRADE)
            {
                return BaseResponse<QuotationModel>.Empty(new QuotationModel());
            }
            return await quotationClient.SubmitDraftQuotation(salesOrderApplicationId, requestDto);
        }


        public async Task<BaseResponse<QuotationModel>> EditDraftQuotation(string applicationId, SalesOrderApplicationModel requestDto)
        {
            if (Constants.DEMO_GRADE)
            {
                return BaseResponse<QuotationModel>.Empty(new QuotationModel());
            }

            return await quotationClient.EditDraftQuotation(applicationId, requestDto);
        }

        /// <summary>
        /// Demo mode returns a blank model rather than a copy of the source quotation.
        /// </summary>
        public async Task<BaseResponse<QuotationModel>> DuplicateQuotation(string applicationId, SalesOrderApplicationModel requestDto)
        {
            if (Constants.DEMO_GRADE)
            {
                return BaseResponse<QuotationModel>.Empty(new QuotationModel());
            }

            return await quotationClient.DuplicateQuotation(applicationId, requestDto);
        }

        /// <summary>
        /// Demo mode returns an Empty response carrying an empty string.
        /// </summary>
        public async Task<BaseResponse<string>> DeleteQuotation(string applicationId)
        {
            if (Constants.DEMO_GRADE)
            {
                return BaseResponse<string>.Empty("");
            }

            return await quotationClient.DeleteQuotation(applicationId);
        }
    }
}
