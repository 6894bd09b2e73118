/*
 * Wraps the sales business-partner endpoints. These cover paged lists, single-partner reads,
 * lookup lists, and creating, editing and deleting partners together with their addresses and
 * contacts. Every method delegates to a RestClient generic helper with a path built from the
 * constants below. It throws TypeLoadException with the server Message when Success is false, or a
 * fixed text when the result is null, which includes a 401 after the session-expired broadcast.
 * The two list methods differ: for a false Success they throw ApiErrorException holding the whole
 * response, so callers can inspect it.
 */
using DaltaLio.Helpers;
using DaltaLio.Models.BusinessPartner.BusinessPartnerModel;
using DaltaLio.Models.Common;
using DaltaLio.Models.Dtos;
using DaltaLio.Models.Sales.BusinessPartner;
using DaltaLio.Models.Sales.BusinessPartner.Create;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace DaltaLio.RestApiClient.Sales
{
    public class BusinessPartnerClient : RestClient
    {

        /// <summary>
        /// Serves as GET with a query for the lists, as GET with "/" and an id for one partner, and
        /// as POST to create a partner.
        /// </summary>
        private const string BaseBusinessPartnerURL = "/sales/partners";
        private const string BusinessPartnerWithBalanceURL = "/sales/partners/outstanding";

        /// <summary>
        /// {0} is the partner or application id; "P1" gives "/sales/partners/P1", which is used for
        /// PUT and DELETE.
        /// </summary>
        private const string BusinessPartnerDetailsById = "/sales/partners/{0}";
        /// <summary>
        /// Each lookup path is a fixed suffix under "/sales/partners" and takes no parameters.
        /// </summary>
        private const string BusinessPartnerGetPaymentTerms = "/sales/partners/paymentGroup";

        private const string BusinessPartnerGetCurrencies = "/sales/partners/currency";

        private const string BusinessPartnerGetPrices = "/sales/partners/priceList";

        private const string BusinessPartnerGetShippingTypes = "/sales/partners/ship";

        private const string BusinessPartnerGetTaxCodes = "/sales/partners/taxcode";

        private const string BusinessPartnerGetGroupCodes = "/sales/partners/group";

        private const string BusinessPartnerGetCountries = "/sales/partners/country";

        private const string BusinessPartnerGetStates= "/sales/partners/state";

        private const string BusinessPartnerGetSalesEmployees = "/sales/partners/salesEmp";
        /// <summary>
        /// Despite the Post in its name, this template serves both the GET of saved addresses and
        /// the POST of new ones; code "C001" gives "/sales/partners/C001/addresses".
        /// </summary>
        private const string BusinessPartnerPostAddresses= "/sales/partners/{0}/addresses";
        private const string BusinessPartnerPostContacts = "/sales/partners/{0}/contacts";

        /// <summary>
        /// queryParams is appended after "?" exactly as given, with no escaping, so the caller
        /// passes an already encoded string such as "page=1&amp;size=5". An empty string leaves a
        /// bare "?" on the path.
        /// </summary>
        public async Task<BaseResponse<PaginatedListResponse<BusinessPartnerModel>>> GetBPList(string queryParams)
        {
            var response = await GetGenericAsync<BaseResponse<PaginatedListResponse<BusinessPartnerModel>>>(BaseBusinessPartnerURL+ "?" +queryParams);

            // A null result means no object was deserialized, for example after a 401. A false
            // Success instead travels inside ApiErrorException with the server's full response.
            if (response == null)
            {
                throw new TypeLoadException("Something went wrong. Please try again.");
            }

            if (!response.Success)
            {
                throw new ApiErrorException<PaginatedListResponse<BusinessPartnerModel>>(response);
            }

            return response;
        }

        public async Task<BaseResponse<BusinessPartnerModel>> GetBPDetails(string BpID)
        {
            // The id is joined with "/" directly, which yields the same path shape as
            // BusinessPartnerDetailsById.
            var response = await GetGenericAsync<BaseResponse<BusinessPartnerModel>>(BaseBusinessPartnerURL+ "/"+BpID);

            if (response == null || !response.Success)
            {
                throw new TypeLoadException(response != null ? response.Message : "Something went wrong. Please try again.");
            }

            return response;
        }


        public async Task<BaseResponse<PaginatedListResponse<BusinessPartnerModel>>> GetBPWithBalance(string queryParams)
        {
            // Same null and Success handling as GetBPList, but against the outstanding-balance
            // path and with the same query string rules.
            var response = await GetGenericAsync<BaseResponse<PaginatedListResponse<BusinessPartnerModel>>>(BusinessPartnerWithBalanceURL + "?" + queryParams);

            if (response == null)
            {
                throw new TypeLoadException("Something went wrong. Please try again.");
            }

            if (!response.Success)
            {
                throw new ApiErrorException<PaginatedListResponse<BusinessPartnerModel>>(response);
            }

            return response;
        }



        /// <summary>
        /// The lookup methods from here through GetSalesEmployeeList each fetch one complete list
        /// with no paging or query, and share the same error rule.
        /// </summary>
        public async Task<BaseResponse<List<BusinessPartnerTermCodeModel>>> GetPaymentTermList()
        {
            var response = await GetGenericAsync<BaseResponse<List<BusinessPartnerTermCodeModel>>>(BusinessPartnerGetPaymentTerms);

            if (response == null || !response.Success)
            {
                throw new TypeLoadException(response != null ? response.Message : "Something went wrong. Please try again.");
            }

            return response;
        }


        public async Task<BaseResponse<List<BusinessPartnerCurrencyModel>>> GetCurrencyList()
        {
            var response = await GetGenericAsync<BaseResponse<List<BusinessPartnerCurrencyModel>>>(BusinessPartnerGetCurrencies);

            if (response == null || !response.Success)
            {
                throw new TypeLoadException(response != null ? response.Message : "Something went wrong. Please try again.");
            }

            return response;
        }


        public async Task<BaseResponse<List<BusinessPartnerPriceModel>>> GetPriceList()
        {
            var response = await GetGenericAsync<BaseResponse<List<BusinessPartnerPriceModel>>>(BusinessPartnerGetPrices);

            if (response == null || !response.Success)
            {
                throw new TypeLoadException(response != null ? response.Message : "Something went wrong. Please try again.");
            }

            return response;
        }



        public async Task<BaseResponse<List<BusinessPartnerShippingModel>>> GetShippingList()
        {
            var response = await GetGenericAsync<BaseResponse<List<BusinessPartnerShippingModel>>>(BusinessPartnerGetShippingTypes);

            if (response == null || !response.Success)
            {
                throw new TypeLoadException(response != null ? response.Message : "Something went wrong. Please try again.");
            }

            return response;
        }


        public async Task<BaseResponse<List<BusinessPartnerTaxCodeModel>>> GetTaxCodeList()
        {
            var response = await GetGenericAsync<BaseResponse<List<BusinessPartnerTaxCodeModel>>>(BusinessPartnerGetTaxCodes);

            if (response == null || !response.Success)
            {
                throw new TypeLoadException(response != null ? response.Message : "Something went wrong. Please try again.");
            }

            return response;
        }

        public async Task<BaseResponse<List<BusinessPartnerGroupCodeModel>>> GetGroupCodeList()
        {
            var response = await GetGenericAsync<BaseResponse<List<BusinessPartnerGroupCodeModel>>>(BusinessPartnerGetGroupCodes);

            if (response == null || !response.Success)
            {
                throw new TypeLoadException(response != null ? response.Message : "Something went wrong. Please try again.");
            }

            return response;
        }

        /// <summary>
        /// Countries come back as one list; the path has no filter parameter.
        /// </summary>
        public async Task<BaseResponse<List<AddressCountryModel>>> GetCountryList()
        {
            var response = await GetGenericAsync<BaseResponse<List<AddressCountryModel>>>(BusinessPartnerGetCountries);

            if (response == null || !response.Success)
            {
                throw new TypeLoadException(response != null ? response.Message : "Something went wrong. Please try again.");
            }

            return response;
        }

        /// <summary>
        /// States are fetched without a country parameter, so any narrowing by country has to
        /// happen on the caller's side.
        /// </summary>
        public async Task<BaseResponse<List<AddressStateModel>>> GetStateList()
        {
            var response = await GetGenericAsync<BaseResponse<List<AddressStateModel>>>(BusinessPartnerGetStates);

            if (response == null || !response.Success)
            {
                throw new TypeLoadException(response != null ? response.Message : "Something went wrong. Please try again.");
            }

            return response;
        }

        public async Task<BaseResponse<List<BusinessPartnerSalesEmployee>>> GetSalesEmployeeList()
        {
            var response = await GetGenericAsync<BaseResponse<List<BusinessPartnerSalesEmployee>>>(BusinessPartnerGetSalesEmployees);

            if (response == null || !response.Success)
            {
                throw new TypeLoadException(response != null ? response.Message : "Something went wrong. Please try again.");
            }

            return response;
        }


        public async Task<BaseResponse<List<BusinessPartnerSavedAddressModel>>> GetAddressesByCode(string bpCode)
        {
            // A GET on the addresses template returns the partner's saved addresses rather than
            // creating any.
            var response = await GetGenericAsync<BaseResponse<List<BusinessPartnerSavedAddressModel>>>(string.Format(BusinessPartnerPostAddresses, bpCode));

            if (response == null || !response.Success)
            {
                throw new TypeLoadException(response != null ? response.Message : "Something went wrong. Please try again.");
            }

            return response;
        }

        public async Task<BaseResponse<List<BusinessPartnerSavedContactModel>>> GetContactsByCode(string bpCode)
        {
            // A GET on the contacts template returns the partner's saved contacts for the given
            // code.
            var response = await GetGenericAsync<BaseResponse<List<BusinessPartnerSavedContactModel>>>(string.Format(BusinessPartnerPostContacts, bpCode));

            if (response == null || !response.Success)
            {
                throw new TypeLoadException(response != null ? response.Message : "Something went wrong. Please try again.");
            }

            return response;
        }


        /// <summary>
        /// Creates a partner with a POST of the full application model to the base path and returns
        /// the deserialized partner.
        /// </summary>
        public async Task<BaseResponse<BusinessPartnerModel>> ApplyBusinessPartner(BusinessPartnerApplicationModel requestDto)
        {
            var response = await PostGenericAsync<BaseResponse<BusinessPartnerModel>>(BaseBusinessPartnerURL, requestDto);

            if (response == null || !response.Success)
            {
                throw new TypeLoadException(response != null ? response.Message : "Something went wrong. Please try again.");
            }

            return response;
        }

        public async Task<BaseResponse<BusinessPartnerModel>> AddBusinessPartnerAddresses(string bpId, List<BusinessPartnerApplicationAddressModel> addresses)
        {
            // Wrapping the list in a one-key dictionary makes the JSON body {"addressList":[...]}
            // instead of a bare array; an empty list still sends the key with [].
            Dictionary<string, List<BusinessPartnerApplicationAddressModel>> addressObj = new Dictionary<string, List<BusinessPartnerApplicationAddressModel>>();
            addressObj.Add("addressList", addresses);

            var response = await PostGenericAsync<BaseResponse<BusinessPartnerModel>>(string.Format(BusinessPartnerPostAddresses, bpId), addressObj);

            if (response == null || !response.Success)
            {
                throw new TypeLoadException(response != null ? response.Message : "Something went wrong. Please try again.");
            }

            return response;
        }

        public async Task<BaseResponse<BusinessPartnerModel>> AddBusinessPartnerContacts(string bpId, List<BusinessPartnerContactModel> contacts)
        {
            // Same wrapping for contacts, so the body is {"contactList":[...]}.
            Dictionary<string, List<BusinessPartnerContactModel>> addressObj = new Dictionary<string, List<BusinessPartnerContactModel>>();
            addressObj.Add("contactList", contacts);

            var response = await PostGenericAsync<BaseResponse<BusinessPartnerModel>>(string.Format(BusinessPartnerPostContacts, bpId), addressObj);

            if (response == null || !response.Success)
            {
                throw new TypeLoadException(response != null ? response.Message : "Something went wrong. Please try again.");
            }

            return response;
        }

        /// <summary>
        /// Sends the same PUT to the same path as EditBusinessPartner, so the two calls differ only
        /// in what the caller puts in requestDto.
        /// </summary>
        public async Task<BaseResponse<BusinessPartnerModel>> SubmitDraftBusinessPartner(string applicationId,BusinessPartnerApplicationModel requestDto)
        {
            var response = await PutGenericAsync<BaseResponse<BusinessPartnerModel>>(string.Format(BusinessPartnerDetailsById, applicationId), requestDto);

            if (response == null || !response.Success)
            {
                throw new TypeLoadException(response != null ? response.Message : "Something went wrong. Please try again.");
            }

            return response;
        }

        public async Task<BaseResponse<BusinessPartnerModel>> EditBusinessPartner(string applicationId, BusinessPartnerApplicationModel requestDto)
        {
            // The PUT carries the whole application model, serialized with null members omitted.
            var response = await PutGenericAsync<BaseResponse<BusinessPartnerModel>>(string.Format(BusinessPartnerDetailsById, applicationId), requestDto);

            if (response == null || !response.Success)
            {
                throw new TypeLoadException(response != null ? response.Message : "Something went wrong. Please try again.");
            }

            return response;
        }


        /// <summary>
        /// Sends a DELETE to the id path; on success the response data is a plain string.
        /// </summary>
        public async Task<BaseResponse<string>> DeleteBusinessPartner(string applicationId)
        {
            var response = await DeleteGenericAsync<BaseResponse<string>>(string.Format(BusinessPartnerDetailsById, applicationId));

            if (response == null || !response.Success)
            {
                throw new TypeLoadException(response != null ? response.Message : "Something went wrong. Please try again.");
            }

            return response;
        }


    }
}
