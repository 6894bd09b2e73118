/*
 * Serves credit note data to callers, either from CreditNoteClient or, when demo mode is on, from
 * sample data built in memory. Each public method has the same shape: it checks
 * Constants.DEMO_GRADE (and, in the read and approval methods, the CNDemo field), and if set
 * returns a canned result, usually after a Task.Delay; otherwise it awaits the matching client
 * call. List methods unwrap the client response to its Data, while single-item and action methods
 * return the client's BaseResponse as is. The DEMODATA list built in the constructor feeds the
 * demo submission list, the demo approval list and the demo lookup by id.
 */
using DaltaLio.Helpers.Constants;
using DaltaLio.Models.Common;
using DaltaLio.Models.Dtos;
using DaltaLio.Models.Sales.CreditNote;
using DaltaLio.Models.Sales.CreditNote.Create;
using DaltaLio.Models.Sales.SalesOrder;
using DaltaLio.Models.Sales.SalesOrder.CreateSalesOrder;
using DaltaLio.RestApiClient.Sales;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace DaltaLio.Repository.Sales
{
    public class CreditNoteRepository
    {
        /// <summary>
        /// One client per repository instance, created in the constructor; every non-demo path goes
        /// through it.
        /// </summary>
        private readonly CreditNoteClient creditNoteClient;
        /// <summary>
        /// Five sample credit notes with Ids "1" to "5". GetCreditNoteById looks entries up by this
        /// string Id, and GetOrderApprovals reads indexes 1 and 2, so reordering or shortening the
        /// list changes those results.
        /// </summary>
        private readonly List<CreditNoteModel> DEMODATA;
        /// <summary>
        /// Readonly, initialised to false and not assigned in the constructor, so as written the
        /// demo branches depend only on Constants.DEMO_GRADE; the four create and edit methods at
        /// the end do not read it at all.
        /// </summary>
        private readonly bool CNDemo = false;
        public CreditNoteRepository()
        {
            creditNoteClient = new CreditNoteClient();
            // Dates come from DateTime.Now at construction, so entries 2 to 4 fall one, two and
            // three days before that moment, and entry 5 shares entry 4's day.
            DEMODATA = new List<CreditNoteModel> {
                new CreditNoteModel { Id = "1", ReferenceNo = "DRF# 0069", BPReferenceNo = "21292,1029",PostingDate = System.DateTime.Now, ItemDate = System.DateTime.Now, Status="X", TotalAmount = 1000, Subtotal = 1000, SalesDocStatus = null, Currency = "AUD", CustomerName = "Demo Customer One", CustomerCode = "12830"},
                new CreditNoteModel { Id = "2", ReferenceNo = "REF# 0068",BPReferenceNo = "9893,56352", PostingDate = System.DateTime.Now.AddDays(-1), ItemDate = System.DateTime.Now.AddDays(-1), Status="A", TotalAmount = 1000, Subtotal = 1000, SalesDocStatus = "PENDING", Currency = "AUD", CustomerName = "Demo Customer Two", CustomerCode = "98783" },
                new CreditNoteModel { Id = "3", ReferenceNo = "CN# 0055",BPReferenceNo = "7453,2894", PostingDate = System.DateTime.Now.AddDays(-2), ItemDate = System.DateTime.Now.AddDays(-2), Status="A", TotalAmount = 1000, Subtotal = 1000, SalesDocStatus = "CLOSED", Currency = "AUD", CustomerName = "Demo Customer Three", CustomerCode = "7827" },
                new CreditNoteModel { Id = "4", ReferenceNo = "CN# 12111", Status="A",BPReferenceNo = "5200,1230", PostingDate = System.DateTime.Now.AddDays(-3), ItemDate = System.DateTime.Now.AddDays(-3), SalesDocStatus = "OPEN", Currency = "AUD", TotalAmount = 1000, Subtotal = 1000, CustomerName = "Demo Customer Four", CustomerCode = "09102" },
                new CreditNoteModel { Id = "5", ReferenceNo = "CN# 786786", Status="A",BPReferenceNo = "5642", PostingDate = System.DateTime.Now.AddDays(-3), ItemDate = System.DateTime.Now.AddDays(-3), TotalAmount = 33, SalesDocStatus = "CANCELLED", Currency = "AUD", CustomerName = "Demo Customer Five", CustomerCode = "09102" },
            };
        }

        public async Task<PaginatedListResponse<Models.Sales.SalesOrder.SalesOrderMonthModel>> GetCreditNoteMonthSubmissions(string queryParams)
        {
            // Demo branch: after a one second delay it returns seven fixed month buckets and does
            // not call the client.
            if (Constants.DEMO_GRADE || CNDemo)
            {
                await Task.Delay(1000);
                // The last bucket has Month 0 and a text label instead of a calendar month, so any
                // consumer that maps Month to a name has to allow for 0.
                var submissions = new List<Models.Sales.SalesOrder.SalesOrderMonthModel> {
                    new Models.Sales.SalesOrder.SalesOrderMonthModel { RecordCount = 2, SalesOrderDate = "Jan, 2023", Month = 1, Year = 2023 },
                    new Models.Sales.SalesOrder.SalesOrderMonthModel { RecordCount = 6, SalesOrderDate = "Feb, 2023", Month = 2, Year = 2023 },
                    new Models.Sales.SalesOrder.SalesOrderMonthModel { RecordCount = 13, SalesOrderDate = "Mar, 2023", Month = 3, Year = 2023 },
                    new Models.Sales.SalesOrder.SalesOrderMonthModel { RecordCount = 8, SalesOrderDate = "Apr, 2023", Month = 4, Year = 2023 },
                    new Models.Sales.SalesOrder.SalesOrderMonthModel { RecordCount = 11, SalesOrderDate = "May, 2023", Month = 5, Year = 2023 },
                    new Models.Sales.SalesOrder.SalesOrderMonthModel { RecordCount = 25, SalesOrderDate = "June, 2023", Month = 6, Year = 2023 },
                    new Models.Sales.SalesOrder.SalesOrderMonthModel { RecordCount = 18, SalesOrderDate = "CN more than 6 months", Month = 0, Year = 2023 },
                };
                // Both count arguments are the list size, so for the seven demo buckets the
                // response is built as (list, 7, 7).
                return new PaginatedListResponse<Models.Sales.SalesOrder.SalesOrderMonthModel>(submissions, submissions.Count, submissions.Count);
            }
            // The client method called here is GetOrderMonthSubmissions; its Data is wrapped the
            // same way as the demo list, with its own count passed twice.
            var response = await creditNoteClient.GetOrderMonthSubmissions(queryParams);
            return new PaginatedListResponse<Models.Sales.SalesOrder.SalesOrderMonthModel>(response.Data, response.Data.Count, response.Data.Count);
        }

        public async Task<PaginatedListResponse<CreditNoteModel>> GetOrderSubmissions(int month, int year, string queryParams)
        {
            if (Constants.DEMO_GRADE || CNDemo)
            {
                await Task.Delay(1000);
                // Returns all five DEMODATA entries whatever month, year or queryParams are given,
                // and passes the fixed numbers 10, 2 and 2 to the paginated constructor instead of
                // values taken from the list.
                return new PaginatedListResponse<CreditNoteModel>(DEMODATA, 10, 2, 2);
            }
            // Here the client already holds a PaginatedListResponse in Data, so it is returned
            // without being wrapped again, unlike the month summary above.
            var response = await creditNoteClient.GetOrderSubmissions(month, year, queryParams);
            return response.Data;
        }

        public async Task<PaginatedListResponse<CreditNoteApprovalModel>> GetOrderApprovals(string queryParams)
        {
            if (Constants.DEMO_GRADE || CNDemo)
            {
                await Task.Delay(500);
                return new PaginatedListResponse<CreditNoteApprovalModel>(
                    new List<CreditNoteApprovalModel> {
                        new CreditNoteApprovalModel {
                            // The demo approvals reuse the DEMODATA entries at indexes 1 and 2,
                            // each twice, paired with different employees; the index access needs
                            // DEMODATA to hold at least three items.
                            OrderDetails = DEMODATA[1],
                            EmployeeDetails = new EmployeeDetailsModel { Name = "Demo Employee One", Position = "Project Manager"}
                        },
                        new CreditNoteApprovalModel {
                            OrderDetails = DEMODATA[2],
                            EmployeeDetails = new EmployeeDetailsModel { Name = "Demo Employee Two", Position = "Team Lead"}
                        },
                        new CreditNoteApprovalModel {
                            OrderDetails = DEMODATA[1],
                            EmployeeDetails = new EmployeeDetailsModel { Name = "Demo Employee Three", Position = "Sales Manager"}
                        },
                        new CreditNoteApprovalModel {
                            OrderDetails = DEMODATA[2],
                            EmployeeDetails = new EmployeeDetailsModel { Name = "Demo Employee Four", Position = "Software Dev"}
                        }
                    }
                    , 10, 2, 2);
            }
            // The real path forwards queryParams to GetCreditNoteApprovals and returns its Data.
            var response = await creditNoteClient.GetCreditNoteApprovals(queryParams);
            return response.Data;
        }


        public async Task<BaseResponse<CreditNoteModel>> GetCreditNoteById(string id)
        {
            if (Constants.DEMO_GRADE || CNDemo)
            {
                await Task.Delay(1000);
                // The match is an exact string comparison on Id, e.g. id "3" selects the entry
                // whose ReferenceNo is "CN# 0055".
                var model = DEMODATA.Find(d => d.Id == id);
                // The constructor does not set the detail fields assigned below; this branch adds
                // them to the found entry before returning it.
                model.Comments = "Lorem Ipsum ailask oaisjd";
                model.PostingDate = System.DateTime.Now;
                model.DocDate = System.DateTime.Now;
                model.ContactPerson = "Demo Contact";
                model.DeliveryDate = System.DateTime.Now.AddDays(1);
                model.BpDetails = new Models.BusinessPartner.BusinessPartnerModel.BusinessPartnerModel
                {
                    CardCode = "C42000",
                    Currency = "AUD",
                    CardName = "DEMO BUSINESS PARTNER",
                    Phone1 = "0100000001",
                    Phone2 = "0100000002",
                    ContactEL1 = "0100000003",
                    Email = "demo@mail.example"
                };
                // Three sample lines. Only the first sets SONo and OpenQty, so the other two leave
                // those fields unset.
                model.DocItems = new List<CreditNoteItemModel>
                {
                    new CreditNoteItemModel {
                        ItemCode = "RF1012",
                        ItemName =  "ABC Stapler T700",
                        DeliveryQty = 100,
                        UnitPrice = 120,
                        Currency = "AUD",
                        Price = 120,
                        ItemTotalPrice = 120,
                        SONo = "SO#9091",
                        OpenQty = 1,
                        Qty = 1,
                        UomValue="Unit",
                        LineComment = "Lorem Impusm",
                        TaxCode = "C2",
                        ItemTaxAmount = 0
                    },
                    new CreditNoteItemModel {
                        ItemCode = "RF989201",
                        ItemName =  "CDF Tapler T0900",
                        DeliveryQty = 100,
                        UnitPrice = 564,
                        Currency = "AUD",
                        Price = 564,
                        ItemTotalPrice = 564,
                        UomValue="Bag",
                        Qty = 1,
                        LineComment = "Proceed Impusm",
                        TaxCode = "C2",
                        ItemTaxAmount = 0
                    },
                    new CreditNoteItemModel {
                        ItemCode = "RF86372",
                        ItemName =  "ABC Stapler T780",
                        DeliveryQty = 100,
                        UnitPrice = 316,
                        Currency = "AUD",
                        Price = 316,
                        ItemTotalPrice = 470,
                        UomValue="Pack",
                        Qty = 1,
                        LineComment = "Lorem Impusm",
                        TaxCode = "C2",
                        ItemTaxAmount = 0
                    },
                };
                model.RequesterDetails = new SalesOrderRequesterModel
                {
                    Name = "Demo Requester"
                };
                model.Address = "1 Sample Street, , 0000, Sampletown, AU";
                // Two approvers, both at CurrStep 1 with status "A"; the cancellation list below
                // repeats the same two names with status "P".
                model.ApprovalStatusList = new List<ApprovalStatusModel> {
                    new ApprovalStatusModel {
                        CurrStep = 1,
                        Status = "A",
                        EmployeeDetails = new EmployeeDetailsModel { Name = "Demo Approver One" }
                    },
                    new ApprovalStatusModel {
                        CurrStep = 1,
                        Status = "A",
                        EmployeeDetails = new EmployeeDetailsModel { Name = "Demo Approver Two" }
                    }
                };
                model.CancellationStatusList = new List<ApprovalStatusModel> {
                    new ApprovalStatusModel {
                        CurrStep = 1,
                        Status = "P",
                        EmployeeDetails = new EmployeeDetailsModel { Name = "Demo Approver One" }
                    },
                    new ApprovalStatusModel {
                        CurrStep = 1,
                        Status = "P",
                        EmployeeDetails = new EmployeeDetailsModel { Name = "Demo Approver Two" }
                    }
                };
                // Wraps the filled model with BaseResponse.Empty, the same factory the other demo
                // branches use.
                return Models.Dtos.BaseResponse<CreditNoteModel>.Empty(model);
            }
            // Outside demo mode the client's BaseResponse is returned unchanged, without
            // unwrapping Data as the list methods do.
            var response = await creditNoteClient.GetCreditNoteById(id);
            return response;
        }

        public async Task<Models.Dtos.BaseResponse<CreditNoteModel>> SubmitDraftRequest(string id, CreditNoteModel deliveryOrder)
        {
            if (Constants.DEMO_GRADE || CNDemo)
            {
                await Task.Delay(1000);
                // The demo submit returns a response that wraps null, so in demo mode callers get
                // no model back from it.
                return Models.Dtos.BaseResponse<CreditNoteModel>.Empty(null);
            }

            // Only the model is sent to the client; the id parameter is not passed on.
            var response = await creditNoteClient.SubmitDraftRequest(deliveryOrder);
            return response;
        }

        public async Task<BaseResponse<Models.Sales.CreditNote.CreditNoteApprovalModel>> ApproveApplication(string applicationId, string remarks)
        {
            if (Constants.DEMO_GRADE || CNDemo)
            {
                await Task.Delay(1000);
                // The demo approval returns a new approval model with Status "A"; this branch does
                // not use the remarks argument.
                return BaseResponse<Models.Sales.CreditNote.CreditNoteApprovalModel>.Empty(new Models.Sales.CreditNote.CreditNoteApprovalModel { Status = "A" });
            }
            var response = await creditNoteClient.ApproveApplication(applicationId, remarks);
            return response;
        }

        public async Task<BaseResponse<Models.Sales.CreditNote.CreditNoteApprovalModel>> RejectApplication(string applicationId, string remarks)
        {
            if (Constants.DEMO_GRADE || CNDemo)
            {
                await Task.Delay(1000);
                // The demo rejection returns a blank approval model with no Status set.
                return BaseResponse<Models.Sales.CreditNote.CreditNoteApprovalModel>.Empty(new Models.Sales.CreditNote.CreditNoteApprovalModel());
            }
            var response = await creditNoteClient.RejectApplication(applicationId, remarks);
            return response;
        }

        public async Task<BaseResponse<string>> DeleteApplication(string applicationId)
        {
            if (Constants.DEMO_GRADE || CNDemo)
            {
                // Unlike the other demo branches, this one returns at once with no delay.
                return BaseResponse<string>.Empty("");
            }
            var response = await creditNoteClient.DeleteApplication(applicationId);
            return response;
        }

        public async Task<BaseResponse<CreditNoteModel>> ApplyCreditNote(SalesOrderApplicationModel requestDto)
        {
            // This method and the next three check only Constants.DEMO_GRADE and ignore CNDemo;
            // their demo result is a new, empty CreditNoteModel, returned without delay.
            if (Constants.DEMO_GRADE)
            {
                return BaseResponse<CreditNoteModel>.Empty(new CreditNoteModel());
            }
            var response = await creditNoteClient.ApplyCreditNote(requestDto);
            return response;
        }

        public async Task<BaseResponse<CreditNoteModel>> SubmitDraftCreditNote(string applicationId, SalesOrderApplicationModel requestDto)
        {
            if (Constants.DEMO_GRADE)
            {
                return BaseResponse<CreditNoteModel>.Empty(new CreditNoteModel());
            }
            // Both applicationId and the request body go to the client, as in the edit and
            // duplicate calls below.
            var response = await creditNoteClient.SubmitDraftCreditNote(applicationId, requestDto);
            return response;
        }

        public async Task<BaseResponse<CreditNoteModel>> EditDraftCreditNote(string applicationId, SalesOrderApplicationModel requestDto)
        {
            if (Constants.DEMO_GRADE)
            {
                return BaseResponse<CreditNoteModel>.Empty(new CreditNoteModel());
            }
            // Same pass-through as the submit call; only the client method differs.
            var response = await creditNoteClient.EditDraftCreditNote(applicationId, requestDto);
            return response;
        }

        public async Task<BaseResponse<CreditNoteModel>> DuplicateCreditNote(string applicationId, SalesOrderApplicationModel requestDto)
        {
            if (Constants.DEMO_GRADE)
            {
                return BaseResponse<CreditNoteModel>.Empty(new CreditNoteModel());
            }
            // Duplication also forwards the source applicationId together with the request body.
            var response = await creditNoteClient.DuplicateCreditNote(applicationId, requestDto);
            return response;
        }
    }
}
