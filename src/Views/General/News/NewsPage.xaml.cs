/*
 * Runs a news list page that builds its view model in the constructor and shows a blur overlay
 * whenever the FAB menu reports opening. Taps on list items and on collection entries both lead to
 * SelectNews, which marks unread news as read and pushes a details page.
 */
using DaltaLio.Models.General.News;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using DaltaLio.ViewModels.General.News;

namespace DaltaLio.Views.General.News
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NewsPage : ContentPage
    {
        /// <summary>
        /// Blocks a second details push while one is still awaited.
        /// </summary>
        bool _canNavigate;
        public NewsViewModel vm;
        public NewsPage()
        {
            _canNavigate = true;
            InitializeComponent();
            BindingContext = vm = new NewsViewModel();

            FABMenu.OpenFabMenu += (showBlur) => ShowBlurInPage(showBlur);
        }

        public void ShowBlurInPage(bool showBlur)
        {
            this.BGBlur.IsVisible = showBlur;
        }

        public void OnItemTapped(object sender, ItemTappedEventArgs e)
        {
            var data = e.Item as NewsModel;
            SelectNews(data, false);
        }

        public void OnCollectionTapped(object sender, EventArgs e)
        {
            var data = (e as TappedEventArgs).Parameter as NewsModel;
            SelectNews(data, true);
        }
         async void SelectNews(NewsModel news, bool IsLatest)
        {
                // Marking runs before the flag check, so a rapid second tap still marks its item
                // without navigating.
                if (!news.IsRead)
                {
                    vm.SetNewsAsRead(news);
                }
                if (_canNavigate) {
                    _canNavigate = false;
                    // Two quick taps open one page, since the flag resets only after this push
                    // completes.
                    await Navigation.PushAsync(new NewsDetailsPage(news));
                    _canNavigate = true;
                }
        }
    }
}
