/*
 * Loads one news item by its id and exposes its attachments through the inherited file-list
 * support. Every assignment to NewsId, including the one in the constructor, starts an async fetch
 * through NewsRepository. When the fetch completes, NewsModel is replaced and its Attachment value
 * is passed to ReloadFileItems. BannerHeight starts at 280. Failures in the fetch or in attachment
 * handling are caught and dropped, so the previous model and files stay in place.
 */
using System;
using System.Windows.Input;
using Xamarin.Forms;
using DaltaLio.Models.General.News;
using DaltaLio.ViewModels.Common;
using DaltaLio.Repository.General;
using System.Collections.ObjectModel;
using DaltaLio.Models.Common;

namespace DaltaLio.ViewModels.General.News
{
    public class NewsDetailsViewModel : FileViewModel
    {
        private readonly NewsRepository newsRepository;
        private NewsModel _newsModel;
        public NewsModel NewsModel
        {
            get => _newsModel;
            set => SetProperty(ref _newsModel, value);
        }

        private string _newsID;
        public string NewsId
        {
            get => _newsID;
            // The id is stored before OnLoadItems runs so the fetch reads the new value, and every
            // assignment triggers a reload.
            set
            {
                SetProperty(ref _newsID, value);
                OnLoadItems();
            }
        }

        public ICommand LoadItemsCommand { get; }


        private double _bannerHeight;
        public double BannerHeight
        {
            get => _bannerHeight;
            set => SetProperty(ref _bannerHeight, value);
        }


        public NewsDetailsViewModel(string NewsID)
        {
            BannerHeight = 280;
            newsRepository = new NewsRepository();
            LoadItemsCommand = new Command(OnLoadItems);
            NewsId = NewsID;
            FileItems = new ObservableCollection<AttachmentFile>();
        }

        /// <summary>
        /// Since this is async void, callers cannot await it, and every exception is caught inside;
        /// the finally block clears both flags on success and failure alike.
        /// </summary>
        private async void OnLoadItems()
        {
            // It returns early only when both flags are set, and this method sets them together,
            // so a call made while a fetch is pending is skipped.
            if (IsFetching && IsRefreshing)
            {
                return;
            }

            IsFetching = true;
            IsRefreshing = true;
            try
            {
                var response = await newsRepository.GetNewsDetails(NewsId);
                NewsModel = response.Data;
                // This runs after NewsModel is assigned, so the attachments come from the fresh
                // response rather than the old one.
                GetAttachment();
            }
            catch (Exception)
            {
            }
            finally
            {
                IsFetching = false;
                IsRefreshing = false;
            }
        }

        private void GetAttachment()
        {
            try
            {
                // If the response carried no model, NewsModel is null here and the resulting
                // exception is caught by the empty handler.
                ReloadFileItems(NewsModel.Attachment, false, "pdf");
            }
            catch(Exception)
            {

            }
        }

    }
}
