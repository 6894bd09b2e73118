/*
 * Builds a claim-entry frame. It attaches SelectedIndexChanged handlers to its pickers, then binds
 * picker titles, item lists, selections and field values to view-model properties by name. The
 * bindings name no Source, so they resolve against the frame's runtime BindingContext. The nameof
 * expressions only supply property-name strings, so any context exposing
 * ApplyClaimAccordionViewModel's property names satisfies them. Every binding is TwoWay, so a pick
 * made in the UI is written back to the context while the subscribed handlers react to the same
 * change.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using DaltaLio.ViewModels.HR.Claim.Create;
using DaltaLio.Services;
using DaltaLio.Models.HR.Claim;
using DaltaLio.Views.HR;
using DaltaLio.Controls.Create.HR;

namespace DaltaLio.Views.HR.Claim.Create
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ApplyClaimAccordionView : Frame
    {
		public ApplyClaimAccordionView()
		{
			// Must run first: it creates the named pickers and fields from the XAML, and every
			// later line dereferences them.
			InitializeComponent();
			
			// Subscribing before any binding is set means a selection pushed in by a binding
			// during construction also reaches these handlers.
			this.ClaimCategoryPicker.SelectedIndexChanged += ClaimCategoryPicker_SelectedIndexChanged;
			this.ClaimTypePicker.SelectedIndexChanged += ClaimTypePicker_SelectedIndexChanged;
			this.BenefitPicker.SelectedIndexChanged += BenefitPicker_SelectedIndexChanged;
			this.DisbursePicker.SelectedIndexChanged += DisbursePicker_SelectedIndexChanged;
			this.ProjectPicker.SelectedIndexChanged += ProjectPicker_SelectedIndexChanged;
			this.FromLocationPicker.SelectedIndexChanged += FromLocationPicker_SelectedIndexChanged;
			this.ToLocationPicker.SelectedIndexChanged += ToLocationPicker_SelectedIndexChanged;
			this.ReasonPicker.SelectedIndexChanged += Reasonpicker_SelectedIndexChanged;
			this.ClinicPicker.SelectedIndexChanged += ClinicPicker_SelectedIndexChanged;

			// The dotted path makes the title show the selected category's CategoryName; while
			// SelectedClaimCategory is null the path yields no value and the title is left empty.
			this.ClaimCategoryPicker.SetBinding(Picker.TitleProperty, new Binding(nameof(ApplyClaimAccordionViewModel.SelectedClaimCategory) + "." + nameof(ClaimSummaryCategoryModel.CategoryName), mode: BindingMode.TwoWay));
			// ItemsSource is bound before SelectedItem so that, when the context is already
			// present, the selected object can be matched to an entry in the list.
			this.ClaimCategoryPicker.SetBinding(Picker.ItemsSourceProperty, new Binding(nameof(ApplyClaimAccordionViewModel.ClaimCategoryItems), mode: BindingMode.TwoWay));
			this.ClaimCategoryPicker.SetBinding(Picker.SelectedItemProperty, new Binding(nameof(ApplyClaimAccordionViewModel.SelectedClaimCategory), mode: BindingMode.TwoWay));

			this.ClaimTypePicker.SetBinding(Picker.TitleProperty, new Binding(nameof(ApplyClaimAccordionViewModel.SelectedClaimType) + "." + nameof(ClaimSummaryTypeModel.ClaimName), mode: BindingMode.TwoWay));
			this.ClaimTypePicker.SetBinding(Picker.ItemsSourceProperty, new Binding(nameof(ApplyClaimAccordionViewModel.ClaimTypeItems), mode: BindingMode.TwoWay));
			this.ClaimTypePicker.SetBinding(Picker.SelectedItemProperty, new Binding(nameof(ApplyClaimAccordionViewModel.SelectedClaimType), mode: BindingMode.TwoWay));

			this.BenefitPicker.SetBinding(Picker.TitleProperty, new Binding(nameof(ApplyClaimAccordionViewModel.SelectedBenefit) + "." + nameof(PredefinedBenefitItem.Name), mode: BindingMode.TwoWay));
			this.BenefitPicker.SetBinding(Picker.ItemsSourceProperty, new Binding(nameof(ApplyClaimAccordionViewModel.BenefitItems), mode: BindingMode.TwoWay));
			this.BenefitPicker.SetBinding(Picker.SelectedItemProperty, new Binding(nameof(ApplyClaimAccordionViewModel.SelectedBenefit), mode: BindingMode.TwoWay));

			// Displays the unit that goes with the chosen benefit through the field's LabelValue.
			this.BenefitUnitField.SetBinding(HRCreateItemView.LabelValueProperty, new Binding(nameof(ApplyClaimAccordionViewModel.PredefinedBenefitUnit), mode: BindingMode.TwoWay));

			// Title and selection share the DisburseType property, so the title always reads as
			// the currently selected disbursement type.
			this.DisbursePicker.SetBinding(Picker.TitleProperty, new Binding(nameof(ApplyClaimAccordionViewModel.DisburseType), mode: BindingMode.TwoWay));
			this.DisbursePicker.SetBinding(Picker.ItemsSourceProperty, new Binding(nameof(ApplyClaimAccordionViewModel.DisburseTypes), mode: BindingMode.TwoWay));
			this.DisbursePicker.SetBinding(Picker.SelectedItemProperty, new Binding(nameof(ApplyClaimAccordionViewModel.DisburseType), mode: BindingMode.TwoWay));

			this.AmountField.SetBinding(HRCreateItemView.TitleProperty, new Binding(nameof(ApplyClaimAccordionViewModel.ClaimAmountTitle), mode: BindingMode.TwoWay));
			// One flag, DisableAmount, locks both the amount value and its remarks part, so the
			// two cannot be enabled separately.
			this.AmountField.SetBinding(HRCreateItemView.IsDisabledProperty, new Binding(nameof(ApplyClaimAccordionViewModel.DisableAmount), mode: BindingMode.TwoWay));
			this.AmountField.SetBinding(HRCreateItemView.IsRemarksDisabledProperty, new Binding(nameof(ApplyClaimAccordionViewModel.DisableAmount), mode: BindingMode.TwoWay));
			// The amount is read from and written to TempAmount on the current ClaimModelObj
			// rather than a property of the view model itself.
			this.AmountField.SetBinding(HRCreateItemView.LabelValueProperty, new Binding(nameof(ApplyClaimAccordionViewModel.ClaimModelObj) + "." + nameof(ClaimModel.TempAmount), mode: BindingMode.TwoWay));

			// This picker, like the location, illness, reason and clinic pickers below, has no
			// SelectedItem binding. For those with a subscribed handler, the chosen entry reaches
			// the context only through that handler, while the title shows the bound string.
			// Illness1Picker gets no SelectedIndexChanged subscription in this constructor.
			this.ProjectPicker.SetBinding(Picker.TitleProperty, new Binding(nameof(ApplyClaimAccordionViewModel.ProjectName), mode: BindingMode.TwoWay));
			this.ProjectPicker.SetBinding(Picker.ItemsSourceProperty, new Binding(nameof(ApplyClaimAccordionViewModel.ProjectItems), mode: BindingMode.TwoWay));

			this.FromLocationPicker.SetBinding(Picker.TitleProperty, new Binding(nameof(ApplyClaimAccordionViewModel.FromLocation), mode: BindingMode.TwoWay));
			this.FromLocationPicker.SetBinding(Picker.ItemsSourceProperty, new Binding(nameof(ApplyClaimAccordionViewModel.FromLocationItems), mode: BindingMode.TwoWay));

			this.ToLocationPicker.SetBinding(Picker.TitleProperty, new Binding(nameof(ApplyClaimAccordionViewModel.ToLocation), mode: BindingMode.TwoWay));
			this.ToLocationPicker.SetBinding(Picker.ItemsSourceProperty, new Binding(nameof(ApplyClaimAccordionViewModel.ToLocationItems), mode: BindingMode.TwoWay));

			this.Illness1Picker.SetBinding(Picker.TitleProperty, new Binding(nameof(ApplyClaimAccordionViewModel.Illness), mode: BindingMode.TwoWay));
			this.Illness1Picker.SetBinding(Picker.ItemsSourceProperty, new Binding(nameof(ApplyClaimAccordionViewModel.IllnessItems), mode: BindingMode.TwoWay));
			
			// The title comes from the TypeName of the current ClaimReasonCode, so it stays empty
			// while no reason code is set.
			this.ReasonPicker.SetBinding(Picker.TitleProperty, new Binding(nameof(ApplyClaimAccordionViewModel.ClaimReasonCode) + "." + nameof(ReimbursementReasonCode.TypeName), mode: BindingMode.TwoWay));
			this.ReasonPicker.SetBinding(Picker.ItemsSourceProperty, new Binding(nameof(ApplyClaimAccordionViewModel.ClaimReasonItems), mode: BindingMode.TwoWay));

			this.ClinicPicker.SetBinding(Picker.TitleProperty, new Binding(nameof(ApplyClaimAccordionViewModel.ClinicName), mode: BindingMode.TwoWay));
			this.ClinicPicker.SetBinding(Picker.ItemsSourceProperty, new Binding(nameof(ApplyClaimAccordionViewModel.ClinicItems), mode: BindingMode.TwoWay));
		}
	}
}
