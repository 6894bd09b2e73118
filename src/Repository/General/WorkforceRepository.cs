/*
 * Lists employees and fetches profiles through a WorkforceClient. It also syncs the token kept
 * under "fcm_token" in SecureStorage: SaveFcmToken stores it, then calls UpdateFcmToken, which
 * reads it back and sends it to the client.
 */
using DaltaLio.Helpers.Constants;
using DaltaLio.Models.Common;
using DaltaLio.Models.Dtos;
using DaltaLio.Models.General.MyProfile;
using DaltaLio.RestApiClient.General;
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace DaltaLio.Repository.General
{
    public class WorkforceRepository
    {
        private readonly WorkforceClient teamClient;

        public WorkforceRepository()
        {
            this.teamClient = new WorkforceClient();
        }

        public async Task<PaginatedListResponse<EmployeeDetailsModel>> GetEmployeeList(string queryParams)
        {
            return (await teamClient.GetEmployeeList(queryParams)).Data;
        }

        public async Task<BaseResponse<ProfileModel>> GetEmployeeProfileDetails(string empCode)
        {
            if (Constants.DEMO_GRADE)
            {
                return BaseResponse<ProfileModel>.Empty(null);
            }
            return await teamClient.GetEmployeeProfileDetails(empCode);
        }
        
        public async Task<BaseResponse<string>> UpdateFcmToken()
        {
            string fcmToken = await SecureStorage.GetAsync("fcm_token");
            // A missing or empty token returns null rather than a BaseResponse, and this check
            // runs before the demo check.
            if (fcmToken == "" || fcmToken == null) { return null; }
            if (Constants.DEMO_GRADE)
            {
                return BaseResponse<string>.Empty(null);
            }
            return await teamClient.UpdateToken(fcmToken);
        }
        
        /// <summary>
        /// Stores the token every time but uploads it only when is_logged_in equals "1"; because
        /// the method is async void, it cannot be awaited.
        /// </summary>
        public async void SaveFcmToken(string token)
        { 
            await SecureStorage.SetAsync("fcm_token", token);
            if (await SecureStorage.GetAsync("is_logged_in") == "1") { await UpdateFcmToken(); }
        }
    }
}
