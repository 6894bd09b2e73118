/*
 * Pages a news list from the repository into two bound collections: the first page fills
 * LatestStory and each later page is appended to ArchiveNews. OnLoadItems resets the page counter
 * and hands off to OnLoadMoreItems. OnLoadMoreItems reads and advances the inherited page and
 * totalPageCount, and it uses IsFetching so that only one load runs at a time. In demo mode the
 * constructor fills both lists with fixed sample items and never calls the repository.
 * SetNewsAsRead reports a read item back to the server and broadcasts a message so that other
 * views can refresh a notification count.
 */
using DaltaLio.Helpers;
using DaltaLio.Helpers.Constants;
using DaltaLio.Models.Common.Query;
using DaltaLio.Models.General.News;
using DaltaLio.Repository.General;
using DaltaLio.RestApiClient;
using System;
using System.Collections.ObjectModel;
using System.Windows.Input;
using Xamarin.Forms;

namespace DaltaLio.ViewModels.General.News
{
    public class NewsViewModel : Common.BaseViewModel
    {

        #region private fields
        private readonly NewsRepository newsRepository;

        private ObservableCollection<NewsModel> _latestStory;
        private ObservableCollection<NewsModel> _archiveNews;
        private bool _showLatest;
        private bool _showArchives;
        #endregion

        #region constructor
        public NewsViewModel()
        {
            // Both collections are created empty up front, so the Clear and AddRange calls in
            // OnLoadMoreItems always have an instance to act on, unless demo data later replaces
            // them.
            this.newsRepository = new NewsRepository();
            LoadItemsCommand = new Command(OnLoadItems);
            LoadMoreItemsCommand = new Command(OnLoadMoreItems);
            LatestStory = new ObservableCollection<NewsModel>();
            ArchiveNews = new ObservableCollection<NewsModel>();

            // Outside demo mode this only sets IsRefreshing so a bound refresh indicator starts
            // busy; no fetch is started here.
            if (Constants.DEMO_GRADE) SetupDemoData();
            else IsRefreshing = true;
        }
        #endregion

        #region command property
        public ICommand LoadItemsCommand { get; }

        public ICommand LoadMoreItemsCommand { get; }
        #endregion

        #region public property
        public ObservableCollection<NewsModel> LatestStory
        {
            get { return _latestStory; }
            set { SetProperty(ref _latestStory, value); }
        }

        public ObservableCollection<NewsModel> ArchiveNews
        {
            get { return _archiveNews; }
            set { SetProperty(ref _archiveNews, value); }
        }
        public bool ShowLatest
        {
            get { return _showLatest; }
            set { SetProperty(ref _showLatest, value); }
        }
        public bool ShowArchives
        {
            get { return _showArchives; }
            set { SetProperty(ref _showArchives, value); }
        }
        #endregion

        #region public methods
        private void OnLoadItems()
        {
            // The guard comes before the page reset, so a refresh that arrives during a fetch
            // cannot rewind page under the running load.
            if (IsFetching) return;
            page = 1;
            OnLoadMoreItems();
        }

        public async void OnLoadMoreItems()
        {
            if (IsFetching) return;

            IsFetching = true;
            // Set true only when the fetch starts from the first page, and it is not reset
            // afterwards.
            EnableRefreshing = page == 1;

            try
            {
                // Page 1 bypasses this check, so a first load runs even when totalPageCount is
                // still unset or stale.
                if ((page != 1) && (page > totalPageCount))
                {
                    IsFetching = false;
                    return;
                }

                // After a successful first page, page becomes 2 and the block below runs in the
                // same call, so one refresh fetches two pages. For example, with 3 pages in total,
                // a refresh loads pages 1 and 2 and leaves page at 3. The next load-more fetches
                // page 3 and leaves page at 4, and every call after that returns at the guard
                // above.
                if (page == 1)
                {
                    var response = await newsRepository.GetNewsList(GetQueryParams());
                    if (response.Success)
                    {
                        // The old items are cleared only after the response succeeds, so a failed
                        // refresh keeps the lists that are already shown.
                        LatestStory.Clear();
                        ArchiveNews.Clear();

                        LatestStory.AddRange(response.Data.Results);
                        totalPageCount = response.Data.PageCount;
                        // Page advances only on success, so a failed request is retried at the
                        // same page number on the next call.
                        page++;
                    }
                    // If the first page fails, page stays 1 and the archive block is skipped, so
                    // these flags reflect LatestStory alone.
                    IsEmpty = LatestStory.Count == 0;
                    ShowLatest = LatestStory.Count >= 1 ? true : false;
                }

                // When this block runs it overwrites IsEmpty based on ArchiveNews. For example, 5
                // latest items with an empty page 2 leave IsEmpty true.
                if ((page > 1) && (page <= totalPageCount))
                {
                    var response = await newsRepository.GetNewsList(GetQueryParams());
                    if (response.Success)
                    {
                        ArchiveNews.AddRange(response.Data.Results);
                        totalPageCount = response.Data.PageCount;
                        page++;
                    }
                    IsEmpty = ArchiveNews.Count == 0;
                    ShowArchives = ArchiveNews.Count >= 1 ? true : false;
                }
            }
            catch (Exception)
            {
                // On an exception the counters are left unchanged, so the same page is requested
                // again next time.
                IsEmpty = ArchiveNews.Count == 0;
            }
            finally
            {
                // The flags are cleared in finally so that a failed or early-ended fetch does not
                // block later loads.
                IsFetching = false;
                IsRefreshing = false;
            }
        }

        private string GetQueryParams()
        {
            var query = new QueryModel
            {
                PageSize = RestClient.PAGE_SIZE,
                PageNumber = page
            };

            // Builds the query for the current page value, so it must be called before page is
            // advanced.
            return query.GetQueryString(true);
        }

        public async void SetNewsAsRead(NewsModel newsModel)
        {
            try
            {
                var response = await newsRepository.SetNewsAsRead(newsModel.Id);
                if (response.Success)
                {
                    newsModel.IsRead = true;
                    // The sender is typed as Common.BaseViewModel, so subscribers must subscribe
                    // with that type to receive the message.
                    MessagingCenter.Send<Common.BaseViewModel>(this, "UpdateMessagingNotifCount");
                }

            }
            catch (Exception e)
            {
                // A failure is only written to the console, and the model stays unread.
                Console.WriteLine(e);
            }
        }

        public void SetupDemoData()
        {
            var sampleArticle = "\nKUANTAN - Mana-mana majikan di negara ini tidak boleh memotong gaji pekerja sewenang-wenangnya tanpa kebenaran daripada Jabatan Tenaga Kerja Semenanjung Malaysia (JTKSM).\n\nPengarah Bahagian Standard Perburuhan JTKSM, Mohd Asri Abdul Wahab berkata ini dilakukan bagi mengelakkan penipuan melainkan mendapat persetujuan pekerja.\n\n\"Kesan akibat pemotongan gaji pekerja amat besar.\n\n\"Kita juga akan mempertimbangkan permohonan majikan. Kita mempunyai falsafah untuk membenarkan sebarang pemotongan gaji perlu memberi manfaat kepada pekerja,\" katanya pada sidang akhbar selepas merasmikan Program Pendidikan Perburuhan Peringkat Negeri Pahang di Dewan Dato Bahaman, Wisma Perkeso, di sini hari ini.\n\nTurut hadir sama, Pengarah Bahagian Pekerja Asing JTKSM, Wan Ismail Wan Ibrahim.\n\nMenurutnya sebagai contoh, kalau pemandu lori membawa muatan lebih semestinya arahan dari majikan. Jika pemandu melanggar lampu merah yang itu memang kesalahan pemandu dan dia boleh dikenakan pemotongan gaji tetapi dapatkan kebenaran dari kita dahulu,\" katanya.\n\nMohd Asri berkata, pemotongan gaji oleh majikan telah ditetapkan tidak boleh melebihi melebihi 50 peratus dari gaji pekerja melainkan pinjaman rumah yang disyaratkan juga tidak boleh melebihi 75 peratus.\n\n\"Kita kawal perkara ini takut ada pekerja yang melakukan pemotongan keseluruhan gaji mereka itu tidak boleh dilakukan sama sekali.\nArtikel Penuh : https://www.sinarharian.com.my/article/38307/BERITA/Nasional/Majikan-tidak-boleh-potong-gaji-pekerja-tanpa-kebenaran\n© 2018 Hakcipta Terpelihara Kumpulan Karangkraf\n\n";
            // Both collections are replaced with new instances through their setters, so bound
            // views get change notifications. All six archive items share one article text and the
            // current time.
            ArchiveNews = new ObservableCollection<NewsModel>()
            {
               new NewsModel() {Title = "Majikan tidak boleh potong gaji pekerja tanpa kebenaran", Description = sampleArticle, CreateDate = DateTime.Now},
               new NewsModel() {Title = "Majikan tidak boleh potong gaji pekerja tanpa kebenaran", Description = sampleArticle, CreateDate = DateTime.Now},
               new NewsModel() {Title = "Majikan tidak boleh potong gaji pekerja tanpa kebenaran", Description = sampleArticle, CreateDate = DateTime.Now},
               new NewsModel() {Title = "Majikan tidak boleh potong gaji pekerja tanpa kebenaran", Description = sampleArticle, CreateDate = DateTime.Now},
               new NewsModel() {Title = "Majikan tidak boleh potong gaji pekerja tanpa kebenaran", Description = sampleArticle, CreateDate = DateTime.Now},
               new NewsModel() {Title = "Majikan tidak boleh potong gaji pekerja tanpa kebenaran", Description = sampleArticle, CreateDate = DateTime.Now},
            };

            LatestStory = new ObservableCollection<NewsModel>()
            {
               new NewsModel() {Title = "HR Event 2020", CreateDate = DateTime.Now},
               new NewsModel() {Title = "HR Event 2021", CreateDate = DateTime.Now},
               new NewsModel() {Title = "HR Event 2022", CreateDate = DateTime.Now},
               new NewsModel() {Title = "HR Event 2019", CreateDate = DateTime.Now}
            };
        }
        #endregion
    }
}
