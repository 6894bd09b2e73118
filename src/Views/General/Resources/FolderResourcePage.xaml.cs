/*
 * Shows the files of one resource folder in an infinite list, backed by a view model built from
 * the folder's id, and opens a tapped file as a modal page. The _canNavigate flag stops repeated
 * taps from pushing more than one page while a push is still pending.
 */
using System;
using DaltaLio.ViewModels.General.Resources;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using DaltaLio.Models.General.Resources;

namespace DaltaLio.Views.General.Resources
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FolderResourcePage : ContentPage
    {
        private readonly FolderResourceViewModel vm;
        /// <summary>
        /// True when no file page push is in progress, so a tapped cell may open a page.
        /// </summary>
        bool _canNavigate;

        public FolderResourcePage(ResourceModel model)
        {
            _canNavigate = true;
            InitializeComponent();
            Title = model.Name;
            BindingContext = vm = new FolderResourceViewModel(model.Id);
            SetupInfiniteListview();
        }

        void SetupInfiniteListview()
        {
            // The list content is bound to the same view model as the page so its items and
            // refresh state come from it.
            CustomInfiniteListRefreshView.Content.BindingContext = vm;
            CustomInfiniteListRefreshView.InfiniteListView.ItemTemplate = new DataTemplate(() =>
            {
                return new ListItems.General.Resources.FileResourceCell();
            });
            CustomInfiniteListRefreshView.CellItemTapped += (sender, args) =>
            {
                Handle_ItemTapped(sender, args);
            };
        }

        public async void Handle_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            if (_canNavigate)
            {
                // Cleared before the await so taps arriving during the push are ignored, and set
                // again once the push completes.
                _canNavigate = false;
                FileResourceModel item = (FileResourceModel)e.Item;
                await Navigation.PushModalAsync(new FileResourcePage(item), false);
                _canNavigate = true;
            }
        }
    }
}
