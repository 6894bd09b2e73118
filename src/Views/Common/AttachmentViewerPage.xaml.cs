/*
 * Displays an attachment on a modal page whose web view shows a progress indicator while loading.
 * After each load it can pass the attachment data to a page-side renderData function. Closing pops
 * the modal page. Downloading asks for storage-write permission first, then sends an
 * update-progress message and starts the view model's download.
 */
using DaltaLio.Models.Common;
using DaltaLio.ViewModels.Common;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DaltaLio.Views.Common
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AttachmentViewerPage : ContentPage
    {
        private AttachmentViewModel vm;
        private readonly bool _isPdfUrl;
        private readonly string _dataPdf;
        private AttachmentWrapperModel _wrapperModel;
        public AttachmentViewerPage(AttachmentWrapperModel attachment)
        {
            _dataPdf = "";

            InitializeComponent();
            _wrapperModel = attachment;
            // The view model is kept in vm so the download handler can call DownloadFile on the
            // same instance.
            BindingContext = vm = new AttachmentViewModel(_wrapperModel);
        }

        private void WebOnNavigating(object sender, WebNavigatingEventArgs e)
        {
            progress.IsVisible = true;
        }

        private async void WebOnEndNavigating(object sender, WebNavigatedEventArgs e)
        {
            progress.IsVisible = false;
            if (_wrapperModel.IsExecuteJavascript())
            {
                Device.BeginInvokeOnMainThread(async () =>
                {
                    // Builds a call such as renderData(true,'pdf','...'); IsBytes is lowercased
                    // because C# prints True, and both strings are escaped because they sit inside
                    // single quotes.
                    await PdfWebView.EvaluateJavaScriptAsync("renderData(" +_wrapperModel.IsBytes.ToString().ToLower() + ",'" + EscapeJs(_wrapperModel.FileType) + "','"+EscapeJs(_wrapperModel.GetData())+"');");
                });
            }
        }

        private static string EscapeJs(string value)
        {
            // Backslashes are doubled first so the backslashes added later are not doubled again;
            // it's becomes it\'s. A null input returns null, which concatenates as empty.
            return value?.Replace("\\", "\\\\").Replace("'", "\\'").Replace("\r", "\\r").Replace("\n", "\\n");
        }

        private async void Close_Button_Pressed(object sender, System.EventArgs e)
        {
            try
            {
                // Any exception from popping is caught here so it does not escape the async void
                // handler.
                await Navigation.PopModalAsync(false);
            }
            catch (System.Exception)
            {
            }
        }

        private async void Download_Button_Pressed(object sender, System.EventArgs e)
        {
            var status = await Permissions.RequestAsync<Permissions.StorageWrite>();

            if (status == Xamarin.Essentials.PermissionStatus.Granted)
            {
                MessagingCenter.Send<ContentPage>(this, "UpdateDownloadProgressBar");
                vm.DownloadFile();
            }
            else
            {
                await DisplayAlert("Permission", "Permission is needed to download this file.", "Ok");
            }
        }
    }
}
