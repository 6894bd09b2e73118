/*
 * Serves purchase requisition lists, approval queues and single records, either from canned data
 * or through a PurchaseRequisitionClient. The static Constants.DEMO_GRADE flag, checked first in
 * every method, decides which. The demo branches build fresh objects on each call and keep no
 * state between calls, so nothing a caller changes carries over. Outside demo mode every method
 * awaits one client call: the two list methods return the response's Data, while the rest pass the
 * client's BaseResponse back. The only input any demo branch reads is the query string of
 * GetPurchases.
 */
using System.Collections.Generic;
using System;
using System.Threading.Tasks;
using DaltaLio.Models.Common;
using DaltaLio.Models.Dtos;
using DaltaLio.Models.Sales.PurchaseRequisition;
using DaltaLio.RestApiClient.Sales;
using DaltaLio.Helpers.Constants;

namespace DaltaLio.Repository.Sales
{
    /// <summary>
    /// Holds no state besides the client, so instances are interchangeable.
    /// </summary>
    public class PurchaseRequisitionRepository
    {
        private readonly PurchaseRequisitionClient purchaseRequisitionClient;

        public PurchaseRequisitionRepository()
        {
            // Created even in demo mode, where it is never used.
            purchaseRequisitionClient = new PurchaseRequisitionClient();
        }

        /// <summary>
        /// Lists requisitions. The demo branch returns one of two six-row lists, chosen by whether
        /// the query string mentions "closed".
        /// </summary>
        public async Task<PaginatedListResponse<PurchaseRequisitionSubmissionModel>> GetPurchases(string queryParams)
        {
            if (Constants.DEMO_GRADE)
            {
                // Half-second pause before the demo data is returned.
                await Task.Delay(500);

                // Default demo rows; each PurchaseDate is the time of this call, and Status holds
                // only "X" or "P".
                var tmpData = new List<PurchaseRequisitionSubmissionModel>()
                {
                    new PurchaseRequisitionSubmissionModel()
                    {
                        ReferenceNo = "DRF#0024",
                        PurchaseDate = DateTime.Now,
                        Status = "X",
                        ItemCount = 7,
                    },
                    new PurchaseRequisitionSubmissionModel()
                    {
                        ReferenceNo = "REF#0344",
                        PurchaseDate = DateTime.Now,
                        Status = "P",
                        ItemCount = 7,
                    },
                    new PurchaseRequisitionSubmissionModel()
                    {
                        ReferenceNo = "DRF#0004",
                        PurchaseDate = DateTime.Now,
                        Status = "X",
                        ItemCount = 15,
                    },
                    new PurchaseRequisitionSubmissionModel()
                    {
                        ReferenceNo = "REF#20052",
                        PurchaseDate = DateTime.Now,
                        Status = "P",
                        ItemCount = 6,
                    },
                    new PurchaseRequisitionSubmissionModel()
                    {
                        ReferenceNo = "REF#0002",
                        PurchaseDate = DateTime.Now,
                        Status = "X",
                        ItemCount = 2,
                    },
                    new PurchaseRequisitionSubmissionModel()
                    {
                        ReferenceNo = "REF#0102",
                        PurchaseDate = DateTime.Now,
                        Status = "X",
                        ItemCount = 2,
                    },
                };

                // Contains is an ordinal, case-sensitive substring test, so "closed" anywhere in
                // the string matches but "Closed" does not. A null queryParams throws
                // NullReferenceException here, while the API branch just forwards it.
                if (queryParams.Contains("closed"))
                {
                    // Empties the first list before the variable is pointed at the replacement
                    // list.
                    tmpData.Clear();
                    
                    // Replacement rows: "REF#0002" appears twice, and Status mixes single letters
                    // with the full word "Approved", so code reading these rows sees both forms.
                    tmpData = new List<PurchaseRequisitionSubmissionModel>()
                    {
                        new PurchaseRequisitionSubmissionModel()
                        {
                            ReferenceNo = "REF#0002",
                            PurchaseDate = DateTime.Now,
                            Status = "A",
                            ItemCount = 2,
                        },
                        new PurchaseRequisitionSubmissionModel()
                        {
                            ReferenceNo = "PR#0002",
                            PurchaseDate = DateTime.Now,
                            Status = "A",
                            ItemCount = 2,
                        },
                        new PurchaseRequisitionSubmissionModel()
                        {
                            ReferenceNo = "REF#0002",
                            PurchaseDate = DateTime.Now,
                            Status = "D",
                            ItemCount = 2,
                        },
                        new PurchaseRequisitionSubmissionModel()
                        {
                            ReferenceNo = "PR#20086",
                            PurchaseDate = DateTime.Now,
                            Status = "D",
                            ItemCount = 12,
                        },
                        new PurchaseRequisitionSubmissionModel()
                        {
                            ReferenceNo = "PR#20079",
                            PurchaseDate = DateTime.Now,
                            Status = "Approved",
                            ItemCount = 8,
                        },
                        new PurchaseRequisitionSubmissionModel()
                        {
                            ReferenceNo = "PR#20044",
                            PurchaseDate = DateTime.Now,
                            Status = "A",
                            ItemCount = 8,
                        },
                    };
                }
                
                
                

                // The three numbers are fixed and do not follow tmpData.Count, which is 6 in
                // either branch.
                return new PaginatedListResponse<PurchaseRequisitionSubmissionModel>(tmpData, 10, 2, 2);
            }


            // The client returns a paginated response inside a BaseResponse; only its Data is
            // passed back.
            BaseResponse<PaginatedListResponse<PurchaseRequisitionSubmissionModel>> apiResponse =
                await purchaseRequisitionClient.GetPurchases(queryParams);

            return apiResponse.Data;
        }

        /// <summary>
        /// Lists requisitions awaiting approval. In demo mode it returns four rows after half a
        /// second and ignores queryParams.
        /// </summary>
        public async Task<PaginatedListResponse<PurchaseRequisitionApprovalModel>> GetPurchaseApprovals(
            string queryParams)
        {
            if (Constants.DEMO_GRADE)
            {
                await Task.Delay(500);

                return new PaginatedListResponse<PurchaseRequisitionApprovalModel>(
                    new List<PurchaseRequisitionApprovalModel>()
                    {
                        new PurchaseRequisitionApprovalModel()
                        {
                            // Each row gets its own new PurchaseRequisitionModel with Status "P"
                            // and both dates set to now, so no two rows share an object.
                            PRDetails = new PurchaseRequisitionModel()
                            {
                                BPReferenceNo = "REF #08232",
                                DocDate = DateTime.Now,
                                DocDueDate = DateTime.Now,
                                Status = "P"
                            },
                            EmployeeDetails = new EmployeeDetailsModel()
                            {
                                Name = "Mary Chen",
                                Position = "Project Manager",
                            },
                        },
                        new PurchaseRequisitionApprovalModel()
                        {
                            PRDetails = new PurchaseRequisitionModel()
                            {
                                BPReferenceNo = "REF #10232",
                                DocDate = DateTime.Now,
                                DocDueDate = DateTime.Now,
                                Status = "P"
                            },
                            EmployeeDetails = new EmployeeDetailsModel()
                            {
                                Name = "Mary Chen",
                                Position = "Project Manager",
                            },
                        },
                        new PurchaseRequisitionApprovalModel()
                        {
                            PRDetails = new PurchaseRequisitionModel()
                            {
                                BPReferenceNo = "REF #40232",
                                DocDate = DateTime.Now,
                                DocDueDate = DateTime.Now,
                                Status = "P"
                            },
                            EmployeeDetails = new EmployeeDetailsModel()
                            {
                                Name = "Rose Lim",
                                Position = "Project Manager",
                            },
                        },
                        new PurchaseRequisitionApprovalModel()
                        {
                            PRDetails = new PurchaseRequisitionModel()
                            {
                                BPReferenceNo = "REF #70232",
                                DocDate = DateTime.Now,
                                DocDueDate = DateTime.Now,
                                Status = "P"
                            },
                            EmployeeDetails = new EmployeeDetailsModel()
                            {
                                Name = "Amy Ng",
                                Position = "Project Manager",
                            },
                        },
                    },
                    10, 2, 2);
            }


            // As in GetPurchases, only Data is returned and a null Data comes back as null.
            BaseResponse<PaginatedListResponse<PurchaseRequisitionApprovalModel>> apiResponse =
                await purchaseRequisitionClient.GetPurchaseApprovals(queryParams);

            return apiResponse.Data;
        }

        /// <summary>
        /// Fetches one requisition; demo mode ignores purchaseId and returns a blank model without
        /// any delay.
        /// </summary>
        public async Task<BaseResponse<PurchaseRequisitionModel>> GetPurchaseById(string purchaseId)
        {
            if (Constants.DEMO_GRADE)
            {
                return BaseResponse<PurchaseRequisitionModel>.Empty(new PurchaseRequisitionModel());
            }


            // The client method is GetPurchasesById; its BaseResponse is returned unchanged.
            return await purchaseRequisitionClient.GetPurchasesById(purchaseId);
        }

        /// <summary>
        /// Creates a new requisition from the request DTO; demo mode waits 700 ms and returns a
        /// blank model.
        /// </summary>
        public async Task<BaseResponse<PurchaseRequisitionModel>> ApplyPurchaseRequest(
            PurchaseRequisitionApplicationModel requestDto)
        {
            if (Constants.DEMO_GRADE)
            {
                await Task.Delay(700);

                return BaseResponse<PurchaseRequisitionModel>.Empty(new PurchaseRequisitionModel());
            }


            return await purchaseRequisitionClient.ApplyPurchaseRequest(requestDto);
        }

        /// <summary>
        /// Saves changes to an existing draft through EditDraftPurchase, which is a separate client
        /// call from submitting the draft below.
        /// </summary>
        public async Task<BaseResponse<PurchaseRequisitionModel>> EditDraftPurchaseRequest(string applicationId,
            PurchaseRequisitionApplicationModel requestDto)
        {
            if (Constants.DEMO_GRADE)
            {
                await Task.Delay(700);

                return BaseResponse<PurchaseRequisitionModel>.Empty(new PurchaseRequisitionModel());
            }


            return await purchaseRequisitionClient.EditDraftPurchase(applicationId, requestDto);
        }

        /// <summary>
        /// Submits a draft by applicationId with the same DTO type used for editing; demo mode
        /// behaves exactly like the edit method.
        /// </summary>
        public async Task<BaseResponse<PurchaseRequisitionModel>> SubmitDraftPurchaseRequest(string applicationId,
            PurchaseRequisitionApplicationModel requestDto)
        {
            if (Constants.DEMO_GRADE)
            {
                await Task.Delay(700);

                return BaseResponse<PurchaseRequisitionModel>.Empty(new PurchaseRequisitionModel());
            }


            return await purchaseRequisitionClient.SubmitDraftPurchase(applicationId, requestDto);
        }


        /// <summary>
        /// Approves a requisition; the demo branch ignores both arguments and sets only Status "A"
        /// on the returned model.
        /// </summary>
        public async Task<BaseResponse<PurchaseRequisitionApprovalModel>> ApproveApplication(string purchaseId, string remarks)
        {
            if (Constants.DEMO_GRADE)
            {
                await Task.Delay(1000);

                return BaseResponse<PurchaseRequisitionApprovalModel>.Empty(new PurchaseRequisitionApprovalModel()
                {
                    Status = "A"
                });
            }


            return await purchaseRequisitionClient.ApproveApplication(purchaseId, remarks);
        }


        /// <summary>
        /// Rejects a requisition; the demo branch returns a model with nothing set.
        /// </summary>
        public async Task<BaseResponse<PurchaseRequisitionApprovalModel>> RejectApplication(string applicationId, string remarks)
        {
            if (Constants.DEMO_GRADE)
            {
                await Task.Delay(1000);

                return BaseResponse<PurchaseRequisitionApprovalModel>.Empty(new PurchaseRequisitionApprovalModel());
            }

            return await purchaseRequisitionClient.RejectApplication(applicationId, remarks);
        }

        /// <summary>
        /// Demo mode returns an empty string immediately, with no delay, unlike the approve and
        /// reject methods.
        /// </summary>
        public async Task<BaseResponse<string>> DeleteApplication(string purchaseRequisitionApplicationId)
        {
            if (Constants.DEMO_GRADE)
            {
                return BaseResponse<string>.Empty("");
            }

            return await purchaseRequisitionClient.DeletePurchaseRequisition(purchaseRequisitionApplicationId);
        }
    }
}
