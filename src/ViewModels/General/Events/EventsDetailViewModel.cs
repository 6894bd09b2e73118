/*
 * Loads one event's details by id, fills FileItems from its attachments and reports the result to
 * the page through the GetData callback. Every set of EventId starts a load, including the set in
 * the constructor, and LoadItemsCommand runs the same load again. A successful load sends the
 * event's YouTube link inside a success result. Any exception sends its message inside an error
 * result.
 */
using DaltaLio.Models.Common;
using DaltaLio.Models.Dtos;
using DaltaLio.Models.General.Events;
using DaltaLio.Repository.General;
using DaltaLio.RestApiClient;
using DaltaLio.ViewModels.Common;
using MvvmHelpers.Commands;
using System;
using System.Collections.ObjectModel;
using System.Windows.Input;

namespace DaltaLio.ViewModels.General.Events
{
    public class EventsDetailViewModel : FileViewModel
    {
        private readonly EventsRepository eventsRepository;
        public Action<ResourceClient<object>> GetData;

        private int _eventID;

        public int EventId
        {
            get => _eventID;
            set
            {
                // OnLoadItems runs after SetProperty, so the load reads the new id. It runs on
                // every set, even when the value has not changed.
                SetProperty(ref _eventID, value);
                OnLoadItems();
            }
        }

        private double _bannerHeight;

        public double BannerHeight
        {
            get => _bannerHeight;
            set => SetProperty(ref _bannerHeight, value);
        }

        private EventsModel eventsModel;
        public EventsModel EventsModel
        {
            get => eventsModel;
            set => SetProperty(ref eventsModel, value);
        }

        public ICommand LoadItemsCommand { get; }

        public EventsDetailViewModel(int EventID)
        {
            BannerHeight = 280;
            eventsRepository = new EventsRepository();
            LoadItemsCommand = new MvvmHelpers.Commands.Command(OnLoadItems);
            FileItems = new ObservableCollection<AttachmentFile>();
            // Set last, so the load it starts finds the repository and FileItems.
            EventId = EventID;
        }

        private async void OnLoadItems()
        {
            // Returns only while a fetch and a refresh are both active.
            if (IsFetching && IsRefreshing) return;

            IsFetching = true;
            try
            {
                var response = await eventsRepository.GetEventDetails(EventId);
                EventsModel = response.Data;
                // Must follow the EventsModel assignment, because GetAttachment reads
                // EventsModel.Attachment.
                GetAttachment();
                // The page receives the YouTube link, or the error below, through GetData, which
                // must be set before any load ends.
                GetData(ResourceClient<object>.Success(EventsModel.YoutubeLink, ""));
            }
            catch (Exception ex)
            {
                GetData(ResourceClient<object>.Error(ex.Message));
            }
            finally
            {
                // Cleared in finally, so both flags reset even when GetData or the fetch throws.
                IsFetching = false;
                IsRefreshing = false;
            }
        }

        private void GetAttachment()
        {
            try
            {
                // Rebuilds FileItems from the event's attachments using the arguments shown. A
                // failure here is caught so that the success result is still sent.
                ReloadFileItems(EventsModel.Attachment, false, "pdf");
            }
            catch (Exception)
            {
            }
            
        }
    }
}
