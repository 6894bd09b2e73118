/*
 * Builds the option menu for one page module and refreshes its badge counts from
 * MenuOptionsRepository when the page appears. The menu is built once in the constructor from an
 * empty MenuOptionBadgeCountModel. It is rebuilt from the fetched model after each load, so the
 * ApprovalCount shown follows the latest fetch.
 */
using DaltaLio.Helpers.Enums;
using DaltaLio.Models.Common;
using DaltaLio.Repository.General;
using System;
using System.Collections.ObjectModel;
using System.Windows.Input;
using Xamarin.Forms;

namespace DaltaLio.ViewModels.Common
{
    public class MenuOptionsBadgeViewModel : BaseViewModel
    {
        #region FIELDS
        private PageNavigationsEnum.PageModules _module;
        private readonly MenuOptionsRepository _menuOptionsRepository;
        private ObservableCollection<ButtonOptionModel> _menuOptions;
        private MenuOptionBadgeCountModel _menuBadgeModel;
        #endregion

        #region PROPERTIES
        #region BINDABLE PROPERTIES
        /// <summary>
        /// A new Command is created on every read of this property.
        /// </summary>
        public ICommand PageAppearingCommand => new Command(OnLoadItems);
        public ObservableCollection<ButtonOptionModel> MenuOptions
        {
            get => _menuOptions;
            set => SetProperty(ref _menuOptions, value);
        }
        public MenuOptionBadgeCountModel MenuBadgeModel
        {
            get => _menuBadgeModel;
            set => SetProperty(ref _menuBadgeModel, value);
        }
        #endregion
        #endregion

        #region METHODS
        public MenuOptionsBadgeViewModel(PageNavigationsEnum.PageModules module)
        {
            _menuOptionsRepository = new MenuOptionsRepository();
            _module = module;
            MenuBadgeModel = new MenuOptionBadgeCountModel();
            SetupMenu();
        }


        #region REGULAR METHODS
        private void SetupMenu()
        {
            MenuOptions = PageNavigationsEnum.BuildOptionMenu(_module, MenuBadgeModel.ApprovalCount);
        }

        private async void OnLoadItems()
        {
            // Returns only when both flags are already set; the method itself always sets and
            // clears them together.
            if (IsFetching && IsRefreshing) { return; }

            IsFetching = true;
            IsRefreshing = true;
            try
            {
                // Errors are swallowed; MenuOptions only changes when SetupMenu completes, so a
                // failed load leaves the previous menu shown.
                var result = await _menuOptionsRepository.GetPageBadgeCount(_module);
                MenuBadgeModel = result.Data;
                SetupMenu();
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
        #endregion
        #endregion
    }
}
