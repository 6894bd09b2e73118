/*
 * Base for list pages: SetupInfiniteListview binds an infinite, refreshable list to the page's
 * view model, installs the subclass's cell template, and routes cell taps through a guard to the
 * subclass's ActionOnTapped.
 */
using DaltaLio.Controls.List;
using DaltaLio.ListItems.Common;
using DaltaLio.ViewModels.Common;
using Xamarin.Forms;

namespace DaltaLio.Views.Common
{
    public abstract class BaseListViewPage<T> : BaseViewPage<T> where T : BaseViewModel
    {
        protected bool IsTapped = true;
        protected bool _filterShown;

        #region Constructors

        public BaseListViewPage(in T viewModel)
            : base(viewModel)
        {
        }

        #endregion

        #region Setup Method

        /// <summary>
        /// Call after the control exists (e.g. after InitializeComponent); each call adds one more
        /// handler to CellItemTapped.
        /// </summary>
        protected void SetupInfiniteListview(InfiniteListWithRefreshView CustomInfiniteListRefreshView)
        {
            CustomInfiniteListRefreshView.Content.BindingContext = this.ViewModel;

            CustomInfiniteListRefreshView.InfiniteListView.ItemTemplate = this.GetDataTemplate();

            CustomInfiniteListRefreshView.CellItemTapped += (object sender, ItemTappedEventArgs args) => { Handle_ItemTapped(sender, args); };
        }

        #endregion

        #region Protected Method

        public abstract DataTemplate GetDataTemplate();

        public abstract void ActionOnTapped(object sender, ItemTappedEventArgs e);

        /// <summary>
        /// IsTapped is cleared for the duration of the ActionOnTapped call, so a tap raised during
        /// that call is ignored, then restored so later taps are handled.
        /// </summary>
        protected virtual void Handle_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            if (this.IsTapped)
            {
                this.IsTapped = false;
                ActionOnTapped(sender, e);
                this.IsTapped = true;
            }
        }

        #endregion
    }
}
