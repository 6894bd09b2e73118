using System;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace DaltaLio.Helpers
{
    /// <summary>
    /// Ends a signed-in session after a stretch without use: once the timeout passes it sends
    /// "SessionExpired", which MainPage answers by logging out.
    /// </summary>
    public class InactivitySessionHelper
    {
        private static InactivitySessionHelper instance;
        private Timer timer;

        public static InactivitySessionHelper Instance => instance ?? (instance = new InactivitySessionHelper());

        public static TimeSpan SessionTimeout { get; set; } = TimeSpan.FromMinutes(30);

        public Task StartTrackSessionAsync()
        {
            EndTrackSession();
            timer = new Timer(_ => Expire(), null, SessionTimeout, Timeout.InfiniteTimeSpan);
            return Task.CompletedTask;
        }

        public void EndTrackSession()
        {
            timer?.Dispose();
            timer = null;
        }

        private void Expire()
        {
            EndTrackSession();
            Device.BeginInvokeOnMainThread(() => MessagingCenter.Send(this, "SessionExpired", ""));
        }
    }
}
