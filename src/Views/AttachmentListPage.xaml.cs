/*
 * Shows a list of attachments that the user can view, add to and remove from, with the view model
 * holding the working list. Tapping an item opens it in a modal viewer, new files from the
 * embedded add view are added unless a matching file is already listed, and removal needs a
 * confirmation. On OK the view model's list is passed to the optional callback before the page is
 * popped.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows.Input;
using DaltaLio.ViewModels.Common;
using DaltaLio.Models.Common;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using DaltaLio.Helpers;
using DaltaLio.Helpers.Constants;

namespace DaltaLio.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AttachmentListPage : ContentPage
    {
        private AttachmentListViewModel vm;
        /// <summary>
        /// Cleared while a viewer page is being pushed so that quick repeated taps open only one
        /// viewer, then set again once the push finishes.
        /// </summary>
        private bool _canNavigate;
        /// <summary>
        /// Optional callback that receives the edited list on OK; if it is null the page closes
        /// without reporting changes.
        /// </summary>
        public Action<ObservableCollection<AttachmentFile>> UpdateFileItemsArr;
        public ObservableCollection<AttachmentFile> Attachments;
        public ICommand ShowAttachmentList { get; }
        public ICommand RemoveAttachment { get; }
        public AttachmentListPage(ObservableCollection<AttachmentFile> Files, bool IsApplyPage)
        {
            _canNavigate = true;// Initialize Flag
            Attachments = new ObservableCollection<AttachmentFile>(Files);
            InitializeComponent();
            // Assign vm
            this.BindingContext = vm = new AttachmentListViewModel();
            vm.ReloadAttachments(Files);
            vm.IsApplyPage = IsApplyPage;
            // Every attachment raised by the add view goes through the duplicate check in
            // AddAttachment.
            this.AddAttachmentView.NewAttachmentAdded += (AttachmentFile attachment) => AddAttachment(attachment);
        }
        
        // attachment list item on tap handler
        async void Handle_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            if (e.Item == null)
                return;
            // Multiple can navigate prevention using flag
            if (_canNavigate) {
                _canNavigate = false;
                AttachmentFile attched = (e.Item as AttachmentFile);
                await Navigation.PushModalAsync(new Common.AttachmentViewerPage(new AttachmentWrapperModel(attched)));
                _canNavigate = true;
            }
        }

        // attachment add handler
        void AddAttachment(AttachmentFile attachment)
        {
            // Create helper object to check if the Attachment already exists in the list
            var helper = new AttachmentHelper();
            var bool_result = helper.CheckIfFileAlreadyExists(vm.Attachments, attachment);
            
            // A file the helper reports as already present is skipped without telling the user.
            if (bool_result != true)
            {
                vm.AddAttachment(attachment);
            }
        }

        // attachment remove handler
        async void RemoveFileAttachment(object sender, System.EventArgs e){
            var button = (ImageButton)sender;
            // The button's CommandParameter must hold the row's AttachmentFile, or this cast
            // throws.
            AttachmentFile attachment = (AttachmentFile)button.CommandParameter;

            // DisplayAlert returns true only when "Confirm" is chosen.
            if (await this.DisplayAlert(
                            StringConstants.DELETE_ATTACHMENT_POPUP_TITLE,
                            StringConstants.DELETE_ATTACHMENT_CONFIRMATION, "Confirm", "Cancel"))
            {
                vm.RemoveAttachment(attachment);
            }
        }
        
        // ok/back button handler
        async void OnOkButtonTapped(object sender, EventArgs args)
        {
            if (UpdateFileItemsArr != null)
                UpdateFileItemsArr(vm.Attachments);
            
            // Uses PopAsync, so this page is expected on the navigation stack rather than shown
            // modally.
            await Navigation.PopAsync();
        }
    }
}
