/*
 * Lets the user add attachments from the camera or a multi-file picker, reading each chosen file
 * fully into bytes and handing it to the NewAttachmentAdded callback as an editable
 * AttachmentFile. Both handlers share one helper created in the constructor.
 */
using DaltaLio.Helpers;
using DaltaLio.Models.Common;
using System;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DaltaLio.ListItems.Attachment
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AddAttachmentView : Frame
    {
        /// <summary>
        /// Must be assigned before the user picks a file, since both handlers invoke it with no
        /// null check.
        /// </summary>
        public Action<AttachmentFile> NewAttachmentAdded;
        private readonly AttachmentHelper attachmentHelper;

        public AddAttachmentView()
        {
            InitializeComponent();
            attachmentHelper = new AttachmentHelper();
        }

        async void OnTakePhoto(object sender, EventArgs args)
        {
            var file = await attachmentHelper.OpenCamera();
            // A null result raises no callback.
            if (file != null)
            {
                var st = await file.OpenReadAsync();
                NewAttachmentAdded.Invoke(new AttachmentFile
                {
                    Name = file.FileName,
                    FileResult = file,
                    StreamBytes = AttachmentHelper.ReadFully(st),
                    IsEditable = true
                });
            }
        }
        async void OnOpenFiles(object sender, EventArgs args)
        {
            var result = await attachmentHelper.OpenMultipleFilePicker();
            if (result != null)
            {
                // Files are read and reported one at a time in picker order, giving one callback
                // per file.
                foreach (var file in result)
                {
                    var st = await file.OpenReadAsync();
                    NewAttachmentAdded.Invoke(new AttachmentFile
                    {
                        Name = file.FileName,
                        FileResult = file,
                        StreamBytes = AttachmentHelper.ReadFully(st),
                        IsEditable = true
                    });
                }
            }
        }
    }
}
