/*
 * Shows the details of a single file resource and downloads its attachment. The model passed to
 * the constructor supplies the Id, which LoadItemsCommand uses to fetch full details and replace
 * ResourceModel. DownloadFile asks DownloadFileHelper for a notification id, shows progress under
 * that id, and then starts the download with the same id. IsFetching guards loading and IsBusy
 * guards downloading, and exceptions in both are swallowed.
 */
using System;
using System.Windows.Input;
using Xamarin.Forms;
using DaltaLio.ViewModels.Common;
using DaltaLio.RestApiClient;
using DaltaLio.Models.General.Resources;
using DaltaLio.CustomRenderer;
using DaltaLio.Models.Filter;
using DaltaLio.Repository;
using DaltaLio.Repository.General;
using DaltaLio.Helpers;

namespace DaltaLio.ViewModels.General.Resources
{
    public class FileResourceViewModel : BaseViewModel
    {
        private readonly ResourcesRepository _resourcesRepository;
        private FileResourceModel _resourceModel;
        public FileResourceModel ResourceModel
        {
            get => _resourceModel;
            set => SetProperty(ref _resourceModel, value);
        }

        public ICommand LoadItemsCommand { get; }

        private IFileDownloader downloader = DependencyService.Get<IFileDownloader>();

        public FileResourceViewModel(FileResourceModel model)
        {
            ResourceModel = model;
            _resourcesRepository = new ResourcesRepository();
            LoadItemsCommand = new Command(OnLoadItems);
            // IsRefreshing starts true and is cleared only after a load attempt finishes.
            IsRefreshing = true;
        }

        private async void OnLoadItems()
        {
            if (IsFetching)
            {
                return;
            }

            IsFetching = true;
            try
            {
                // This uses the Id of whatever model is current, so the constructor's model must
                // already carry a valid Id.
                var response = await _resourcesRepository.GetFileDetails(ResourceModel.Id);
                ResourceModel = response.Data;
            }
            catch (Exception)
            {
            }
            // These flags are reset after the catch rather than in a finally block, but because
            // the catch accepts every Exception, this point is reached either way.
            IsFetching = false;
            IsRefreshing = false;
        }

        public async void DownloadFile()
        {
            if (IsBusy)
            {
                return;
            }

            IsBusy = true;
            try
            {
                // The same id is passed to both ShowProgress and DownloadFile, which ties the
                // progress notification to that download.
                var notifId = DownloadFileHelper.GetIDForDownloadNotif();
                DownloadFileHelper.ShowProgress(ResourceModel.AttachmentFilename, notifId);
                DownloadFileHelper.DownloadFile(ResourceModel.DownloadLink, ResourceModel.AttachmentFilename, notifId);
            }
            catch (Exception)
            {
            }
            finally
            {
                // Clearing IsBusy lets a later call start another download.
                IsBusy = false;
            }
        }
    }
}
