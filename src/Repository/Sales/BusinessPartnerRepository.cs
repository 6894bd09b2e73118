/*
 * Fetches business partner data and lookup lists from BusinessPartnerClient and sends
 * applications, addresses, contacts, edits and deletions to it. Only the partner list is cached:
 * GetList saves each online page into the local table through TableDbAccessor. If the first online
 * page fails, GetList serves that page and the ones after it from the local table instead. The
 * choice between online and local is kept in the mediator dictionary, so it lasts across calls on
 * the same instance until the next first-page request. Write methods return an empty response
 * without calling the server when Constants.DEMO_GRADE is set.
 */
using DaltaLio.Models.BusinessPartner.BusinessPartnerModel;
using DaltaLio.Models.Dtos;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using DaltaLio.Models.Sales.BusinessPartner.Create;
using DaltaLio.Models.Common;
using DaltaLio.Models.Sales.BusinessPartner;
using DaltaLio.RestApiClient.Sales;
using DaltaLio.Helpers.Constants;
using DaltaLio.Helpers.Query;

namespace DaltaLio.Repository.Sales
{
    public class BusinessPartnerRepository
    {
        private readonly BusinessPartnerClient businessPartnerClient;
        private readonly TableDbAccessor<BusinessPartnerModel> bpDbAccessor;

        /// <summary>
        /// Holds the list_use_online flag between GetList calls. Only a first-page call sets the
        /// key, so a later-page call on a fresh instance finds no key and the dictionary indexer
        /// throws KeyNotFoundException.
        /// </summary>
        private readonly Dictionary<string, bool> mediator;

        public BusinessPartnerRepository()
        {
            businessPartnerClient = new  BusinessPartnerClient();
            bpDbAccessor = new TableDbAccessor<BusinessPartnerModel>();
            mediator = new Dictionary<string, bool>();
        }

        /// <summary>
        /// Example: if page 1 succeeds online, the flag stays true and page 2 is also fetched
        /// online. If page 1 fails instead, the flag becomes false and pages 1 and 2 both come from
        /// the local table. If the flag is true and a later page fails, the exception goes to the
        /// caller rather than switching to local data partway through the list.
        /// </summary>
        public async Task<PaginatedListResponse<BusinessPartnerModel>> GetList(QueryOptions queryOptions)
        {
            // Indicate method to use
            if (queryOptions.IsFirstPage)
            {
                mediator["list_use_online"] = true;
            }

            if (mediator["list_use_online"])
            {
                try
                {
                    // Results are written to the local table before they are returned. Whether
                    // PopulateAsync clears the table depends on the page number in DbQuery, not on
                    // IsFirstPage.
                    var response = await businessPartnerClient.GetBPList(queryOptions.ApiQuery);
                    // Save Data first
                    await bpDbAccessor.PopulateAsync(queryOptions.DbQuery, response.Data.Results);
                    return response.Data;
                }
                catch (Exception e)
                {
                    // Throw error instead of revert back if not the first page
                    if (!queryOptions.IsFirstPage)
                    {
                        throw e;
                    }

                    // Revert back to use DB to populate
                    mediator["list_use_online"] = false;
                }
            }
            // Reached when the online path is off or the first online page failed. It reads the
            // filtered page from stored rows, so it can show only what earlier online calls saved.
            return await bpDbAccessor.GetPaginatedFilterAsync(queryOptions.DbQuery);
        }

        /// <summary>
        /// Details always come from the server; rows cached by GetList are not consulted here.
        /// </summary>
        public async Task<BaseResponse<BusinessPartnerModel>> GetDetails(string id)
        {
            var response = await businessPartnerClient.GetBPDetails(id);
            return response;
        }

        /// <summary>
        /// This lookup and the ones below, including the address and contact reads, pass straight
        /// to the client with no caching and no demo branch.
        /// </summary>
        public async Task<BaseResponse<List<BusinessPartnerTermCodeModel>>> GetPaymentTermList()
        {
            return await businessPartnerClient.GetPaymentTermList();
        }

        public async Task<BaseResponse<List<BusinessPartnerCurrencyModel>>> GetCurrencyList()
        {
            return await businessPartnerClient.GetCurrencyList();
        }

        public async Task<BaseResponse<List<BusinessPartnerPriceModel>>> GetPriceList()
        {
            return await businessPartnerClient.GetPriceList();
        }

        public async Task<BaseResponse<List<BusinessPartnerShippingModel>>> GetShippingList()
        {
            return await businessPartnerClient.GetShippingList();
        }

        public async Task<BaseResponse<List<BusinessPartnerTaxCodeModel>>> GetTaxCodeList()
        {
            return await businessPartnerClient.GetTaxCodeList();
        }

        public async Task<BaseResponse<List<BusinessPartnerGroupCodeModel>>> GetGroupCodeList()
        {
            return await businessPartnerClient.GetGroupCodeList();
        }

        public async Task<BaseResponse<List<AddressCountryModel>>> GetCountryList()
        {
            return await businessPartnerClient.GetCountryList();
        }

        public async Task<BaseResponse<List<AddressStateModel>>> GetStateList()
        {
            return await businessPartnerClient.GetStateList();
        }

        public async Task<BaseResponse<List<BusinessPartnerSalesEmployee>>> GetSalesEmployeeList()
        {
            return await businessPartnerClient.GetSalesEmployeeList();
        }

        public async Task<BaseResponse<List<BusinessPartnerSavedAddressModel>>> GetAddressesByCode(string bpCode)
        {
            return await businessPartnerClient.GetAddressesByCode(bpCode);
        }

        public async Task<BaseResponse<List<BusinessPartnerSavedContactModel>>> GetSavedContactsByCode(string bpCode)
        {
            return await businessPartnerClient.GetContactsByCode(bpCode);
        }

        /// <summary>
        /// In demo mode this returns an empty response around a new BusinessPartnerModel and sends
        /// nothing. The same pattern repeats in the address, contact, draft, edit and delete
        /// methods below.
        /// </summary>
        public async Task<BaseResponse<BusinessPartnerModel>> ApplyBusinessPartner(BusinessPartnerApplicationModel requestDto)
        {
            if (Constants.DEMO_GRADE)
            {
                return BaseResponse<BusinessPartnerModel>.Empty(new BusinessPartnerModel());
            }
            var response = await businessPartnerClient.ApplyBusinessPartner(requestDto);
            return response;
        }

        public async Task<BaseResponse<BusinessPartnerModel>> AddBusinessPartnerAddress(string bpId, List<BusinessPartnerApplicationAddressModel> addresses)
        {
            if (Constants.DEMO_GRADE)
            {
                return BaseResponse<BusinessPartnerModel>.Empty(new BusinessPartnerModel());
            }
            var response = await businessPartnerClient.AddBusinessPartnerAddresses(bpId, addresses);
            return response;
        }

        public async Task<BaseResponse<BusinessPartnerModel>> AddBusinessPartnerContacts(string bpId, List<BusinessPartnerContactModel> addresses)
        {
            if (Constants.DEMO_GRADE)
            {
                return BaseResponse<BusinessPartnerModel>.Empty(new BusinessPartnerModel());
            }
            var response = await businessPartnerClient.AddBusinessPartnerContacts(bpId, addresses);
            return response;
        }

        /// <summary>
        /// Submits the draft identified by applicationId, with the same demo short-circuit as the
        /// other write methods.
        /// </summary>
        public async Task<BaseResponse<BusinessPartnerModel>> SubmitDraftBusinessPartner(string applicationId, BusinessPartnerApplicationModel requestDto)
        {
            if (Constants.DEMO_GRADE)
            {
                return BaseResponse<BusinessPartnerModel>.Empty(new BusinessPartnerModel());
            }
            var response = await businessPartnerClient.SubmitDraftBusinessPartner(applicationId, requestDto);
            return response;
        }

        public async Task<BaseResponse<BusinessPartnerModel>> EditBusinessPartner(string applicationId, BusinessPartnerApplicationModel requestDto)
        {
            if (Constants.DEMO_GRADE)
            {
                return BaseResponse<BusinessPartnerModel>.Empty(new BusinessPartnerModel());
            }
            var response = await businessPartnerClient.EditBusinessPartner(applicationId, requestDto);
            return response;
        }

        /// <summary>
        /// Demo mode returns an empty response wrapping an empty string instead of a server result.
        /// </summary>
        public async Task<BaseResponse<string>> DeleteBusinessPartner(string applicationId)
        {
            if (Constants.DEMO_GRADE)
            {
                 return BaseResponse<string>.Empty("");
            }
            var response = await businessPartnerClient.DeleteBusinessPartner(applicationId);
            return response;
        }
    }
}
