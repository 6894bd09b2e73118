/*
 * Frame cell code-behind that only loads its compiled XAML layout.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using DaltaLio.ViewModels.Sales.BusinessPartner.Create;
using DaltaLio.Models.BusinessPartner.BusinessPartnerModel;

namespace DaltaLio.ListItems.Sales.BusinessPartner.Create
{
 [XamlCompilation(XamlCompilationOptions.Compile)]
 public partial class BusinessPartnerNewEmailCell : Frame
 {
  public BusinessPartnerNewEmailCell()
  {
   // Builds the controls declared in the XAML; they stay null until this call runs.
   this.InitializeComponent();
  }
 }
}
