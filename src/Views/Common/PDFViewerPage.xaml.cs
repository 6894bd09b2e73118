/*
 * Shows the PDF at PDFPath in the page's web view, converting the string to a URL source by
 * implicit cast.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DaltaLio.Views.Common
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PDFViewerPage : ContentPage
    {
        public PDFViewerPage(string PDFPath)
        {
            InitializeComponent();
            MyWebview.Source = (WebViewSource)PDFPath;
        }
    }
}
