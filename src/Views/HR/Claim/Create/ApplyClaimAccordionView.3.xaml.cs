/*
 * Constructs a Frame-based view whose layout is defined in XAML, compiled ahead of time and loaded
 * when the view is created.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.CommunityToolkit.Extensions;

using DaltaLio.Lib;
using DaltaLio.Models;
using DaltaLio.ViewModels.HR.Claim.Create;

namespace DaltaLio.Views.HR.Claim.Create
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ApplyClaimAccordionView : Frame
    {
        public ApplyClaimAccordionView()
        {
            // Builds the XAML-declared controls; named elements stay null until this call runs.
            InitializeComponent();
        }
    }
}
