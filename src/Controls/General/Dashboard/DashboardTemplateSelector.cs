using Xamarin.Forms;
using DaltaLio.Helpers.Constants;
using DaltaLio.Helpers.Enums;
using DaltaLio.Models.Dashboard;

namespace DaltaLio.Controls.General.Dashboard
{
    public class DashboardTemplateSelector : DataTemplateSelector
    {
        public DataTemplate UserInfoTemplate { get; set; }

        public DataTemplate SalesTemplate { get; set; }

        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            // Only the SELSAVIK customer build swaps the order, so page 0 shows sales figures
            // there and user information everywhere else.
            var customer = CustomerEnum.CustomerEnumType.SELSAVIK;

            if (Constants.APP_CUSTOMER == customer)
            {
                // The cast throws if the item is not a SelsaVikDashboardModel; every page other
                // than 0 gets the second template.
                if (((SelsaVikDashboardModel)item).Page == 0)
                    return SalesTemplate;
                else
                    return UserInfoTemplate;
            }
            else
            {
                if (((SelsaVikDashboardModel)item).Page == 0)
                    return UserInfoTemplate;
                else
                    return SalesTemplate;
            }
        }
    }
}
