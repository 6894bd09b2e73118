/*
 * Sits between callers and InvoiceClient for invoice data and invoice actions. Each public method
 * first checks Constants.DEMO_GRADE: when it is set, the method builds its result in code, and
 * otherwise it awaits the matching InvoiceClient call and passes that result on. In the fixed
 * branch, the read methods wait 500 or 1000 ms first, while the write and delete methods return at
 * once. GetInvoiceSubmissions, GetOrderApprovals and GetInvoiceById all draw on the one DEMODATA
 * list filled in the constructor. No method depends on another having been called first.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using DaltaLio.Helpers.Constants;
using DaltaLio.Models.Common;
using DaltaLio.Models.BusinessPartner.BusinessPartnerModel;
using DaltaLio.Models.Dtos;
using DaltaLio.Models.Sales.Invoice;
using DaltaLio.Models.Sales.SalesOrder;
using DaltaLio.Models.Sales.SalesOrder.CreateSalesOrder;
using DaltaLio.RestApiClient.Sales;

namespace DaltaLio.Repository.Sales
{
    public class InvoiceRepository
    {
        /// <summary>
        /// Every live branch goes through this client. It is created once per repository, so all
        /// calls on one instance share it.
        /// </summary>
        private readonly InvoiceClient invoiceClient;
        /// <summary>
        /// Holds four invoice records with Ids "1" to "4" for the fixed branches. GetOrderApprovals
        /// reads it by index 1 and 2, and GetInvoiceById looks entries up by Id, so removing,
        /// reordering or renumbering entries changes both.
        /// </summary>
        private readonly List<InvoiceModel> DEMODATA;

        /// <summary>
        /// Builds the client and the record list, and takes no arguments.
        /// </summary>
        public InvoiceRepository()
        {
            invoiceClient = new InvoiceClient();

            // Dates come from DateTime.Now at construction time, stepping back 0, 1, 2 and 3 days,
            // so the list runs newest first. Status takes the values X, P and A, and
            // SalesDocStatus is null, CLOSED or OPEN. One entry is in MYR and the other three are
            // in AUD.
            DEMODATA = new List<InvoiceModel>
            {
                new InvoiceModel
                {
                    Id = "1",
                    ReferenceNo = "DRF# 0069",
                    PostingDate = DateTime.Now,
                    ItemDate = DateTime.Now,
                    Status = "X",
                    TotalAmount = (decimal) 1400.00,
                    Subtotal = (decimal) 1400.00,
                    SalesDocStatus = null,
                    Currency = "AUD",
                    CustomerName = "Sample Trading Co",
                    CustomerCode = "12830"
                },
                new InvoiceModel
                {
                    Id = "2",
                    ReferenceNo = "REF# 0068",
                    PostingDate = DateTime.Now.AddDays(-1),
                    ItemDate = DateTime.Now.AddDays(-1),
                    Status = "P",
                    TotalAmount = (decimal) 1400.00,
                    Subtotal = (decimal) 1400.00,
                    SalesDocStatus = null,
                    Currency = "AUD",
                    CustomerName = "Demo Holdings Co",
                    CustomerCode = "98783"
                },
                new InvoiceModel
                {
                    Id = "3",
                    ReferenceNo = "DO# 0055",
                    PostingDate = DateTime.Now.AddDays(-2),
                    ItemDate = DateTime.Now.AddDays(-2),
                    Status = "A",
                    TotalAmount = (decimal) 1400.00,
                    Subtotal = (decimal) 1400.00,
                    SalesDocStatus = "CLOSED",
                    Currency = "AUD",
                    CustomerName = "Example Works",
                    CustomerCode = "625213"
                },
                new InvoiceModel
                {
                    Id = "4",
                    ReferenceNo = "DO# 12111",
                    Status = "A",
                    PostingDate = DateTime.Now.AddDays(-3),
                    ItemDate = DateTime.Now.AddDays(-3),
                    TotalAmount = (decimal) 1400.00,
                    Subtotal = (decimal) 1400.00,
                    SalesDocStatus = "OPEN",
                    Currency = "MYR",
                    CustomerName = "Test Industries",
                    CustomerCode = "648313"
                },
            };
        }


        /// <summary>
        /// Returns invoice counts grouped by month. queryParams is used only by the live branch.
        /// </summary>
        public async Task<PaginatedListResponse<SalesOrderMonthModel>> GetInvoiceMonthSubmissions(string queryParams)
        {
            if (Constants.DEMO_GRADE)
            {
                // Waits one second before returning the fixed rows.
                await Task.Delay(1000);
                // Builds seven rows: six calendar months (Month 1 to 6) and a last row with Month
                // 0. The Month 0 row is not a calendar month, and its label names it as older open
                // invoices.
                var salesOrderList = new List<SalesOrderMonthModel>
                {
                    new SalesOrderMonthModel
                    {
                        RecordCount = 2,
                        SalesOrderDate = "Jan, 2023",
                        Month = 1,
                        Year = 2023
                    },
                    new SalesOrderMonthModel
                    {
                        RecordCount = 6,
                        SalesOrderDate = "Feb, 2023",
                        Month = 2,
                        Year = 2023
                    },
                    new SalesOrderMonthModel
                    {
                        RecordCount = 13,
                        SalesOrderDate = "Mar, 2023",
                        Month = 3,
                        Year = 2023
                    },
                    new SalesOrderMonthModel
                    {
                        RecordCount = 8,
                        SalesOrderDate = "Apr, 2023",
                        Month = 4,
                        Year = 2023
                    },
                    new SalesOrderMonthModel
                    {
                        RecordCount = 11,
                        SalesOrderDate = "May, 2023",
                        Month = 5,
                        Year = 2023
                    },
                    new SalesOrderMonthModel
                    {
                        RecordCount = 25,
                        SalesOrderDate = "June, 2023",
                        Month =  6,
                        Year = 2023
                    },
                    new SalesOrderMonthModel
                    {
                        RecordCount = 18,
                        SalesOrderDate = "Open Invoice more than 6 months", 
                        Month = 0,
                        Year = 2023
                    }
                };
                // Passes the list's Count, which is 7 here, in both count positions of the
                // constructor.
                return new PaginatedListResponse<SalesOrderMonthModel>(salesOrderList, salesOrderList.Count,
                    salesOrderList.Count);
            }

            // The client returns a wrapper, and only its Data list is used. Data must therefore be
            // non-null, because its Count is read next.
            var response = await invoiceClient.GetInvoiceMonthSubmissions(queryParams);

            // Gives the result the same shape as the fixed branch, with Data's Count passed in
            // both count positions.
            return new PaginatedListResponse<SalesOrderMonthModel>(
                response.Data, response.Data.Count, response.Data.Count);
        }


        /// <summary>
        /// Returns the invoices for one month and year. The live branch passes month, year and
        /// queryParams through; the fixed branch ignores them and returns the whole DEMODATA list.
        /// </summary>
        public async Task<PaginatedListResponse<InvoiceModel>> GetInvoiceSubmissions(
            int month, int year, string queryParams)
        {
            if (Constants.DEMO_GRADE)
            {
                await Task.Delay(1000);
                // The numbers 10, 2 and 2 are fixed constructor arguments that do not follow the
                // list's length.
                return new PaginatedListResponse<InvoiceModel>(
                    DEMODATA, 10, 2, 2);
            }

            // Here the client's Data is already a paginated response, so it is returned as is,
            // unlike GetInvoiceMonthSubmissions, which rewraps it.
            var response = (await invoiceClient.GetInvoices(month, year, queryParams)).Data;

            return response;
        }

        /// <summary>
        /// Lists invoices waiting for approval, each paired with employee details. queryParams goes
        /// only to the client.
        /// </summary>
        public async Task<PaginatedListResponse<InvoiceApprovalModel>> GetOrderApprovals(string queryParams)
        {
            if (Constants.DEMO_GRADE)
            {
                // Uses a shorter 500 ms wait than the other read methods.
                await Task.Delay(500);

                // Builds four approval entries afresh on each call and wraps them with the same
                // fixed 10, 2, 2 arguments as GetInvoiceSubmissions.
                return new PaginatedListResponse<InvoiceApprovalModel>(new List<InvoiceApprovalModel>
                {
                    new InvoiceApprovalModel()
                    {
                        // Entries alternate between DEMODATA[1] and DEMODATA[2], so each of those
                        // two invoices appears twice. This needs at least three entries in
                        // DEMODATA.
                        OrderDetails = DEMODATA[1],
                        EmployeeDetails = new EmployeeDetailsModel()
                        {
                            Name = "Sam Carter",
                            Position = "Project Manager"
                        },
                    },
                    new InvoiceApprovalModel()
                    {
                        OrderDetails = DEMODATA[2],
                        EmployeeDetails = new EmployeeDetailsModel()
                        {
                            Name = "Chris Avery",
                            Position = "Team Lead"
                        },
                    },
                    new InvoiceApprovalModel()
                    {
                        OrderDetails = DEMODATA[1],
                        EmployeeDetails = new EmployeeDetailsModel()
                        {
                            Name = "Pat Morgan",
                            Position = "Sales Manager"
                        },
                    },
                    new InvoiceApprovalModel()
                    {
                        OrderDetails = DEMODATA[2],
                        EmployeeDetails = new EmployeeDetailsModel()
                        {
                            Name = "Robin Hale",
                            Position = "Software Dev"
                        },
                    }
                }, 10, 2, 2);
            }


            // Returns the client response's Data without rewrapping it.
            var response = (await invoiceClient.GetInvoiceApprovals(queryParams)).Data;

            return response;
        }


     
        /// <summary>
        /// Returns one invoice with full detail. The fixed branch finds the entry by Id, then sets
        /// comments, dates, partner, line, requester, address, approval and cancellation fields on
        /// the found entry before returning it.
        /// </summary>
        public async Task<BaseResponse<InvoiceModel>> GetInvoiceById(string id)
        {
            if (Constants.DEMO_GRADE)
            {
                await Task.Delay(1000);
                // id must be one of "1" to "4". The == here compares strings by ordinal value.
                var item = DEMODATA.Find(d => d.Id == id);

                item.Comments = "Lorem Ipsum ailask oaisjd";
                // PostingDate is reset to the current time on every call, and DocDate is set the
                // same way.
                item.PostingDate = DateTime.Now;
                item.DocDate = DateTime.Now;
                item.ContactPerson = "Jamie Rowe";
                item.BpDetails = new BusinessPartnerModel()
                {
                    CardCode = "C42000",
                    Currency = "AUD",
                    CardName = "DEMO CUSTOMER TRADERS",
                    Phone1 = "0100000001",
                    Phone2 = "0100000002",
                    ContactEL1 = "0100000003",
                    Email = "contact@mail.example"
                };

                // Builds three lines, each with Qty 1 and ItemTaxAmount 0, so each ItemTotalPrice
                // equals its UnitPrice: 120 + 850 + 430 = 1400, which matches TotalAmount below.
                item.DocItems = new List<InvoiceItemModel>()
                {
                    new InvoiceItemModel()
                    {
                        ItemCode = "RF1012",
                        ItemName = "ABC Stapler T700",
                        DeliveryQty = 100,
                        Currency = "AUD",
                        SONo = "SO#9091",
                        UnitPrice = 120,
                        Price = 120,
                        ItemTotalPrice = 120,
                        OpenQty = 1,
                        Qty = 1,
                        UomValue = "Unit",
                        LineComment = "Lorem Impusm",
                        TaxCode = "C2",
                        ItemTaxAmount = 0
                    },
                    new InvoiceItemModel()
                    {
                        ItemCode = "RF989201",
                        ItemName = "CDF Tapler T0900",
                        DeliveryQty = 100,
                        Currency = "AUD",
                        UomValue = "Bag",
                        UnitPrice = 850,
                        Price = 850,
                        ItemTotalPrice = 850,
                        Qty = 1,
                        LineComment = "Proceed Impusm",
                        TaxCode = "C2",
                        ItemTaxAmount = 0
                    },
                    new InvoiceItemModel()
                    {
                        ItemCode = "RF86372",
                        ItemName = "ABC Stapler T780",
                        DeliveryQty = 100,
                        Currency = "AUD",
                        UomValue = "Pack",
                        UnitPrice = 430,
                        Price = 430,
                        ItemTotalPrice = 430,
                        Qty = 1,
                        LineComment = "Lorem Impusm",
                        TaxCode = "C2",
                        ItemTaxAmount = 0
                    }
                };

                item.RequesterDetails = new SalesOrderRequesterModel()
                {
                    Name = "Casey Reed"
                };

                item.Address = "1 Sample Street, , 4000, Sampletown, AU";

                // Adds two approval entries, both at CurrStep 1 with status A.
                item.ApprovalStatusList = new List<ApprovalStatusModel>()
                {
                    new ApprovalStatusModel()
                    {
                        CurrStep = 1,
                        Status = "A",
                        EmployeeDetails = new EmployeeDetailsModel()
                        {
                            Name = "Taylor Quinn"
                        }
                    },
                    new ApprovalStatusModel()
                    {
                        CurrStep = 1,
                        Status = "A",
                        EmployeeDetails = new EmployeeDetailsModel()
                        {
                            Name = "Morgan Blake"
                        }
                    }
                };

                // Mirrors the approval list with the same two entries at step 1, but with status
                // P.
                item.CancellationStatusList = new List<ApprovalStatusModel>()
                {
                    new ApprovalStatusModel()
                    {
                        CurrStep = 1,
                        Status = "P",
                        EmployeeDetails = new EmployeeDetailsModel()
                        {
                            Name = "Taylor Quinn"
                        }
                    },
                    new ApprovalStatusModel()
                    {
                        CurrStep = 1,
                        Status = "P",
                        EmployeeDetails = new EmployeeDetailsModel()
                        {
                            Name = "Morgan Blake"
                        }
                    }
                };

                // Sets 1400, the sum of the three line totals above. The value is written directly
                // and not computed from DocItems, so changing a line price leaves it unchanged.
                item.TotalAmount = (decimal) 1400.00;



                return BaseResponse<InvoiceModel>.Empty(item);
            }

            // The live branch returns the client's response unchanged.
            return await invoiceClient.GetInvoiceById(id);
        }

      
        /// <summary>
        /// Approves by order id with remarks. The fixed branch returns a new approval model whose
        /// Status is "A", the same code DEMODATA and the approval list use.
        /// </summary>
        public async Task<BaseResponse<InvoiceApprovalModel>> ApproveApplication(string orderId, string remarks)
        {
            if (Constants.DEMO_GRADE)
            {
                await Task.Delay(1000);
                return BaseResponse<InvoiceApprovalModel>.Empty(new InvoiceApprovalModel()
                {
                    Status = "A"
                });
            }

            return await invoiceClient.ApproveApplication(orderId, remarks);
        }
        
        
        /// <summary>
        /// Rejects by application id with remarks. Unlike ApproveApplication, the fixed branch
        /// returns an approval model with no fields set.
        /// </summary>
        public async Task<BaseResponse<InvoiceApprovalModel>> RejectApplication(string applicationId, string remarks)
        {
            if (Constants.DEMO_GRADE)
            {
                await Task.Delay(1000);
                return BaseResponse<InvoiceApprovalModel>.Empty(new InvoiceApprovalModel() { });
            }

            return await invoiceClient.RejectApplication(applicationId, remarks);
        }

        
        /// <summary>
        /// Deletes an application by id. The fixed branch returns an empty-string payload at once,
        /// with no delay.
        /// </summary>
        public async Task<BaseResponse<string>> DeleteApplication(string applicationId)
        {
            if (Constants.DEMO_GRADE)
            {
               return BaseResponse<string>.Empty("");
            }

            return await invoiceClient.DeleteApplication(applicationId);
        }
        
        /// <summary>
        /// Creates an invoice from a SalesOrderApplicationModel. The fixed branch returns a new
        /// InvoiceModel with nothing set and no delay.
        /// </summary>
        public async Task<BaseResponse<InvoiceModel>> ApplyInvoice(SalesOrderApplicationModel requestDto)
        {
            if (Constants.DEMO_GRADE)
            {  
                return BaseResponse<InvoiceModel>.Empty(new InvoiceModel());
            }

            return await invoiceClient.ApplyInvoice(requestDto);
        }

        

        /// <summary>
        /// Submits a draft identified by applicationId together with the request body. The fixed
        /// branch returns a new InvoiceModel, as ApplyInvoice does.
        /// </summary>
        public async Task<BaseResponse<InvoiceModel>> SubmitDraftInvoice(string applicationId,
        SalesOrderApplicationModel requestDto)
        {
            if (Constants.DEMO_GRADE)
            {
                return BaseResponse<InvoiceModel>.Empty(new InvoiceModel());
            }

            return await invoiceClient.SubmitDraftInvoice(applicationId, requestDto);
        }


        /// <summary>
        /// Edits a draft by applicationId. The fixed branch ignores both arguments and returns a
        /// new InvoiceModel.
        /// </summary>
        public async Task<BaseResponse<InvoiceModel>> EditDraftInvoice(string applicationId,
            SalesOrderApplicationModel requestDto)
        {
            if (Constants.DEMO_GRADE)
            {
                return BaseResponse<InvoiceModel>.Empty(new InvoiceModel());
            }

            return await invoiceClient.EditDraftInvoice(applicationId, requestDto);
        }
        
        
        /// <summary>
        /// Duplicates an invoice by applicationId with a request body. The fixed branch returns a
        /// new InvoiceModel and does not copy any existing record.
        /// </summary>
        public async Task<BaseResponse<InvoiceModel>> DuplicateInvoice(string applicationId,
            SalesOrderApplicationModel requestDto)
        {
            if (Constants.DEMO_GRADE)
            {
                return BaseResponse<InvoiceModel>.Empty(new InvoiceModel());
            }

            return await invoiceClient.DuplicateInvoice(applicationId, requestDto);
        }
        
        /// <summary>
        /// Works like DeleteApplication but calls the client's invoice delete. The fixed branch
        /// returns an empty string at once.
        /// </summary>
        public async Task<BaseResponse<string>> DeleteInvoice(string applicationId)
        {
            if (Constants.DEMO_GRADE)
            {
                return BaseResponse<string>.Empty("");
            }

            return await invoiceClient.DeleteInvoice(applicationId);
        }
    }
}
