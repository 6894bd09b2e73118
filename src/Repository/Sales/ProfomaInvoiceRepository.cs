/*
 * Serves proforma invoice data either from fixed in-memory records or through a
 * ProfomaInvoiceClient. The static Constants.DEMO_GRADE flag, checked at the start of every public
 * method, decides which. In demo mode the list, approval, detail, approve and reject methods wait
 * on Task.Delay before returning canned objects, while the apply, edit, submit, duplicate and
 * delete methods return at once. Outside demo mode each method awaits one client call and either
 * unwraps its Data or passes the whole BaseResponse back. DEMODATA is shared by the list, approval
 * and detail methods, so changes GetInvoiceById makes to an entry show up in later list results
 * from the same instance.
 */
using System.Collections.Generic;
using System;
using System.Threading.Tasks;
using DaltaLio.Models.Common;
using DaltaLio.Models.Dtos;
using DaltaLio.Models.Sales.ProfomaInvoice;
using DaltaLio.Models.Sales.SalesOrder;
using DaltaLio.RestApiClient.Sales;
using DaltaLio.Helpers.Constants;
using DaltaLio.Models.BusinessPartner.BusinessPartnerModel;
using DaltaLio.Models.Sales.Invoice;
using DaltaLio.Models.Sales.SalesOrder.CreateSalesOrder;

namespace DaltaLio.Repository.Sales
{
    /// <summary>
    /// Each instance builds its own client and its own DEMODATA list in the constructor, so demo
    /// changes made through one repository never reach another.
    /// </summary>
    public class ProfomaInvoiceRepository
    {
        /// <summary>
        /// Assigned once in the constructor and read only by the non-demo branches; demo mode never
        /// calls it.
        /// </summary>
        private readonly ProfomaInvoiceClient profomaInvoiceClient;

        /// <summary>
        /// Four demo invoices with Ids "1" to "4", listed in that order, which GetOrderApprovals
        /// relies on when it indexes the list.
        /// </summary>
        private readonly List<ProformaInvoiceModel> DEMODATA;

        public ProfomaInvoiceRepository()
        {
            // The client is created even when DEMO_GRADE is on, so constructing the repository
            // never depends on the flag.
            profomaInvoiceClient = new ProfomaInvoiceClient();
            
            // Dates are computed from DateTime.Now once, at construction, stepping back one day
            // per entry (Id "1" today, Id "4" three days earlier); they describe when the
            // repository was created, not when the data is read.
            DEMODATA = new List<ProformaInvoiceModel>()
            {
                new ProformaInvoiceModel()
                {
                    Id = "1",
                    ReferenceNo = "DRF# 0069",
                    PostingDate = DateTime.Now,
                    ItemDate = DateTime.Now,
                    Status = "X",
                    TotalAmount = 1400,
                    Subtotal = 1400,
                    SalesDocStatus = null,
                    Currency = "AUD",
                    CustomerName = "Harbor Supplies",
                    CustomerCode = "12830",
                }, 
                new ProformaInvoiceModel()
                {
                    Id = "2",
                    ReferenceNo = "REF# 0068",
                    PostingDate = DateTime.Now.AddDays(-1),
                    ItemDate = DateTime.Now.AddDays(-1),
                    Status = "P",
                    TotalAmount = 1200,
                    Subtotal = 1200,
                    SalesDocStatus = null,
                    Currency = "AUD",
                    CustomerName = "Meadow Systems",
                    CustomerCode = "98783",
                },
                new ProformaInvoiceModel()
                {
                    Id = "3",
                    ReferenceNo = "DO# 0055",
                    PostingDate = DateTime.Now.AddDays(-2),
                    ItemDate = DateTime.Now.AddDays(-2),
                    Status = "A",
                    TotalAmount = 1950,
                    Subtotal = 1950,
                    SalesDocStatus = "CLOSED",
                    Currency = "AUD",
                    CustomerName = "Granite Devices",
                    CustomerCode = "625213",
                },
                new ProformaInvoiceModel()
                {
                    Id = "4",
                    ReferenceNo = "DO# 12111",
                    Status = "A",
                    PostingDate = DateTime.Now.AddDays(-3),
                    ItemDate = DateTime.Now.AddDays(-3),
                    TotalAmount = 1550,
                    Subtotal = 1550,
                    SalesDocStatus = "OPEN",
                    Currency = "MYR",
                    CustomerName = "Willow Media",
                    CustomerCode = "648313",
                },
            };
        }

        /// <summary>
        /// Returns per-month record counts: a fixed list in demo mode, or the client's plain list
        /// wrapped into a PaginatedListResponse here.
        /// </summary>
        public async Task<PaginatedListResponse<SalesOrderMonthModel>> GetInvoiceMonthSubmissions(string queryParams)
        {
            // The flag is read on every call, so each call independently picks the demo or API
            // path.
            if (Constants.DEMO_GRADE)
            {
                // One-second pause so demo callers see a delay similar to a network round trip.
                await Task.Delay(1000);

                // Six rows carry Month 1 to 6; the seventh uses Month 0 with a text label instead
                // of a month name in SalesOrderDate, and the RecordCounts add up to 83. The
                // queryParams argument is not read here.
                List<SalesOrderMonthModel> data = new List<SalesOrderMonthModel>()
                {
                    new SalesOrderMonthModel()
                    {
                        RecordCount = 2,
                        SalesOrderDate = "Jan, 2023",
                        Month = 1,
                        Year = 2023,
                    },
                    new SalesOrderMonthModel()
                    {
                        RecordCount = 6,
                        SalesOrderDate = "Feb, 2023",
                        Month = 2,
                        Year = 2023,
                    },
                    new SalesOrderMonthModel()
                    {
                        RecordCount = 13,
                        SalesOrderDate = "Mar, 2023",
                        Month = 3,
                        Year = 2023,
                    },
                    new SalesOrderMonthModel()
                    {
                        RecordCount = 8,
                        SalesOrderDate = "Apr, 2023",
                        Month = 4,
                        Year = 2023,
                    },
                    new SalesOrderMonthModel()
                    {
                        RecordCount = 11,
                        SalesOrderDate = "May, 2023",
                        Month = 5,
                        Year = 2023,
                    },
                    new SalesOrderMonthModel()
                    {
                        RecordCount = 25,
                        SalesOrderDate = "June, 2023",
                        Month = 6,
                        Year = 2023,
                    },
                    new SalesOrderMonthModel()
                    {
                        RecordCount = 18,
                        SalesOrderDate = "Open Invoice more than 6 months",
                        Month = 0,
                        Year = 2023,
                    },
                };
                
                
                // Both numeric arguments are data.Count, 7 here, matching how the API branch below
                // builds its response.
                return new PaginatedListResponse<SalesOrderMonthModel>(data, data.Count, data.Count);
                
                
            }
            
            // This client call yields a BaseResponse around a plain list rather than a paginated
            // one, which is why the result is wrapped locally.
            BaseResponse<List<SalesOrderMonthModel>> apiResponse =
                await profomaInvoiceClient.GetProformaInvoiceMonthSubmissions(queryParams);

            // apiResponse.Data is dereferenced without a check, so a response with null Data
            // throws NullReferenceException here instead of producing an empty page.
            return new PaginatedListResponse<SalesOrderMonthModel>(apiResponse.Data, apiResponse.Data.Count,
                apiResponse.Data.Count);
        }
        
        
        /// <summary>
        /// Month-filtered listing; in demo mode month, year and queryParams are all ignored and
        /// every DEMODATA entry is returned.
        /// </summary>
        public async Task<PaginatedListResponse<ProformaInvoiceModel>> GetInvoiceSubmissions(int month, int year, string queryParams)
        {
            if (Constants.DEMO_GRADE)
            {
                await Task.Delay(1000);
                
                
                // DEMODATA.Count is 4, passed for both numeric arguments.
                return new PaginatedListResponse<ProformaInvoiceModel>(DEMODATA, DEMODATA.Count, DEMODATA.Count);
            }
            
            // This client call already returns a paginated shape, so only its Data is handed back
            // and the BaseResponse wrapper is dropped.
            BaseResponse<PaginatedListResponse<ProformaInvoiceModel>> apiResponse =
                await profomaInvoiceClient.GetProformaInvoiceSubmissions(month, year, queryParams);

            return apiResponse.Data;
        }

        /// <summary>
        /// Unfiltered listing; the demo result is identical to the month overload above.
        /// </summary>
        public async Task<PaginatedListResponse<ProformaInvoiceModel>> GetInvoiceSubmissions(string queryParams)
        {
            if (Constants.DEMO_GRADE)
            {
                await Task.Delay(1000);
                
                
                return new PaginatedListResponse<ProformaInvoiceModel>(DEMODATA, DEMODATA.Count, DEMODATA.Count);
            }
            
            BaseResponse<PaginatedListResponse<ProformaInvoiceModel>> apiResponse =
                await profomaInvoiceClient.GetProformaInvoiceSubmissions(queryParams);

            // Returns whatever Data the client produced, null included.
            return apiResponse.Data;
        }


        /// <summary>
        /// Lists invoices awaiting approval. In demo mode four rows are built, each with its own
        /// employee details, and the half-second delay is shorter than the other list calls.
        /// </summary>
        public async Task<PaginatedListResponse<ProformaInvoiceApprovalModel>> GetOrderApprovals(string queryParams)
        {
            if (Constants.DEMO_GRADE)
            {
                await Task.Delay(500);

                return new PaginatedListResponse<ProformaInvoiceApprovalModel>(
                    new List<ProformaInvoiceApprovalModel>()
                    {
                        new ProformaInvoiceApprovalModel()
                        {
                            // DEMODATA[1] is the Id "2" entry and DEMODATA[2] the Id "3" entry;
                            // each is referenced by two rows, so both rows show the same object
                            // and any change to it appears in both.
                            OrderDetails = DEMODATA[1],
                            EmployeeDetails = new EmployeeDetailsModel()
                            {
                                Name = "Daniel Brooks",
                                Position = "Project Manager",
                            },
                        },
                        new ProformaInvoiceApprovalModel()
                        {
                            OrderDetails = DEMODATA[2],
                            EmployeeDetails = new EmployeeDetailsModel()
                            {
                                Name = "Laura Finch",
                                Position = "Team Lead",
                            },
                        },
                        new ProformaInvoiceApprovalModel()
                        {
                            OrderDetails = DEMODATA[1],
                            EmployeeDetails = new EmployeeDetailsModel()
                            {
                                Name = "Sam Porter",
                                Position = "Sales Manager",
                            },
                        },
                        new ProformaInvoiceApprovalModel()
                        {
                            OrderDetails = DEMODATA[2],
                            EmployeeDetails = new EmployeeDetailsModel()
                            {
                                Name = "Chris Lane",
                                Position = "Software Dev",
                            },
                        },
                    },
                    10, 2, 2);
            }


            // Only Data is returned; the status fields on the client's BaseResponse are not passed
            // on.
            BaseResponse<PaginatedListResponse<ProformaInvoiceApprovalModel>> apiResponse =
                await profomaInvoiceClient.GetProformaApprovals(queryParams);

            return apiResponse.Data;
        }

        /// <summary>
        /// Fetches one invoice. In demo mode it finds the matching DEMODATA entry and fills in its
        /// detail fields before returning it.
        /// </summary>
        public async Task<BaseResponse<ProformaInvoiceModel>> GetInvoiceById(string id)
        {
            // Feeds only the first line item's OpenQty; the other two items leave OpenQty unset.
            int evt = 1;

            if (Constants.DEMO_GRADE)
            {
                await Task.Delay(1000);


                // Find compares Id with string equality and returns the first match or null; for
                // an id outside "1" to "4", target is null and the next assignment throws
                // NullReferenceException.
                var target = DEMODATA.Find(delegate (ProformaInvoiceModel pr) { return pr.Id == id; });

                // These writes go onto the shared DEMODATA object itself, so after this call
                // GetInvoiceSubmissions and GetOrderApprovals return the enriched entry too.
                target.Comments = "Lorem Ipsum ailask oaisjd";
                // Overwrites the relative date set in the constructor with the time of this call,
                // on every call.
                target.PostingDate = DateTime.Now;
                target.DocDate = DateTime.Now;
                target.ContactPerson = "John Doe";
                target.BpDetails = new BusinessPartnerModel()
                {
                    CardCode = "C42000",
                    Currency = "AUD",
                    CardName = "SAMPLE TRADING COMPANY",
                    Phone1 = "01000001",
                    Phone2 = "01000002",
                    ContactEL1 = "01000003",
                    Email = "contact@mail.example",

                };
                // Each of the three items has Qty 1, so ItemTotalPrice equals UnitPrice, and 120 +
                // 850 + 430 = 1400, the total set below.
                target.DocItems = new List<InvoiceItemModel>()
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
                        OpenQty = evt,
                        Qty = 1,
                        UomValue = "Unit",
                        LineComment = "Lorem Impusm",
                        TaxCode = "C2",
                        ItemTaxAmount = 0,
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
                        ItemTaxAmount = 0,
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
                        ItemTaxAmount = 0,
                    },
                };
                target.RequesterDetails = new SalesOrderRequesterModel()
                {
                    Name = "Jane Doe"
                };
                target.Address = "1 Example Street, , 0000, Sample City, AU";
                // Two approvers, both at CurrStep 1 with Status "A"; the cancellation list below
                // uses the same two steps with Status "P".
                target.ApprovalStatusList = new List<ApprovalStatusModel>()
                { 
                    new ApprovalStatusModel()
                    {
                        CurrStep = 1,
                        Status = "A",
                        EmployeeDetails = new EmployeeDetailsModel()
                        {
                            Name = "Alex Tan"
                        }
                    },
                    new ApprovalStatusModel()
                    {
                        CurrStep = 1,
                        Status = "A",
                        EmployeeDetails = new EmployeeDetailsModel()
                        {
                            Name = "Kim Lee"
                        }
                    }
                };
                target.CancellationStatusList = new List<ApprovalStatusModel>()
                { 
                    new ApprovalStatusModel()
                    {
                        CurrStep = 1,
                        Status = "P",
                        EmployeeDetails = new EmployeeDetailsModel()
                        {
                            Name = "Alex Tan"
                        }
                    },
                    new ApprovalStatusModel()
                    {
                        CurrStep = 1,
                        Status = "P",
                        EmployeeDetails = new EmployeeDetailsModel()
                        {
                            Name = "Kim Lee"
                        }
                    }
                };
                
                // Forces the total to 1400 for whichever id was requested, so entries 2 to 4 lose
                // their constructor totals (1200, 1950, 1550) once fetched here.
                target.TotalAmount = 1400;
                
                return BaseResponse<ProformaInvoiceModel>.Empty(target);
            }


            // Returns the client's BaseResponse unchanged, so callers see its status together with
            // the data.
            return await profomaInvoiceClient.GetProformaDetailsById(id);
        }

        /// <summary>
        /// Approves an invoice; the demo branch ignores orderId and remarks and returns a model
        /// whose only set field is Status "A".
        /// </summary>
        public async Task<BaseResponse<ProformaInvoiceApprovalModel>> ApproveApplication(string orderId, string remarks)
        {
            if (Constants.DEMO_GRADE)
            {
                await Task.Delay(1000);

                return BaseResponse<ProformaInvoiceApprovalModel>.Empty(new ProformaInvoiceApprovalModel()
                {
                    Status = "A"
                });
            }


            return await profomaInvoiceClient.ApproveApplication(orderId, remarks);
        }


        /// <summary>
        /// Rejects an invoice; the demo branch returns a model with no fields set.
        /// </summary>
        public async Task<BaseResponse<ProformaInvoiceApprovalModel>> RejectApplication(string applicationId, string remarks)
        {
            if (Constants.DEMO_GRADE)
            {
                await Task.Delay(1000);

                return BaseResponse<ProformaInvoiceApprovalModel>.Empty(new ProformaInvoiceApprovalModel());
            }

            return await profomaInvoiceClient.RejectApplication(applicationId, remarks);
        }

        /// <summary>
        /// The demo branch returns an empty string at once, with no delay, and deliveryOrderId is
        /// forwarded to the same client method that DeleteInvoice uses.
        /// </summary>
        public async Task<BaseResponse<string>> DeleteApplication(string deliveryOrderId)
        {
            if (Constants.DEMO_GRADE)
            {
                return BaseResponse<string>.Empty("");
            }

            return await profomaInvoiceClient.DeleteProformaInvoice(deliveryOrderId);
        }

        /// <summary>
        /// Creates an invoice from a SalesOrderApplicationModel, the same request type the submit,
        /// edit and duplicate methods take; demo mode returns a blank model without delay.
        /// </summary>
        public async Task<BaseResponse<ProformaInvoiceModel>> ApplyInvoice(SalesOrderApplicationModel requestDto)
        {
            if (Constants.DEMO_GRADE)
            {
                return BaseResponse<ProformaInvoiceModel>.Empty(new ProformaInvoiceModel());
            }

            return await profomaInvoiceClient.ApplyProformaInvoice(requestDto);
        }

        /// <summary>
        /// Submits an existing draft identified by applicationId, using SubmitDraftProformaInvoice
        /// rather than the edit call below.
        /// </summary>
        public async Task<BaseResponse<ProformaInvoiceModel>> SubmitDraftInvoice(string applicationId,
            SalesOrderApplicationModel requestDto)
        {
            if (Constants.DEMO_GRADE)
            {
                return BaseResponse<ProformaInvoiceModel>.Empty(new ProformaInvoiceModel());
            }

            return await profomaInvoiceClient.SubmitDraftProformaInvoice(applicationId, requestDto);
        }

        /// <summary>
        /// Saves changes to a draft without submitting it, via EditProformaInvoice.
        /// </summary>
        public async Task<BaseResponse<ProformaInvoiceModel>> EditDraftInvoice(string applicationId,
            SalesOrderApplicationModel requestDto)
        {
            if (Constants.DEMO_GRADE)
            {
                return BaseResponse<ProformaInvoiceModel>.Empty(new ProformaInvoiceModel());
            }

            return await profomaInvoiceClient.EditProformaInvoice(applicationId, requestDto);
        }

        /// <summary>
        /// Copies an invoice; the result type is BaseResponse of SalesOrderModel, and the demo
        /// branch hands a new ProformaInvoiceModel to that type's Empty.
        /// </summary>
        public async Task<BaseResponse<SalesOrderModel>> DuplicateInvoice(string applicationId,
            SalesOrderApplicationModel requestDto)
        {
            if (Constants.DEMO_GRADE)
            {
                return BaseResponse<SalesOrderModel>.Empty(new ProformaInvoiceModel());
            }

            return await profomaInvoiceClient.DuplicateProformaInvoice(applicationId, requestDto);
        }

        /// <summary>
        /// Apart from its parameter name this matches DeleteApplication: both call
        /// DeleteProformaInvoice and both return an empty string in demo mode.
        /// </summary>
        public async Task<BaseResponse<string>> DeleteInvoice(string applicationId)
        {
            if (Constants.DEMO_GRADE)
            {
                return BaseResponse<string>.Empty("");
            }

            return await profomaInvoiceClient.DeleteProformaInvoice(applicationId);
        }
    }
}
