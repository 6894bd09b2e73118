/*
 * Frame that displays one AttachmentFile and handles its open and delete events. A tap goes to
 * ShowAttachment when it is assigned; otherwise it asks for storage-write permission and then
 * downloads the file. Deletion is passed to RemoveAttachment.
 */
using System;

using Xamarin.Forms;
using Xamarin.Essentials;

using DaltaLio.Models.Common;
using DaltaLio.Helpers;

namespace DaltaLio.ListItems.Attachment
{
    public partial class AttachmentView : Frame
    {
        public static readonly BindableProperty AttachmentProperty =
          BindableProperty.Create(
            "Attachment",
            typeof(AttachmentFile),
            typeof(AttachmentView),
            null,
            BindingMode.TwoWay);

        /// <summary>
        /// Optional callback; DeleteFile does nothing while it is unassigned.
        /// </summary>
        public Action<AttachmentFile> RemoveAttachment;

        /// <summary>
        /// When assigned, ClickFile calls it and skips the permission and download steps, even if
        /// Attachment is null.
        /// </summary>
        public Action<AttachmentFile> ShowAttachment;

        public AttachmentView()
        {
            InitializeComponent();

            // The XAML content binds to this view's own properties, such as Attachment, rather
            // than to the context inherited from the parent.
            Content.BindingContext = this;
        }

        public AttachmentFile Attachment
        {
            get => (AttachmentFile)GetValue(AttachmentProperty);
            set => SetValue(AttachmentProperty, value);
        }

        async void ClickFile(object sender, EventArgs args)
        {
            if(ShowAttachment != null)
            {
                ShowAttachment?.Invoke(Attachment);
                return;
            }
            
            if (Attachment == null)
            {
                return;
            }

            // Any status other than Granted shows an alert and downloads nothing.
            var status = await Permissions.RequestAsync<Permissions.StorageWrite>();

            if (status == PermissionStatus.Granted)
            {
                // The message is sent before the download starts.
                MessagingCenter.Send<ContentView>(this, "UpdateDownloadProgressBar");
                DownloadFileHelper.DownloadFile(Attachment);
            }
            else
            {
                await Application.Current.MainPage.DisplayAlert("Permission",
                                "Permission is needed to download this file.", "Ok");
            }
        }

        private void DeleteFile(object sender, EventArgs args)
        {
            if (Attachment != null && RemoveAttachment != null)
            {
                RemoveAttachment(Attachment);
            }
        }
    }
}
