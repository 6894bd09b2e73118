/*
 * Frame-based cell whose content comes entirely from its compiled XAML markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;



namespace DaltaLio.ListItems.Sales.Quotation
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class QuotationVersionItemCell : Frame
	{
		public QuotationVersionItemCell()
		{
			// Builds the controls declared in the paired XAML; without this the frame shows
			// nothing.
			this.InitializeComponent();
		}
	}
}
