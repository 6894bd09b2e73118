using DaltaLio.Views.General.Dashboard.melranix;
using DaltaLio.Views.General.Dashboard.SelsaVik;
using Xamarin.Essentials;
using Xunit;
using static DaltaLio.Helpers.Enums.CustomerEnum;

namespace DaltaLio.Tests
{
    public class SignInTests : AppTest
    {
        [Fact]
        public void DaltaLioSignsInAgainstTheTypedServerAndKeepsTheSession()
        {
            LogIn("sam", "sam123");

            Expect<DashboardPage>();
            See("Sam Rivera - E1001");
            Assert.Equal(ServerUrl, SecureStorage.GetAsync("base_url").Result);
            Assert.Equal("1", SecureStorage.GetAsync("is_logged_in").Result);
        }

        [Fact]
        public void SelsaVikSignsInAgainstItsServer()
        {
            LogIn("jordan", "jordan123", CustomerEnumType.SELSAVIK);

            Expect<WCDashboardPage>();
        }
    }
}
