/*
 * Shows the credit note menu and opens the page for each tapped option. The constructor binds a
 * badge view model for the CN module and subscribes to the option collection's click event.
 * OnMenuTapped compares the option's class id with page ids and pushes the matching page.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using DaltaLio.Models.Sales.CreditNote;
using DaltaLio.Models.Common;
using DaltaLio.Helpers.Enums;
using DaltaLio.Views.Sales.CreditNote.Submission;
using DaltaLio.Views.Sales.CreditNote.Create;
using DaltaLio.Views.Sales.CreditNote.Approval;
using DaltaLio.ViewModels.Common;


namespace DaltaLio.Views.Sales.CreditNote
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class CreditNoteOptionPage : ContentPage
	{
		/// <summary>
		/// Stays false while a push is awaited, so taps made during navigation are dropped instead
		/// of opening a second page.
		/// </summary>
		private bool _canNavigate;
		MenuOptionsBadgeViewModel vm;
		public CreditNoteOptionPage()
		{
			_canNavigate = true;
			InitializeComponent();

			// The view model is also kept in a field because the approval route reads its badge
			// data.
			this.BindingContext = vm = new MenuOptionsBadgeViewModel(PageNavigationsEnum.PageModules.CN);
			OptionCollection.OnClickOption += (option) => OnMenuTapped(option);
		}

		async void OnMenuTapped(ButtonOptionModel optionModel)
		{
			if (_canNavigate)
			{
				_canNavigate = false;
				switch (optionModel.OptionClassId)
				{

					case var id when id == PageNavigationsEnum.GetPageId(PageNavigationsEnum.PageNavigations.CREATE_CN):
						await Navigation.PushAsync(new CreateCreditNotePage("", false, false, null));
						break;

					case var id when id == PageNavigationsEnum.GetPageId(PageNavigationsEnum.PageNavigations.SUBMISSION):
						await Navigation.PushAsync(new CreditNoteSubmissionMonthPage());
						break;
					case var id when id == PageNavigationsEnum.GetPageId(PageNavigationsEnum.PageNavigations.APPROVAL):
						// Passes null as the start date when the badge model has not been set.
						await Navigation.PushAsync(new CreditNoteApprovalPage(vm.MenuBadgeModel?.ApprovalStartDate));
						break;
				}
				// Also reached when no case matches, so an unknown option leaves the menu usable.
				_canNavigate = true;
			}
		}
    }
}
