/*
 * Serves delivery order data either from canned in-memory records or from a DeliveryOrderClient,
 * and each call picks the source by checking Constants.DEMO_GRADE. Every public method has the
 * same shape: when the flag is set it may wait on Task.Delay and then returns fixed demo results,
 * and otherwise it awaits the matching client call and returns that response or its Data. The
 * constructor creates both the client and the DEMODATA list, which the list, approval and by-id
 * methods share. The by-id method writes extra detail into those shared entries, so later reads
 * see the changes. Nothing beyond construction has to happen before any call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DaltaLio.Helpers.Constants;
using DaltaLio.Models.BusinessPartner.BusinessPartnerModel;
using DaltaLio.Models.Common;
using DaltaLio.Models.Dtos;
using DaltaLio.Models.Sales.DeliveryOrder;
using DaltaLio.Models.Sales.DeliveryOrder.Create;
using DaltaLio.Models.Sales.SalesOrder;
using DaltaLio.Models.Sales.SalesOrder.CreateSalesOrder;
using DaltaLio.RestApiClient.Sales;

namespace DaltaLio.Repository.Sales
{
    /// <summary>
    /// Each instance builds its own client and its own demo list, so changes made to demo entries
    /// through one instance are not visible through another.
    /// </summary>
    public class DeliveryOrderRepository
    {
        private readonly DeliveryOrderClient deliveryOrderClient;
        /// <summary>
        /// Holds five summary records with Ids "1" to "5". GetOrderApprovals reads indexes 1 and 2
        /// (Ids "2" and "3"), and GetDeliveryOrderById finds entries by Id and fills in their
        /// detail fields in place.
        /// </summary>
        private readonly List<DeliveryOrderModel> DEMODATA;

        public DeliveryOrderRepository()
        {
            // The client is created even when demo mode is on, although demo paths never call it.
            deliveryOrderClient = new DeliveryOrderClient();
            DEMODATA = new List<DeliveryOrderModel>()
            {
                new DeliveryOrderModel()
                {
                    Id = "1", ReferenceNo = "DRF# 0069", BPReferenceNo = "21292,1029", PostingDate = DateTime.Now,
                    Status = "X", TotalAmount = 100, SalesDocStatus = null, Currency = "AUD"
                },
                new DeliveryOrderModel()
                {
                    Id = "2", ReferenceNo = "REF# 0068", BPReferenceNo = "9893,56352",
                    PostingDate = DateTime.Now.AddDays(-1),
                    Status = "A", TotalAmount = 88, SalesDocStatus = "PENDING", Currency = "AUD"
                },
                new DeliveryOrderModel()
                {
                    Id = "3", ReferenceNo = "DO# 0055", BPReferenceNo = "7453,2894",
                    PostingDate = DateTime.Now.AddDays(-2),
                    Status = "A", TotalAmount = 33, SalesDocStatus = "CLOSED", Currency = "AUD"
                },
                new DeliveryOrderModel()
                {
                    Id = "4", ReferenceNo = "DO# 12111", Status = "A", BPReferenceNo = "5200,1230",
                    PostingDate = DateTime.Now.AddDays(-3),
                    TotalAmount = 33, SalesDocStatus = "OPEN", Currency = "AUD"
                },
                new DeliveryOrderModel()
                {
                    Id = "5", ReferenceNo = "DO# 786786", Status = "A", BPReferenceNo = "5642",
                    PostingDate = DateTime.Now.AddDays(-3),
                    TotalAmount = 33, SalesDocStatus = "CANCELLED", Currency = "AUD"
                }
            };
        }

        /// <summary>
        /// Returns per-month record counts, either fixed demo rows or the client's result rewrapped
        /// as a single page.
        /// </summary>
        public async Task<PaginatedListResponse<SalesOrderMonthModel>> GetDeliveryOrderMonthSubmissions(
            string queryParams)
        {
            // The flag is read on every call, so each request goes to exactly one source, demo
            // data or client.
            if (Constants.DEMO_GRADE)
            {
                // Demo replies wait one second before returning.
                await Task.Delay(1000);
                // Builds seven rows: six with Month 1 to 6, and a final row with Month 0 whose
                // label groups older orders instead of naming a month.
                List<SalesOrderMonthModel> data = new List<SalesOrderMonthModel>()
                {
                    new SalesOrderMonthModel() {RecordCount = 2, SalesOrderDate = "Jan, 2023", Month = 1, Year = 2023},
                    new SalesOrderMonthModel() {RecordCount = 6, SalesOrderDate = "Feb, 2023", Month = 2, Year = 2023},
                    new SalesOrderMonthModel() {RecordCount = 13, SalesOrderDate = "Mar, 2023", Month = 3, Year = 2023},
                    new SalesOrderMonthModel() {RecordCount = 8, SalesOrderDate = "Apr, 2023", Month = 4, Year = 2023},
                    new SalesOrderMonthModel() {RecordCount = 11, SalesOrderDate = "May, 2023", Month = 5, Year = 2023},
                    new SalesOrderMonthModel()
                        {RecordCount = 25, SalesOrderDate = "June, 2023", Month = 6, Year = 2023},
                    new SalesOrderMonthModel()
                    {
                        RecordCount = 18, SalesOrderDate = "DO more than 6 months", Month = 0, Year = 2023
                    }
                };

                // Both numeric arguments are the list's own count, which is 7 here.
                return new PaginatedListResponse<SalesOrderMonthModel>(data, data.Count, data.Count);
            }

            // queryParams is passed to the client unchanged.
            var result = await deliveryOrderClient.GetDeliveryOrderMonthSubmissions(queryParams);

            // Only result.Data is kept; its count fills both numeric arguments, the same way the
            // demo branch does.
            return new PaginatedListResponse<SalesOrderMonthModel>(result.Data, result.Data.Count, result.Data.Count);
        }

        /// <summary>
        /// month and year are used only by the client call, and the demo branch ignores them.
        /// </summary>
        public async Task<PaginatedListResponse<DeliveryOrderModel>> GetDeliveryOrderSubmissions(
            int month, int year,
            string queryParams)
        {
            if (Constants.DEMO_GRADE)
            {
                await Task.Delay(1000);
                // Returns all five DEMODATA entries whatever month, year or query is given, with
                // the fixed numbers 10, 2, 2 in the response.
                return new PaginatedListResponse<DeliveryOrderModel>(DEMODATA, 10, 2, 2);
            }

            var result = await deliveryOrderClient.GetDeliveryOrders(month, year, queryParams);
            // Unlike the month list, the client's Data is returned as is rather than rewrapped.
            return result.Data;
        }

        /// <summary>
        /// Lists orders awaiting approval, each paired with employee details.
        /// </summary>
        public async Task<PaginatedListResponse<DeliveryOrderApprovalModel>> GetOrderApprovals(string queryParams)
        {
            if (Constants.DEMO_GRADE)
            {
                // The demo delay here is half a second, shorter than in the other demo methods.
                await Task.Delay(500);
                return new PaginatedListResponse<DeliveryOrderApprovalModel>(
                    new List<DeliveryOrderApprovalModel>()
                    {
                        new DeliveryOrderApprovalModel()
                        {
                            // These entries point at the same DEMODATA objects, not copies, so
                            // detail written by GetDeliveryOrderById shows up here too; each of
                            // the two orders appears twice with different employees.
                            OrderDetails = DEMODATA[1],
                            EmployeeDetails = new EmployeeDetailsModel()
                                {Name = "Alex Sample", Position = "Project Manager"},
                        },
                        new DeliveryOrderApprovalModel()
                        {
                            OrderDetails = DEMODATA[2],
                            EmployeeDetails = new EmployeeDetailsModel()
                                {Name = "Jordan Example", Position = "Team Lead"}
                        },
                        new DeliveryOrderApprovalModel()
                        {
                            OrderDetails = DEMODATA[1],
                            EmployeeDetails = new EmployeeDetailsModel()
                                {Name = "Casey Demo", Position = "Sales Manager"}
                        },
                        new DeliveryOrderApprovalModel()
                        {
                            OrderDetails = DEMODATA[2],
                            EmployeeDetails = new EmployeeDetailsModel()
                                {Name = "Taylor Test", Position = "Software Dev"}
                        },
                    }, 10, 2, 2);
            }

            // queryParams is forwarded unchanged, and only Data is returned.
            var result = await deliveryOrderClient.GetDeliveryOrderApprovals(queryParams);

            return result.Data;
        }

        /// <summary>
        /// In demo mode, finds the summary record by Id and fills it out into a full document;
        /// otherwise it returns the client's response directly.
        /// </summary>
        public async Task<BaseResponse<DeliveryOrderModel>> GetDeliveryOrderById(string id)
        {
            // Used only for the first item's OpenQty below.
            var count = 1;
            if (Constants.DEMO_GRADE)
            {
                await Task.Delay(1000);

                // Matches on exact string equality against Ids "1" to "5".
                var result = DEMODATA.Find(d => d.Id == id);

                // These assignments change the shared list entry itself, so every later demo read
                // of this Id gets the filled-in fields, and PostingDate is reset to the current
                // time on each call.
                result.Comments = @"Lorem Ipsum ailask oaisjd";
                result.PostingDate = DateTime.Now;
                result.DocDate = DateTime.Now;
                result.ContactPerson = "Morgan Contact";
                result.DeliveryDate = DateTime.Now.AddDays(1);
                result.BpDetails = new BusinessPartnerModel()
                {
                    CardCode = "C42000",
                    Currency = "AUD",
                    CardName = "SAMPLE TRADING COMPANY",
                    Phone1 = "00000001",
                    Phone2 = "00000002",
                    ContactEL1 = "00000003",
                    Email = "buyer@mail.example",
                };
                // Each call replaces the line list with three new items rather than adding to the
                // old one.
                result.DocItems = new List<DeliveryOrderItemModel>()
                {
                    new DeliveryOrderItemModel()
                    {
                        // count++ assigns the current value, so OpenQty becomes 1 and count
                        // becomes 2, which nothing reads afterward.
                        ItemCode = "RF1012", ItemName = "ABC Stapler T700", DeliveryQty = 100
                        , Price = 120, ItemTotalPrice = 120, DelDate = DateTime.Now, SONo = "SO#9091",
                        OpenQty = count++, Qty = 2, UomValue = "Unit",
                        LineComment = "Lorem Impusm",
                        TaxCode = "C2", ItemTaxAmount = 0
                    },
                    new DeliveryOrderItemModel()
                    {
                        ItemCode = "RF989201", ItemName = "CDF Tapler T0900", DeliveryQty = 100
                        , Price = 120, ItemTotalPrice = 120, DelDate = DateTime.Now,
                        UomValue = "Bag",
                        LineComment = "Proceed Impusm",
                        TaxCode = "C2", ItemTaxAmount = 0
                    },
                    new DeliveryOrderItemModel()
                    {
                        ItemCode = "RF86372", ItemName = "ABC Stapler T780", DeliveryQty = 100
                        , Price = 120, ItemTotalPrice = 120, DelDate = DateTime.Now,
                         UomValue = "Pack",
                        LineComment = "Lorem Impusm",
                        TaxCode = "C2", ItemTaxAmount = 0
                    },
                };
                result.RequesterDetails = new SalesOrderRequesterModel()
                {
                    Name = "Riley Requester"
                };
                result.Address = @"1 Sample Street, , 0000, Sampletown, AU";
                // Two approval steps, both at CurrStep 1 with Status "A".
                result.ApprovalStatusList = new List<ApprovalStatusModel>()
                {
                    new ApprovalStatusModel()
                    {
                        CurrStep = 1, Status = "A", EmployeeDetails = new EmployeeDetailsModel() {Name = "Drew Approver"}
                    },
                    new ApprovalStatusModel()
                    {
                        CurrStep = 1, Status = "A", EmployeeDetails = new EmployeeDetailsModel() {Name = "Jamie Reviewer"}
                    }
                };
                // Uses the same two employees as the approval list, but with Status "P".
                result.CancellationStatusList = new List<ApprovalStatusModel>()
                {
                    new ApprovalStatusModel()
                    {
                        CurrStep = 1, Status = "P", EmployeeDetails = new EmployeeDetailsModel() {Name = "Drew Approver"}
                    },
                    new ApprovalStatusModel()
                    {
                        CurrStep = 1, Status = "P", EmployeeDetails = new EmployeeDetailsModel() {Name = "Jamie Reviewer"}
                    }
                };

                // Wraps the mutated shared entry itself, so a caller holding it shares state with
                // DEMODATA.
                return BaseResponse<DeliveryOrderModel>.Empty(result);
            }


            // In live mode, the client's response is returned without any local change.
            return await deliveryOrderClient.GetDeliveryOrderById(id);
        }

        /// <summary>
        /// Sends an approval with remarks for orderId, or in demo mode returns a model with Status
        /// "A".
        /// </summary>
        public async Task<BaseResponse<DeliveryOrderApprovalModel>> ApproveApplication(string orderId, string remarks)
        {
            if (Constants.DEMO_GRADE)
            {
                await Task.Delay(1000);
                return BaseResponse<DeliveryOrderApprovalModel>.Empty(new DeliveryOrderApprovalModel()
                    {Status = "A"});
            }


            return await deliveryOrderClient.ApproveApplication(orderId, remarks);
        }

        /// <summary>
        /// In demo mode, a rejection returns an empty approval model with no Status set.
        /// </summary>
        public async Task<BaseResponse<DeliveryOrderApprovalModel>> RejectApplication(string applicationId,
            string remarks)
        {
            if (Constants.DEMO_GRADE)
            {
                await Task.Delay(1000);
                return BaseResponse<DeliveryOrderApprovalModel>.Empty(new DeliveryOrderApprovalModel());
            }


            return await deliveryOrderClient.RejectApplication(applicationId, remarks);
        }

        /// <summary>
        /// In demo mode, deletion returns immediately with an empty string and no delay, and
        /// DEMODATA is not touched.
        /// </summary>
        public async Task<BaseResponse<string>> DeleteApplication(string deliveryOrderId)
        {
            if (Constants.DEMO_GRADE)
            {
                // Has no await, so the task completes synchronously.
                return BaseResponse<string>.Empty("");
            }


            return await deliveryOrderClient.DeleteApplication(deliveryOrderId);
        }

        /// <summary>
        /// Sends a new delivery order request, or returns a blank DeliveryOrderModel in demo mode.
        /// </summary>
        public async Task<BaseResponse<DeliveryOrderModel>> ApplyDeliveryOrder(
            SalesOrderApplicationModel requestDto)
        {
            if (Constants.DEMO_GRADE)
            {
                return BaseResponse<DeliveryOrderModel>.Empty(new DeliveryOrderModel());
            }

            return await deliveryOrderClient.ApplyDeliveryOrder(requestDto);
        }

        /// <summary>
        /// Submits an existing draft identified by applicationId using requestDto's contents. In
        /// demo mode it returns a blank model and stores nothing.
        /// </summary>
        public async Task<BaseResponse<DeliveryOrderModel>> SubmitDraftDeliveryOrder(string applicationId,
            SalesOrderApplicationModel requestDto)
        {
            if (Constants.DEMO_GRADE)
            {
                return BaseResponse<DeliveryOrderModel>.Empty(new DeliveryOrderModel());
            }

            return await deliveryOrderClient.SubmitDraftDeliveryOrder(applicationId, requestDto);
        }

        /// <summary>
        /// Edits a draft identified by applicationId. In demo mode it returns a blank model without
        /// touching DEMODATA.
        /// </summary>
        public async Task<BaseResponse<DeliveryOrderModel>> EditDraftDeliveryOrder(string applicationId,
            SalesOrderApplicationModel requestDto)
        {
            if (Constants.DEMO_GRADE)
            {
                return BaseResponse<DeliveryOrderModel>.Empty(new DeliveryOrderModel());
            }

            return await deliveryOrderClient.EditDraftDeliveryOrder(applicationId, requestDto);
        }

        /// <summary>
        /// Creates a copy based on applicationId and requestDto through the client. In demo mode it
        /// returns a blank model and adds nothing to DEMODATA.
        /// </summary>
        public async Task<BaseResponse<DeliveryOrderModel>> DuplicateDeliveryOrder(string applicationId,
            SalesOrderApplicationModel requestDto)
        {
            if (Constants.DEMO_GRADE)
            {
                return BaseResponse<DeliveryOrderModel>.Empty(new DeliveryOrderModel());
            }

            return await deliveryOrderClient.DuplicateDeliveryOrder(applicationId, requestDto);
        }
    }
}
