// Stand-in for the device side of Xamarin.Essentials (the served package is a reference build that
// throws off a device). The program's start names the data folder and answers the device questions
// here; every device-only request is recorded in Requests and printed.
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
        public static double DisplayDensity { get; set; } = 3;

        /// <summary>
        /// Permissions whose next request the person at the phone refuses.
        /// </summary>
        public static HashSet<string> RefuseNext { get; } = new HashSet<string>(System.StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// Kept in Requests and shown to the person at the phone as it happens.
        /// </summary>
        public static void Record(string request)
        {
            lock (Requests)
            {
                Requests.Add(request);
            }
            System.Console.Error.WriteLine("[device] " + request);
        }
    }
}
