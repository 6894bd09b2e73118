/*
 * Fetches the menu modules available to the current user and the badge counts shown on menu
 * options. GetBadgeOptionsCount picks an endpoint with a switch over the module. Unlike most
 * clients here, both methods check only for a null envelope, so an envelope with Success false
 * reaches the caller unchanged.
 */
using DaltaLio.Helpers.Enums;
using DaltaLio.Models.Common;
using DaltaLio.Models.Dtos;
using DaltaLio.Models.General.Messages;
using DaltaLio.Models.Main;
using System.Net.Http;
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace DaltaLio.RestApiClient.General
{
    public class MenuOptionsClient : RestClient
    {
        #region *** Network API "End-Point" variables ***

        const string BaseMenuURL = "/menus";

        const string UserOptionsURL = "/menus/modules";
        const string LeaveOptionCountURL = "/menus/leaveOptionCount";
        const string ClaimOptionCountURL = "/menus/menus/claimOptionCount";
        const string AttendanceOptionCountURL = "/menus/menus/attendanceOptionCount";
        const string SalesOptionCountURL = "/menus/menus/salesOptionCount";

        #endregion

        #region Methods

        public async Task<BaseResponse<UserModulesModel>> GetAvailableOptionsForUser()
        {
            var responseData = await GetGenericAsync<BaseResponse<UserModulesModel>>(UserOptionsURL);
            if (responseData == null)
                throw new System.TypeLoadException("Something went wrong. Please try again.");
            return responseData;
        }

        /// <summary>
        /// LEAVE, CLAIM and ATTENDANCE each have a fixed path; every other module value falls to
        /// the default branch.
        /// </summary>
        public async Task<BaseResponse<MenuOptionBadgeCountModel>> GetBadgeOptionsCount(PageNavigationsEnum.PageModules module)
        {
            string url = "";
            switch (module)
            {
                case PageNavigationsEnum.PageModules.LEAVE:
                    url = LeaveOptionCountURL;
                    break;
                case PageNavigationsEnum.PageModules.CLAIM:
                    url = ClaimOptionCountURL;
                    break;
                case PageNavigationsEnum.PageModules.ATTENDANCE:
                    url = AttendanceOptionCountURL;
                    break;
                default:
                    // The enum is interpolated through its ToString, which gives the member name,
                    // so the module's name becomes the last path segment after salesOptionCount.
                    // An undefined numeric value would appear as its number instead.
                    url = $"/menus/menus/salesOptionCount/{module}";
                    break;
            }
            var responseData = await GetGenericAsync<BaseResponse<MenuOptionBadgeCountModel>>(url);
            if (responseData == null)
                throw new System.TypeLoadException("Something went wrong. Please try again.");
            return responseData;
        }

        #endregion
    }
}
