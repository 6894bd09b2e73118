/*
 * Base HTTP layer for the API clients. Each instance owns one HttpClient, and every request builds
 * its URL by prefixing the stored or configured base address to a relative path, sets a bearer
 * header once and sends JSON. The Generic variants read the body as text and deserialize it into T
 * with lenient settings. HandleErrorResponse then turns 500 responses and empty results into
 * TypeLoadException. A 401 is instead broadcast as SessionExpired, and the possibly null result is
 * returned. Subclasses only supply paths and bodies and check the returned object.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using DaltaLio.Helpers.Constants;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using Xamarin.Essentials;
using Xamarin.Forms;
using static DaltaLio.Helpers.Enums.CustomerEnum;

namespace DaltaLio.RestApiClient
{
    public class RestClient
    {
        static readonly string BASE_URL = Constants.BASE_URL;
        /// <summary>
        /// Public and static, so a change made anywhere is seen by every client instance.
        /// </summary>
        public static int PAGE_SIZE = 5;
        /// <summary>
        /// Created once per instance in the constructor, so headers set on it persist for the
        /// lifetime of that client object.
        /// </summary>
        private readonly HttpClient httpClient;

        JsonSerializerSettings GetSerializerSettings()
        {
            // Nulls are skipped when writing and unknown JSON members when reading. The Error hook
            // marks each conversion failure as handled, so a malformed field is skipped instead of
            // aborting the whole deserialization.
            var settings = new JsonSerializerSettings
            {
                NullValueHandling = NullValueHandling.Ignore,
                MissingMemberHandling = MissingMemberHandling.Ignore,
                Error = HandleDeserializationError
            };
            return settings;
        }

        public RestClient()
        {
            httpClient = new HttpClient();
        }

        /// <summary>
        /// For the DaltaLio customer the server is whatever was saved in secure storage; if nothing
        /// is saved this returns an empty string and every request path becomes a relative URL,
        /// which HttpClient rejects.
        /// </summary>
        private async Task<string> GetURL()
        {
            // Only the DaltaLio customer reads the server address from secure storage; every other
            // customer uses the compiled BASE_URL.
            if (Constants.APP_CUSTOMER == CustomerEnumType.DaltaLio)
            {
                string base_url = await SecureStorage.GetAsync("base_url");
                if (base_url!=null && base_url!="")
                    return base_url;
                else
                    return "";
            }
            else
            {
                return BASE_URL;
            }

        }
        private async Task InitHeadersAsync()
        {
            // The token is read only while no Authorization header exists. Once a header is set,
            // even from a null token, later token changes are not picked up by this instance.
            if (httpClient.DefaultRequestHeaders.Authorization == null)
            {
                string oauth_token = await SecureStorage.GetAsync("oauth_token");
                httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue
                    ("bearer", oauth_token);
            }
        }

        public async Task<HttpResponseMessage> PostAsync(string path, object bodyParams)
        {
            await InitHeadersAsync();
            var url = await GetURL();

            // A null bodyParams serializes to the JSON text "null", which is still sent as the
            // request body.
            string json = JsonConvert.SerializeObject(bodyParams);

            return await httpClient.PostAsync(url + path, new StringContent(json, Encoding.UTF8,
                "application/json"));
        }

        public async Task<T> PostGenericAsync<T>(string path, object bodyParams)
        {
            HttpResponseMessage response = await PostAsync(path, bodyParams);
            
            string result = await response.Content.ReadAsStringAsync();
            // Deserialization runs before the status check because HandleErrorResponse needs to
            // know whether an object was produced; an empty body yields null here.
            var obj = JsonConvert.DeserializeObject<T>(result, GetSerializerSettings());
            HandleErrorResponse(response, obj is null);

            DaltalioLogger(path, bodyParams, response, result);

            return obj;
        }

        

        public async Task<HttpResponseMessage> GetAsync(string path)
        {
            await InitHeadersAsync();
            var url = await GetURL();
            return await httpClient.GetAsync(url + path);
        }
        public async Task<T> GetGenericAsync<T>(string path)
        {
            HttpResponseMessage response = await GetAsync(path);
            string result = await response.Content.ReadAsStringAsync();
            var obj = JsonConvert.DeserializeObject<T>(result, GetSerializerSettings());
            HandleErrorResponse(response, obj is null);

            DaltalioLogger(path, "--", response, result);

            return obj;
        }


        public async Task<byte[]> GetByteArrayAsync(string path, bool isAddBaseUrl = true)
        {
            await InitHeadersAsync();
            var url = await GetURL();
            // Passing isAddBaseUrl as false lets a caller supply an absolute URL, which is then
            // used without the base prefix.
            return await httpClient.GetByteArrayAsync(isAddBaseUrl ? url + path : path);
        }
        public async Task<string> GetStringAsync(string path)
        {
            var url = await GetURL();
            // No InitHeadersAsync call here, so the request carries an Authorization header only
            // if an earlier call on this same instance set one.
            return await httpClient.GetStringAsync(url + path);
        }
        public async Task<HttpResponseMessage> PutAsync(string path, object bodyParams)
        {
            await InitHeadersAsync();
            var url = await GetURL();
            // When bodyParams is null, the PUT is sent without content, which is how Logout calls
            // it.
            if (bodyParams != null)
            {
                string request = JsonConvert.SerializeObject(bodyParams);
                return await httpClient.PutAsync(url + path, new StringContent(request, Encoding.UTF8,
                    "application/json"));
            }
            else
            {
                string request = JsonConvert.SerializeObject(bodyParams);
                return await httpClient.PutAsync(url + path, null);
            }
          
        }

        public async Task<T> PutGenericAsync<T>(string path, object bodyParams)
        {
            HttpResponseMessage response = await PutAsync(path, bodyParams);
            string result = await response.Content.ReadAsStringAsync();
            var obj = JsonConvert.DeserializeObject<T>(result, GetSerializerSettings());
            HandleErrorResponse(response, obj is null);

            DaltalioLogger(path, bodyParams, response, result);
            return obj;
        }

        public async Task<HttpResponseMessage> DeleteAsync(string path)
        {
            await InitHeadersAsync();
            var url = await GetURL();
            return await httpClient.DeleteAsync(url + path);
        }

        public async Task<T> DeleteGenericAsync<T>(string path)
        {
            HttpResponseMessage response = await DeleteAsync(path);
            string result = await response.Content.ReadAsStringAsync();
            var obj = JsonConvert.DeserializeObject<T>(result, GetSerializerSettings());
            HandleErrorResponse(response, obj is null);

            DaltalioLogger(path, "--", response, result);

            return obj;
        }

        public void HandleDeserializationError(object sender, ErrorEventArgs errorArgs)
        {
            string deserMessage = errorArgs.ErrorContext.Error.Message;
            errorArgs.ErrorContext.Handled = true;
        }

        /// <summary>
        /// The checks run in order. A 401 comes first, so a session expiry never throws even when
        /// the result is null. A 500 then throws a generic message. Any other status with a null
        /// result throws with the reason phrase, so a 404 ends in "...Error Code:Not Found". A
        /// non-2xx status whose body still deserialized passes through untouched.
        /// </summary>
        public void HandleErrorResponse(HttpResponseMessage response, bool IsResultNull)
        {
            if (response.StatusCode == HttpStatusCode.Unauthorized)
            {
                // Subscribers to "SessionExpired" receive this RestClient as the sender and an
                // empty string as the argument.
                MessagingCenter.Send(this, "SessionExpired", "");
                return;
            }
            if (response.StatusCode == HttpStatusCode.InternalServerError)
            {
                throw new TypeLoadException("Something went wrong. Please try again.");
            }
            if (IsResultNull)
            {
                throw new TypeLoadException("Unable to process request. Please try again. Error Code:" +
                    response.ReasonPhrase);
            }
        }

        private void DaltalioLogger(string path, object requestParams,
            HttpResponseMessage response,
            string content)
        {
        }
    }
}
