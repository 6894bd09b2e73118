/*
 * Base view model for screens that show attachments: it holds the AttachmentFile list and derives
 * from it the values a compact view binds to. Those values are whether anything is shown, the
 * first file, and how many more there are. Every method that changes FileItems ends by calling
 * InitializeAttachmentViews so those values follow the list. FileItems is not assigned in this
 * class, so it must be set before any add, remove or reload call.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using DaltaLio.Models.Common;
using System.Linq;
using DaltaLio.Helpers;

namespace DaltaLio.ViewModels.Common
{
    public class FileViewModel : ApiViewModel
    {
        #region FIELDS
        private bool isAttachmentVisible;
        private bool moreAttachmentVisible;
        private int moreAttachmentCount;
        private AttachmentFile firstAttachment;

        #endregion

        #region PROPERTIES

        #region BINDABLE PROPERTIES

        public ObservableCollection<AttachmentFile> FileItems { get; set; }
        public bool IsAttachmentVisible
        {
            get => isAttachmentVisible;
            set => SetProperty(ref isAttachmentVisible, value);
        }
        public bool MoreAttachmentVisible
        {
            get => moreAttachmentVisible;
            set => SetProperty(ref moreAttachmentVisible, value);
        }
        public int MoreAttachmentCount
        {
            get => moreAttachmentCount;
            set => SetProperty(ref moreAttachmentCount, value);
        }
        public AttachmentFile FirstAttachment
        {
            get => firstAttachment;
            set => SetProperty(ref firstAttachment, value);
        }
        #endregion

        #endregion

        public FileViewModel()
        {
        }

        #region METHODS

        #region METHODS TO BE EXTENDED

        /// <summary>
        /// Used typically in the child classes of this class
        /// </summary>
        public virtual void UpdateAttachments(AttachmentFile file)
        {
            // Check if file name exists
            var exists = new AttachmentHelper().CheckIfFileAlreadyExists(FileItems, file);
            // A file the helper reports as already present is ignored, so the list and the derived
            // values stay as they were.
            if (exists)
            {
                return;
            }

            // add new attachments
            FileItems.Add(file);

            InitializeAttachmentViews();
        }

        public virtual void OnRemoveAttachment(AttachmentFile file)
        {
            FileItems.Remove(file);
            InitializeAttachmentViews();
        }

        /// <summary>
        /// Replaces the whole list and recomputes the derived values; the other overloads do the
        /// same after converting DTOs or raw bytes.
        /// </summary>
        public virtual void ReloadFileItems(IList<AttachmentFile> files)
        {
            FileItems.Clear();
            FileItems.AddRange(files);

            InitializeAttachmentViews();
        }

        public virtual async void ReloadFileItems(List<AttachmentDto> files, bool isEditable = false)
        {
            // The list is only cleared after the conversion finishes, so the old files stay
            // visible while it runs.
            var attachmentFiles = await new AttachmentHelper().ConvertDtoToAttachments(files, isEditable);
            FileItems.Clear();
            FileItems.AddRange(attachmentFiles);

            InitializeAttachmentViews();
        }

        public async void ReloadFileItems(List<byte[]> attachments, bool isEditable = false, string fileType = "jpg")
        {
            var attachmentFiles = await new AttachmentHelper().ConvertStreamsToAttachments(attachments, isEditable, fileType);
            FileItems.Clear();
            FileItems.AddRange(attachmentFiles);

            InitializeAttachmentViews();
        }

        /// <summary>
        /// A null byte array leaves the current files untouched. Otherwise the array is reloaded as
        /// a one-item list through the async overload, which returns to the caller before the
        /// conversion completes.
        /// </summary>
        public void ReloadFileItems(byte[] attachment, bool isEditable = false, string fileType = "jpg")
        {
            if (attachment is null) { return; }
            ReloadFileItems(new List<byte[]>() { attachment }, isEditable, fileType);
        }

        #endregion

        #region REGULAR METHODS

        /// <summary>
        /// Example: with three files, FirstAttachment is the first, MoreAttachmentCount is 2 and
        /// both flags are true; with one file the count is 0 and MoreAttachmentVisible is false.
        /// With a null or empty list both flags go false, while FirstAttachment and
        /// MoreAttachmentCount keep their previous values.
        /// </summary>
        protected void InitializeAttachmentViews()
        {
            if (FileItems != null && FileItems.Count > 0)
            {
                IsAttachmentVisible = FileItems.Count > 0;
                FirstAttachment = FileItems.First();
                MoreAttachmentCount = FileItems.Count - 1;
                MoreAttachmentVisible = FileItems is null || FileItems.Count <= 1 ? false : true;
            }
            else
            {
                IsAttachmentVisible = false;
                MoreAttachmentVisible = false;
            }

        }

        #endregion

        #endregion
    }
}
