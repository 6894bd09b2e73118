// Stand-in for the device side of Xamarin.Essentials (the served package is a reference build that
// throws off a device). The program's start names the data folder and answers the device questions
// here; every device-only request is recorded in Requests.
using System.Collections.Generic;

namespace Xamarin.Essentials
{
    public static class StandIn
    {
        public static string DataFolder { get; set; } = System.IO.Path.GetTempPath();
        public static List<string> Requests { get; } = new List<string>();
        public static Dictionary<string, PermissionStatus> PermissionAnswers { get; } = new Dictionary<string, PermissionStatus>();
        public static Location Location { get; set; }
        public static Queue<string> PickedFiles { get; } = new Queue<string>();
        public static Queue<string> CameraPhotos { get; } = new Queue<string>();
        public static double DisplayWidth { get; set; } = 1080;

        internal static void Record(string request)
        {
            lock (Requests)
            {
                Requests.Add(request);
            }
        }
    }
}
