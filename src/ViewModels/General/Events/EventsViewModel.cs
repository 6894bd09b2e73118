/*
 * Loads the events list, page by page, into Events and marks single events as read.
 * LoadItemsCommand resets page to 1 and then uses the same loader as LoadMoreItemsCommand. Page 1
 * replaces the list, and later pages are appended until page goes past the server's page count.
 * IsFetching allows one fetch at a time, and IsFetching and IsRefreshing are both cleared when a
 * fetch ends. SetEventsAsRead posts the read state and, only when the response succeeds, updates
 * the model and sends a message.
 */
using DaltaLio.Helpers;
using DaltaLio.Models.Common;
using DaltaLio.Models.Common.Query;
using DaltaLio.Models.Dtos;
using DaltaLio.Models.General.Events;
using DaltaLio.Repository.General;
using DaltaLio.RestApiClient;
using DaltaLio.ViewModels.Common;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Input;
using Xamarin.Forms;

namespace DaltaLio.ViewModels.General.Events
{
    public class EventsViewModel : BaseViewModel
    {
        private readonly EventsRepository eventsRepository;
        public ICommand LoadItemsCommand { get; }
        public ICommand LoadMoreItemsCommand { get; }

        private ObservableCollection<EventsModel> _events;
        public ObservableCollection<EventsModel> Events
        {
            get => _events;
            set => SetProperty(ref _events, value);
        }

        public EventsViewModel()
        {
            eventsRepository = new EventsRepository();
            LoadItemsCommand = new Command(OnLoadItems);
            LoadMoreItemsCommand = new Command(OnLoadMoreItems);
            Events = new ObservableCollection<EventsModel>();
            // The first fetch requests page 1 and replaces the list.
            page = 1;
            IsRefreshing = true;
        }

        public async void SetEventsAsRead(EventsModel eventsModel)
        {
            try
            {
                var response = await eventsRepository.SetEventsAsRead(eventsModel.Id);
                // Only a successful response sets IsRead locally. It also sends
                // UpdateMessagingNotifCount, with this as the BaseViewModel sender, so subscribers
                // registered for that sender type receive it.
                if (response.Success)
                {
                    eventsModel.IsRead = true;
                    MessagingCenter.Send<BaseViewModel>(this, "UpdateMessagingNotifCount");
                }
            }
            catch (Exception e)
            {
                // A failure is only written to the console, and the model keeps IsRead unchanged.
                Console.WriteLine(e.Message);
            }

        }

        #region Load Items

        private void OnLoadItems()
        {
            // A refresh is dropped while a fetch runs, so page is never reset in the middle of a
            // fetch.
            if (IsFetching) return;
            page = 1;
            OnLoadMoreItems();
        }

        public async void OnLoadMoreItems()
        {
            if (IsFetching) return;

            IsFetching = true;
            try
            {
                // Past page 1, stops once page exceeds the server's page count. For example, with
                // 2 pages, page 3 makes no request.
                if (page != 1 && page > totalPageCount)
                {
                    IsFetching = false;
                    return;
                }

                var eventsResponse = await eventsRepository.GetEventsList(GetQueryParams());

                // The list is cleared only after the first page arrives, so the old rows stay
                // visible during a refresh.
                if (page == 1) Events.Clear();

                Events.AddRange(eventsResponse.Results);

                totalPageCount = eventsResponse.PageCount;
                IsEmpty = Events.Count == 0;
                // Page advances only on success, so a failed page is retried by the next call.
                page++;
            }
            catch (Exception)
            {
                IsEmpty = Events.Count == 0;
            }
            finally
            {
                IsFetching = false;
                IsRefreshing = false;
            }
        }

        /// <summary>
        /// The query carries only page size and page number.
        /// </summary>
        private string GetQueryParams()
        {
            QueryModel queryModel = new QueryModel
            {
                PageSize = RestClient.PAGE_SIZE,
                PageNumber = page,
            };
            return queryModel.GetQueryString();
        }

        #endregion
    }
}
