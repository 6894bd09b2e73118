/*
 * Downloads the shown photo. DownloadFile shows a progress notification under a new id, calls the
 * repository's download for the photo id, and then passes the download link and file name to
 * DownloadFileHelper under the same id. IsBusy blocks overlapping downloads, and it is cleared in
 * finally even when a step throws.
 */
using System;
using DaltaLio.CustomRenderer;
using DaltaLio.Models.General.Media;
using DaltaLio.Repository.General;
using Xamarin.Forms;
using DaltaLio.Helpers;
using DaltaLio.ViewModels.Common;

namespace DaltaLio.ViewModels.General.Media
{
    public class PhotoAttributesViewModel : BaseViewModel
    {
        private readonly MediaRepository _mediaRepository;

        private PhotoModel _photoModel;
        public PhotoModel PhotoModel
        {
            get => _photoModel;
            set => SetProperty(ref _photoModel, value);
        }

        private IFileDownloader downloader = DependencyService.Get<IFileDownloader>();
        public PhotoAttributesViewModel(PhotoModel model)
        {
            PhotoModel = model;
            _mediaRepository = new MediaRepository();
        }
        public async void DownloadFile()
        {
            if (IsBusy) return;
            IsBusy = true;
            try
            {
                // The same id links the progress notification to the download started below.
                int attachmentDownloadID = DownloadFileHelper.GetIDForDownloadNotif();
                DownloadFileHelper.ShowProgress(PhotoModel.FileName, attachmentDownloadID);
                await _mediaRepository.DownloadFile(PhotoModel.Id);
                // Runs only after the repository call completes. If that call throws, this step is
                // skipped and the exception is swallowed.
                DownloadFileHelper.DownloadFile(PhotoModel.DownloadLink, PhotoModel.FileName, attachmentDownloadID);
            }
            catch (Exception)
            {
            }
            finally
            {
                IsBusy = false;
            }
        }
    }
}
