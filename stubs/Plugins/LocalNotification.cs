// Stand-in for Plugin.LocalNotification: the notification center keeps what was shown and cancelled,
// raises NotificationReceived on Show, and raises NotificationTapped when the device (the program's
// start or a test) taps a notification.
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Plugin.LocalNotification.EventArgs;

namespace Plugin.LocalNotification
{
    public delegate void NotificationEventHandler(NotificationEventArgs e);

    public class AndroidIcon
    {
        public string ResourceName { get; set; }
    }

    public class AndroidOptions
    {
        public AndroidIcon IconSmallName { get; } = new AndroidIcon();
        public bool IsProgressBarIndeterminate { get; set; }
        public bool AutoCancel { get; set; } = true;
        public int ProgressBarMax { get; set; }
        public int ProgressBarProgress { get; set; }
    }

    public class iOSOptions
    {
        public bool HideForegroundAlert { get; set; }
    }

    public class NotificationRequest
    {
        public int NotificationId { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }
        public string ReturningData { get; set; }
        public bool Silent { get; set; }
        public AndroidOptions Android { get; } = new AndroidOptions();
        public iOSOptions iOS { get; } = new iOSOptions();
    }

    public class NotificationCenter
    {
        public static NotificationCenter Current { get; } = new NotificationCenter();

        public event NotificationEventHandler NotificationReceived;
        public event NotificationEventHandler NotificationTapped;

        public List<NotificationRequest> Shown { get; } = new List<NotificationRequest>();

        /// <summary>
        /// Nothing reaches the system's notification tray. The request is only kept in Shown,
        /// replacing any with the same id, and NotificationReceived is raised at once on the
        /// caller's thread.
        /// </summary>
        public Task<bool> Show(NotificationRequest request)
        {
            lock (Shown)
            {
                Shown.RemoveAll(n => n.NotificationId == request.NotificationId);
                Shown.Add(request);
            }
            NotificationReceived?.Invoke(new NotificationEventArgs { Request = request });
            return Task.FromResult(true);
        }

        public bool Cancel(params int[] notificationIdList)
        {
            lock (Shown)
            {
                return Shown.RemoveAll(n => notificationIdList.Contains(n.NotificationId)) > 0;
            }
        }

        public void Tap(NotificationRequest request)
        {
            NotificationTapped?.Invoke(new NotificationEventArgs { Request = request });
        }
    }
}

namespace Plugin.LocalNotification.EventArgs
{
    public class NotificationEventArgs : System.EventArgs
    {
        public NotificationRequest Request { get; set; }
    }
}
