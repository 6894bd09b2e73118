/*
 * Passes claim, batch, approval and lookup requests to one ClaimClient, made in the constructor,
 * and returns what it gives back. The submission and approval list calls return only the client
 * response's Data page, while the other methods return the client's BaseResponse as it is. When
 * Constants.DEMO_GRADE is true, the approver lookup returns built-in groups, and every action that
 * changes data returns a response built from an empty model or empty string without calling the
 * client. Detail and lookup reads, batch code generation and benefit queries always go to the
 * client.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DaltaLio.Helpers.Constants;
using DaltaLio.Models.Common;
using DaltaLio.Models.Dtos;
using DaltaLio.Models.HR.Claim;
using DaltaLio.RestApiClient.HR;

namespace DaltaLio.Repository.HR
{
    public class ClaimRepository
    {
        /// <summary>
        /// Each method goes through this client, and it is the repository's only state, so calls
        /// can be made in any order.
        /// </summary>
        private readonly ClaimClient claimClient;

        /// <summary>
        /// The client is built here instead of being passed in, so each repository instance has its
        /// own client.
        /// </summary>
        public ClaimRepository()
        {
            claimClient = new ClaimClient();
        }

        public async Task<PaginatedListResponse<ClaimModel>> GetClaimSubmissions(string queryParams)
        {
            // Only Data is returned, so the caller gets the page without the surrounding response
            // envelope.
            return (await claimClient.GetClaimSubmissions(queryParams)).Data;
        }

        public async Task<PaginatedListResponse<ClaimApprovalStatusModel>> GetClaimApprovals(string queryParams)
        {
            // This is unwrapped the same way as submissions, unlike the single-record reads below,
            // which keep the envelope.
            return (await claimClient.GetClaimApprovals(queryParams)).Data;
        }

        public async Task<BaseResponse<ClaimModel>> GetClaimApplicationDetails(string docId)
        {
            // The whole BaseResponse is passed through so callers can inspect it as well as the
            // ClaimModel.
            return await claimClient.GetClaimApplicationDetails(docId);
        }

        public async Task<BaseResponse<List<ClaimSummaryCategoryModel>>> GetClaimSummaryList()
        {
            return await claimClient.GetClaimSummaryList();
        }

        public async Task<BaseResponse<List<ClinicModel>>> GetClinicList()
        {
            return await claimClient.GetClinicList();
        }

        public async Task<BaseResponse<List<IllnessModel>>> GetIllnessList()
        {
            return await claimClient.GetIllnessList();
        }

        public async Task<BaseResponse<PaginatedListResponse<ClaimReason>>> GetClaimReasonList()
        {
            return await claimClient.GetClaimReasonList();
        }

        /// <summary>
        ///  1. This is to display the GST amount type, GST percentage, Claim Cap Amount
        /// </summary>
        public async Task<BaseResponse<ClaimSummaryTypeModel>> GetClaimTypeByID(string claimTypeId)
        {
            // The repository name ends in ByID, but it calls the client's GetClaimType with the
            // same id string.
            return await claimClient.GetClaimType(claimTypeId);
        }

        /// <summary>
        ///  to display user groups
        /// </summary>
        public async Task<BaseResponse<List<UserDefineGroupApprover>>> GetUserDefinedApprovers(string queryParams)
        {
            // In demo mode queryParams is ignored, and the same fixed groups come back for every
            // query.
            if(Constants.DEMO_GRADE)
            {
                // There are two groups, coded "FAB" and "HR". Each lists four approver entries,
                // with codes alternating between "1" and "2".
                return BaseResponse<List<UserDefineGroupApprover>>.Empty(
                    new List<UserDefineGroupApprover>()
                    {
                        new UserDefineGroupApprover()
                        {
                            Title = "Finance Approver",
                            Code = "FAB",
                            ApproverList = new List<UserDefineGroupApprover.UserApprover>()
                            {
                                new UserDefineGroupApprover.UserApprover()
                                {
                                    Code = "1",
                                    Name = "Alex Morgan",
                                },
                                new UserDefineGroupApprover.UserApprover()
                                {
                                    Code = "2",
                                    Name = "John Doe",
                                },
                                new UserDefineGroupApprover.UserApprover()
                                {
                                    Code = "1",
                                    Name = "Alex Morgan",
                                },
                                new UserDefineGroupApprover.UserApprover()
                                {
                                    Code = "2",
                                    Name = "John Doe",
                                }
                            }
                        },
                        new UserDefineGroupApprover()
                        {
                            Title = "HR Approver",
                            Code = "HR",
                            ApproverList = new List<UserDefineGroupApprover.UserApprover>()
                            {
                                new UserDefineGroupApprover.UserApprover()
                                {
                                    Code = "1",
                                    Name = "Alex Morgan",
                                },
                                new UserDefineGroupApprover.UserApprover()
                                {
                                    Code = "2",
                                    Name = "John Doe",
                                },
                                new UserDefineGroupApprover.UserApprover()
                                {
                                    Code = "1",
                                    Name = "Alex Morgan",
                                },
                                new UserDefineGroupApprover.UserApprover()
                                {
                                    Code = "2",
                                    Name = "John Doe",
                                }
                            }
                        }
                    });
            }

            // Outside demo mode the query string goes to the client untouched, and the client's
            // response is returned as is.
            return await claimClient.GetUserDefinedApprovers(queryParams);
        }


        /// <summary>
        ///  2. this is to retrieve for claim batch   
        /// </summary>
        /// <returns>batch id</returns>
        public async Task<BaseResponse<String>> GenerateBatchCode()
        {
            // There is no demo guard, so batch code generation reaches the client even when
            // DEMO_GRADE is set.
            return await claimClient.GenerateBatchCode();
        }

        /// <summary>
        ///  to show claim batch list   
        /// </summary>
        public async Task<BaseResponse<PaginatedListResponse<BatchClaimModel>>> GetBatchList(string queryParams)
        {
            // The paging query string is forwarded as given. The result keeps both the envelope
            // and the paginated list inside it.
            return await claimClient.GetBatchList(queryParams);
        }

        public async Task<BaseResponse<BatchClaimModel>> GetBatchDetails(string batchId)
        {
            // batchId goes straight to the client. Nothing here checks it for null or empty.
            return await claimClient.GetBatchDetails(batchId);
        }

        /// <summary>
        /// to get benefits item
        /// <param name="queryParams">input batch id and received date only </param>
        /// </summary>
        public async Task<BaseResponse<List<PredefinedBenefitItem>>> GetBenefits(string queryParams)
        {
            // This forwards to the client's GetPredefinedBenefit, and the query string is passed
            // without being read.
            return await claimClient.GetPredefinedBenefit(queryParams);
        }

        
        public async Task<BaseResponse<ClaimModel>> ApproveApplication(string claimApplicationId, string remarks)
        {
            // In demo mode the id and remarks are ignored, and a new empty ClaimModel stands in
            // for the server's result.
            if (Constants.DEMO_GRADE)
            {
                return BaseResponse<ClaimModel>.Empty(new ClaimModel());
            }
            // Outside demo mode both the id and the remarks are handed to the client unchanged.
            return await claimClient.ApproveApplication( claimApplicationId,  remarks);
        }
       
        public async Task<BaseResponse<ClaimModel>> RejectApplication(string claimApplicationId, string remarks)
        {
            // This uses the same demo short-circuit as approval: no client call, and an empty
            // ClaimModel is returned.
            if (Constants.DEMO_GRADE)
            {
                return BaseResponse<ClaimModel>.Empty(new ClaimModel());
            }
            return await claimClient.RejectApplication( claimApplicationId,  remarks);
        }
        
        public async Task<BaseResponse<ClaimModel>> PushBackApplication(string claimApplicationId, string remarks)
        {
            // Push-back follows the same pattern. In demo mode nothing is sent and a blank model
            // comes back.
            if (Constants.DEMO_GRADE)
            {
                return BaseResponse<ClaimModel>.Empty(new ClaimModel());
            }
            return await claimClient.PushBackApplication( claimApplicationId,  remarks);
        }
        
        /// <summary>
        ///  3. Create a new claim application or applying a direct claim
        /// </summary>
        public async Task<BaseResponse<List<ClaimModel>>> ApplyClaim(ClaimApplicationRequestDto requestDto)
        {
            if (Constants.DEMO_GRADE)
            {
                // In demo mode the payload is an empty list, not null, so callers can enumerate it
                // without a null check.
                return BaseResponse<List<ClaimModel>>.Empty(new List<ClaimModel>());
            }
            // The whole request DTO goes to the client, which returns a list of ClaimModel rather
            // than a single record.
            return await claimClient.ApplyClaim(requestDto);
        }

        /// <summary>
        ///  4. submit a claim application
        /// </summary>
        public async Task<BaseResponse<ClaimModel>> SubmitClaimApplication(string claimApplicationId,
            ClaimApplicationRequestDto requestDto)
        {
            if (Constants.DEMO_GRADE)
            {
                // The demo path returns before requestDto is touched, so a null or empty DTO does
                // not fail in demo mode.
                return BaseResponse<ClaimModel>.Empty(new ClaimModel());
            }

            // Only the first ClaimDetails entry is sent; with three entries, the second and third
            // are not submitted. First() throws InvalidOperationException on an empty list and
            // ArgumentNullException when ClaimDetails is null.
            return await claimClient.SubmitClaim(claimApplicationId, requestDto.ClaimDetails.First());
        }

        /// <summary>
        ///  5. delete a claim
        /// </summary>
        public async Task<BaseResponse<String>> DeleteClaimApplication(string claimApplicationId)
        {
            if (Constants.DEMO_GRADE)
            {
                // In demo mode an empty string is used as the payload in place of any server
                // reply.
                return BaseResponse<String>.Empty("");
            }
            return await claimClient.DeleteClaim(claimApplicationId);
        }

        public async Task<BaseResponse<BatchClaimModel>> CreateBatch(BatchClaimModel requestDto)
        {
            if (Constants.DEMO_GRADE)
            {
                // In demo mode a blank BatchClaimModel is returned, not the request, so callers
                // see none of the fields they sent.
                return BaseResponse<BatchClaimModel>.Empty(new BatchClaimModel());
            }
            return await claimClient.CreateBatch(requestDto);
        }
        
        public async Task<BaseResponse<BatchClaimModel>> UpdateBatch(BatchClaimModel requestDto)
        {
            if (Constants.DEMO_GRADE)
            {
                // Update behaves like create in demo mode: the request is discarded and an empty
                // model is returned.
                return BaseResponse<BatchClaimModel>.Empty(new BatchClaimModel());
            }
            return await claimClient.UpdateBatch(requestDto);
        }

        public async Task<BaseResponse<string>> DeleteBatch(String batchId)
        {
            if (Constants.DEMO_GRADE)
            {
                // Batch deletion in demo mode mirrors claim deletion and returns an empty-string
                // payload.
                return BaseResponse<String>.Empty("");
            }
            return await claimClient.DeleteBatch(batchId);
        }
    }
}
