/*
 * Prepares a single attachment for viewing and lets the user save it. The constructor starts a
 * background download that runs when MutateToBytes() returns true; it fetches the bytes by link
 * and stores them on the wrapper. The wrapper is published to AttachmentWrapper whether or not
 * that succeeds. DownloadFile saves from the stored bytes if there are any, and otherwise
 * downloads by link with a notification id.
 */
using DaltaLio.Helpers;
using DaltaLio.Models.Common;
using DaltaLio.Repository.General;
using System;
using Xamarin.Forms;

namespace DaltaLio.ViewModels.Common
{
    public class AttachmentViewModel : BaseViewModel
    {
        private ResourcesRepository _resourcesRepository;
        private AttachmentWrapperModel _attachmentWrapper;
        public AttachmentWrapperModel AttachmentWrapper
        {
            get { return _attachmentWrapper; }
            set { SetProperty(ref _attachmentWrapper, value); }
        }

        public AttachmentViewModel(AttachmentWrapperModel attachment)
        {
            _resourcesRepository = new ResourcesRepository();
            // Download is async void and not awaited, so AttachmentWrapper can still be null after
            // the constructor returns, until Download reaches its finally block.
            Download(attachment);
        }

        private async void Download(AttachmentWrapperModel attachment)
        {
            try
            {
                if (attachment.MutateToBytes())
                {
                    var bytes = await _resourcesRepository.DownloadFileByUrl(attachment.DownloadableLink);
                    attachment.StreamBytes = bytes;
                    attachment.IsBytes = true;
                }
            }
            catch (Exception)
            {
                // Ignored
            }
            finally
            {
                // Runs even after a failed download, so the page still gets the attachment with
                // only its link to fall back on.
                AttachmentWrapper = attachment;
            }
        }

        public async void DownloadFile()
        {
            if (IsBusy) return;
            IsBusy = true;
            try
            {
                if (AttachmentWrapper.IsBytes)
                {
                    var attachment = new AttachmentFile
                    {
                        StreamBytes = AttachmentWrapper.StreamBytes,
                        Name = AttachmentWrapper.Name,
                    };
                    DownloadFileHelper.DownloadFile(attachment);
                    // Returning inside try still runs the finally block, so IsBusy is cleared on
                    // this path too.
                    return;
                }
                int notification = DownloadFileHelper.GetIDForDownloadNotif();
                DownloadFileHelper.DownloadFile(AttachmentWrapper.DownloadableLink, AttachmentWrapper.Name, notification);
            }
            catch (Exception)
            {
                // Ignored
            }
            finally
            {
                IsBusy = false;
            }
        }
    }
}
