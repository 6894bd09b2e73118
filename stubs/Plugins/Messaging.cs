// Stand-in for Plugin.Messaging (Xam.Plugins.Messaging): the phone dialer records each call it is
// asked to place, with the device's other requests; CanMakePhoneCall is a setting of the device.
using System.Collections.Generic;

namespace Plugin.Messaging
{
    public interface IPhoneCallTask
    {
        bool CanMakePhoneCall { get; }
        void MakePhoneCall(string number, string name = null);
    }

    public class PhoneCallTask : IPhoneCallTask
    {
        public bool CanMakePhoneCall { get; set; } = true;
        public List<string> Calls { get; } = new List<string>();

        public void MakePhoneCall(string number, string name = null)
        {
            Calls.Add(number);
            Xamarin.Essentials.StandIn.Record("dial " + number);
        }
    }

    public class CrossMessaging
    {
        public static CrossMessaging Current { get; } = new CrossMessaging();

        public IPhoneCallTask PhoneDialer { get; } = new PhoneCallTask();
    }
}
