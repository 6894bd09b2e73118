/*
 * Keeps the attachment list shown on a page and offers reload, add and remove operations on it.
 * Reload edits the current collection in place, while add and remove build a new collection and
 * assign it. Bindings therefore see either collection-change events or a PropertyChanged for
 * Attachments.
 */
using static DaltaLio.Helpers.Extensions;
using DaltaLio.Models.Common;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace DaltaLio.ViewModels.Common
{
    public class AttachmentListViewModel : BaseViewModel
    {
        private ObservableCollection<AttachmentFile> _attachments;

        public ObservableCollection<AttachmentFile> Attachments
        {
            get { return _attachments; }
            set
            {
                _attachments = value;
                OnPropertyChanged("Attachments");
            }
        }

        private bool _isApplyPage;
        public bool IsApplyPage
        {
            get { return _isApplyPage; }
            set
            {
                _isApplyPage = value;
                OnPropertyChanged("IsApplyPage");
            }
        }

        

        public AttachmentListViewModel()
        {
            _attachments = new ObservableCollection<AttachmentFile>();
        }

        /// <summary>
        /// Clears the list and then appends through the AddRange extension, keeping the same
        /// collection instance so bound views update item by item.
        /// </summary>
        public void ReloadAttachments(IList<AttachmentFile> files)
        {
            Attachments.Clear();
            Attachments.AddRange(files);
        }

        public void AddAttachment(AttachmentFile file)
        {
            ObservableCollection<AttachmentFile> fileAttachments = new ObservableCollection<AttachmentFile>(Attachments);
            fileAttachments.Add(file);
            Attachments = new ObservableCollection<AttachmentFile>(fileAttachments);
        }

        public void RemoveAttachment(AttachmentFile file)
        {
            ObservableCollection<AttachmentFile> fileAttachments = new ObservableCollection<AttachmentFile>(Attachments);
            // Remove drops the first item equal to file; if none matches, the contents stay the
            // same but the collection is still replaced by a new copy.
            fileAttachments.Remove(file);
            Attachments = new ObservableCollection<AttachmentFile>(fileAttachments);
        }
    }
}
