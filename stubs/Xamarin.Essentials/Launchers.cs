// Stand-in for the Xamarin.Essentials calls that hand over to another app (launcher, browser, map,
// mail, dialer, share): each one records what was asked in StandIn.Requests.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public class ReadOnlyFile
    {
        public ReadOnlyFile(string fullPath)
        {
            FullPath = fullPath;
        }

        public string FullPath { get; }
    }

    public class OpenFileRequest
    {
        public ReadOnlyFile File { get; set; }
    }

    public static class Launcher
    {
        public static Task OpenAsync(string uri) => OpenAsync(new Uri(uri));

        public static Task OpenAsync(Uri uri)
        {
            StandIn.Record("launch " + uri);
            return Task.CompletedTask;
        }

        public static Task OpenAsync(OpenFileRequest request)
        {
            if (!System.IO.File.Exists(request.File.FullPath))
                throw new System.IO.FileNotFoundException(request.File.FullPath);
            StandIn.Record("open " + request.File.FullPath);
            return Task.CompletedTask;
        }
    }

    public static class Browser
    {
        public static Task OpenAsync(string uri)
        {
            StandIn.Record("browse " + uri);
            return Task.CompletedTask;
        }
    }

    public static class Map
    {
        public static Task OpenAsync(Location location)
        {
            StandIn.Record($"map {location.Latitude},{location.Longitude}");
            return Task.CompletedTask;
        }
    }

    public class EmailMessage
    {
        public string Subject { get; set; }
        public string Body { get; set; }
        public List<string> To { get; set; }
    }

    public static class Email
    {
        public static Task ComposeAsync(EmailMessage message)
        {
            StandIn.Record($"mail {string.Join(";", message.To ?? new List<string>())} {message.Subject}");
            return Task.CompletedTask;
        }
    }

    public static class PhoneDialer
    {
        public static void Open(string number)
        {
            StandIn.Record("dial " + number);
        }
    }

    public class ShareTextRequest
    {
        public string Uri { get; set; }
        public string Title { get; set; }
    }

    public static class Share
    {
        /// <summary>
        /// Only the Uri is recorded. The Title, which the library shows on the share sheet, is
        /// ignored.
        /// </summary>
        public static Task RequestAsync(ShareTextRequest request)
        {
            StandIn.Record("share " + request.Uri);
            return Task.CompletedTask;
        }
    }
}
