// The program's start: sets up the phone stand-in, starts the app and prints the page shown, then
// reads the user's actions from standard input, one per line (help lists them), until it ends.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using Plugin.LocalNotification;
using static DaltaLio.Helpers.Enums.CustomerEnum;

namespace DaltaLio.Host
{
    public static class Program
    {
        const string Help = @"show | tap <text or name>[#n] | item <n> [= <name>] | more | refresh | type <placeholder or n> = <text>
pick [<n> =] <item> | date [<n>] <yyyy-MM-dd> | time [<n>] <HH:mm> (an open picker takes the next one; back closes it)
back | menu | close | scan <text> | answer <text> | file <path> | photo <path> | location <lat> <lng> | deny <permission>
push <title> = <data> | notification <n> | token <text> | log | wait <ms> | quit";

        public static int Main(string[] args)
        {
            var options = new HostOptions();
            for (var i = 0; i < args.Length; i++)
            {
                switch (args[i])
                {
                    case "--customer":
                        options.Customer = (CustomerEnumType)Enum.Parse(typeof(CustomerEnumType), args[++i], true);
                        break;
                    case "--server":
                        options.Server = args[++i];
                        break;
                    case "--data":
                        options.DataFolder = args[++i];
                        break;
                    default:
                        options.DataFolder = args[i];
                        break;
                }
            }

            var host = PhoneHost.Start(options);
            host.Settle();
            Console.WriteLine(host.Describe());

            string line;
            while ((line = Console.ReadLine()) != null)
            {
                line = line.Trim();
                if (line == "" || line.StartsWith("#"))
                    continue;
                if (line == "quit")
                    break;
                var space = line.IndexOf(' ');
                var command = space < 0 ? line : line.Substring(0, space);
                var rest = space < 0 ? "" : line.Substring(space + 1);
                var done = Run(host, command, rest);
                if (!done)
                    Console.WriteLine($"?? {line}");
                // Longer than the half-second pauses the app makes before it shows a page or a list.
                host.Settle(1000);
                Console.WriteLine(host.Describe());
            }
            host.Stop();
            return 0;
        }

        static bool Run(PhoneHost host, string command, string rest)
        {
            var (key, value) = Split(rest);
            var parts = rest.Split(' ');
            switch (command)
            {
                case "show":
                    return true;
                case "help":
                    Console.WriteLine(Help);
                    return true;
                case "tap":
                    return host.Tap(rest);
                case "item":
                    return host.TapItem(int.Parse(key), value == "" ? null : value);
                case "more":
                    return host.More();
                case "refresh":
                    return host.Refresh();
                case "type":
                    return host.Type(key, value);
                case "pick":
                    return value == "" ? host.Pick(0, key) : host.Pick(int.Parse(key), value);
                case "date":
                    return host.SetDate(parts.Length > 1 ? int.Parse(parts[0]) : 0, DateTime.Parse(parts.Last()));
                case "time":
                    return host.SetTime(parts.Length > 1 ? int.Parse(parts[0]) : 0, TimeSpan.Parse(parts.Last()));
                case "back":
                    host.Back();
                    return true;
                case "scan":
                    return host.Scan(rest);
                case "menu":
                    return host.Menu();
                case "close":
                    return host.Menu(false);
                case "answer":
                    host.Answers.Enqueue(rest);
                    return true;
                case "file":
                    Xamarin.Essentials.StandIn.PickedFiles.Enqueue(Path.GetFullPath(rest));
                    return true;
                case "photo":
                    Xamarin.Essentials.StandIn.CameraPhotos.Enqueue(Path.GetFullPath(rest));
                    return true;
                case "location":
                    Xamarin.Essentials.StandIn.Location = new Xamarin.Essentials.Location { Latitude = double.Parse(parts[0], CultureInfo.InvariantCulture), Longitude = double.Parse(parts[1], CultureInfo.InvariantCulture) };
                    return true;
                case "deny":
                    Xamarin.Essentials.StandIn.RefuseNext.Add(rest);
                    return true;
                case "push":
                    host.Push(key, value);
                    return true;
                case "notification":
                    var shown = NotificationCenter.Current.Shown.ElementAtOrDefault(int.Parse(rest));
                    if (shown == null)
                        return false;
                    MainThread.Invoke(() => NotificationCenter.Current.Tap(shown));
                    return true;
                case "token":
                    host.PushToken(rest);
                    return true;
                case "log":
                    foreach (var entry in PhoneHost.Log)
                        Console.WriteLine("  " + entry);
                    return true;
                case "wait":
                    System.Threading.Thread.Sleep(int.Parse(rest));
                    return true;
                default:
                    return false;
            }
        }

        static (string, string) Split(string rest)
        {
            var equals = rest.IndexOf('=');
            return equals < 0 ? (rest, "") : (rest.Substring(0, equals).Trim(), rest.Substring(equals + 1).Trim());
        }
    }
}
