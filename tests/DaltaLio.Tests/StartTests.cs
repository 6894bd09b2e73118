/*
 * Checks for each build that a new phone opens on the login page, and that only the DaltaLio build
 * shows the IP Address entry.
 */
using DaltaLio.Views.Auth;
using Xunit;
using static DaltaLio.Helpers.Enums.CustomerEnum;

namespace DaltaLio.Tests
{
    public class StartTests : AppTest
    {
        [Theory]
        [InlineData(CustomerEnumType.DaltaLio, "IP Address")]
        [InlineData(CustomerEnumType.SELSAVIK, "SIGN IN")]
        public void ANewPhoneStartsOnTheLoginPageOfItsBuild(CustomerEnumType customer, string shown)
        {
            Start(customer);

            Expect<LoginPage>();
            See(shown);
            // The screen description contains the IP Address entry exactly when the build is
            // DaltaLio.
            Assert.Equal(customer == CustomerEnumType.DaltaLio, Phone.Describe().Contains("[entry IP Address]"));
        }
    }
}
