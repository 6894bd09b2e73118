/*
 * Fetches available menu options and per-module badge counts through a MenuOptionsClient, with no
 * demo branch. Both methods return the client's response unchanged.
 */
using DaltaLio.Helpers.Enums;
using DaltaLio.Models.Common;
using DaltaLio.Models.Dtos;
using DaltaLio.Models.Main;
using DaltaLio.RestApiClient.General;
using System.Threading.Tasks;

namespace DaltaLio.Repository.General
{
    public class MenuOptionsRepository
    {
        private readonly MenuOptionsClient menuOptionsClient;

        public MenuOptionsRepository()
        {
            this.menuOptionsClient = new MenuOptionsClient();
        }

        public async Task<BaseResponse<UserModulesModel>> GetAvailableOptionsForUser()
        {
            return await menuOptionsClient.GetAvailableOptionsForUser();
        }

        /// <summary>
        /// The PageModules value is forwarded as is to GetBadgeOptionsCount; this repository does
        /// not validate it.
        /// </summary>
        public async Task<BaseResponse<MenuOptionBadgeCountModel>> GetPageBadgeCount(PageNavigationsEnum.PageModules module)
        {
            return await this.menuOptionsClient.GetBadgeOptionsCount(module);
        }
    }
}
