/*
 * Code-behind for a Frame cell whose layout comes from compiled XAML and is loaded in the
 * constructor.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DaltaLio.ListItems.HR.Payroll
{
 [XamlCompilation(XamlCompilationOptions.Compile)]
 public partial class PayoutCell : Frame
 {
  public PayoutCell()
  {
   this.InitializeComponent();
  }
 }
}
