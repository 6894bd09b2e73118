/*
 * A floating shortcut menu that is shown only in the DaltaLio customer build. It hides shortcut
 * buttons for modules the user lacks, and pushes the matching create page when a button is tapped.
 * Blur requests from the inner MainFab are passed outward through the OpenFabMenu delegate, which
 * the parent assigns to receive them.
 */
using System;
using System.Collections.ObjectModel;
using DaltaLio.Helpers.Enums;
using DaltaLio.Views.HR.Attendance.Create;
using DaltaLio.Views.HR.Attendance.Create.OvertimeRequest;
using DaltaLio.Views.HR.Claim.Create.BatchClaim;
using DaltaLio.Views.HR.Leave.Create;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using static DaltaLio.Helpers.Constants.Constants;

namespace DaltaLio.CustomRenderer.Fab;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class FloatingAppMenu
{
    /// <summary>
    /// Guards against double taps: it is cleared while a page push is awaited, so a second tap
    /// during navigation is ignored.
    /// </summary>
    private bool _canNavigate = true;
    public Action<bool> OpenFabMenu;
        
    public FloatingAppMenu()
    {
        InitializeComponent();
        IsVisible = APP_CUSTOMER == CustomerEnum.CustomerEnumType.DaltaLio;
            
        MainFab.OpenFabMenu += showBlur =>
        {
            ShowBlurInParent(showBlur);
        };
    }

    /// <summary>
    /// Only ever hides buttons. A button hidden by an earlier call stays hidden even if a later
    /// list contains its module.
    /// </summary>
    public void UpdateMenu(ObservableCollection<ModuleEnum> modules)
    {
        if (!modules.Contains(ModuleEnum.Absence))
        {
            applyLeaveFab.IsVisible = false;
            applyLieuFab.IsVisible = false;
        }

        if (!modules.Contains(ModuleEnum.Attendance))
        {
            applyShiftFab.IsVisible = false;
            applyOtFab.IsVisible = false;
        }
            
        if (!modules.Contains(ModuleEnum.Reimbursement))
        {
            applyClaimFab.IsVisible = false;
        }
            
        MainFab.UpdateMenu(modules);
    }

    private void ShowBlurInParent(bool showBlur)
    {
        OpenFabMenu.Invoke(showBlur);
    }

    private async void OnMenuTapped(object sender, EventArgs args)
    {
        if (_canNavigate)
        {
            _canNavigate = false;
            // The tapped StackLayout's ClassId picks the page. An unmatched id pushes nothing but
            // still restores the flag.
            switch (((StackLayout) sender).ClassId)
            {
                case "Apply":
                    await Navigation.PushAsync(new ApplyLeavePage(null, false));    
                    break;
                case "Lieu":
                    await Navigation.PushAsync(new ApplyLeaveLieuPage(null, false));    
                    break;
                case "Claim":
                    await Navigation.PushAsync(new SelectBatchPage(false));    
                    break;
                case "Shift":
                    await Navigation.PushAsync(new ApplyChangeShiftPage(null, false));    
                    break;
                case "OT":
                    await Navigation.PushAsync(new ApplyOvertimeRequestPage(null, false));    
                    break;
            }

            _canNavigate = true;
        }
    }
}
