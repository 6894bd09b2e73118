/*
 * Base class for sales detail screens, shared by the concrete detail view models. It holds the
 * bindable header text, four summary box slots, and toggles for the details panel and the
 * more-options menu. Menu keys are worked out from an approval status by SetupMoreOptionsMenu and
 * turned into display models by NavigationMenuHelper. That happens either when the menu is opened
 * or straight away through UpdateMenus.
 */
using System.Collections.Generic;
using System.Windows.Input;
using DaltaLio.Models;
using DaltaLio.Models.Common;
using System.Collections.ObjectModel;
using Xamarin.Forms;
using DaltaLio.Helpers;
using Plugin.Messaging;
using System.Net.Http;
using Newtonsoft.Json;
using DaltaLio.Models.Sales;
using DaltaLio.Helpers.Enums;
using DaltaLio.ViewModels.Common;

namespace DaltaLio.ViewModels.Sales
{
    public abstract class SaleDetailViewModel : DetailViewModel
    {
        /// <summary>
        /// A plain auto-property with no change notice, so reassigning it does not refresh bindings
        /// by itself.
        /// </summary>
        public ObservableCollection<NavigationMenuModel> MoreOptionMenus { get; set; }
        /// <summary>
        /// The option keys that MoreOptionMenus is built from.
        /// </summary>
        public ObservableCollection<NavigationMenuEnum.MoreOptionsKeyEnum> MenuItems { get; set; }

        private bool isMoreOptionsShown;
        public bool IsMoreOptionsShown { get => isMoreOptionsShown; set => SetProperty(ref isMoreOptionsShown, value); }

        private bool _isToolbarAvailable;
        public bool IsToolbarAvailable { get => _isToolbarAvailable; set => SetProperty(ref _isToolbarAvailable, value); }

        private int _boxCount;
        public int SalesBoxCount { get => _boxCount; set => SetProperty(ref _boxCount, value); }

        private SalesDetailBoxItem _firstBoxItem;
        public SalesDetailBoxItem FirstBoxItem { get => _firstBoxItem; set => SetProperty(ref _firstBoxItem, value); }

        private SalesDetailBoxItem _secondBoxItem;
        public SalesDetailBoxItem SecondBoxItem { get => _secondBoxItem; set => SetProperty(ref _secondBoxItem, value); }

        private SalesDetailBoxItem _thirdBoxItem;
        public SalesDetailBoxItem ThirdBoxItem { get => _thirdBoxItem; set => SetProperty(ref _thirdBoxItem, value); }

        private SalesDetailBoxItem _fourthBoxItem;
        public SalesDetailBoxItem FourthBoxItem { get => _fourthBoxItem; set => SetProperty(ref _fourthBoxItem, value); }

        private double menuWidth;
        public double MenuWidth { get => menuWidth; set => SetProperty(ref menuWidth, value); }

        private bool _isDetailsShown;
        public bool IsDetailsShown { get => _isDetailsShown; set => SetProperty(ref _isDetailsShown, value); }

        private bool _isApprovalProgressShown;
        public bool IsApprovalProgressShown { get => _isApprovalProgressShown; set => SetProperty(ref _isApprovalProgressShown, value); }

        private bool _isForSubmission;
        public bool IsForSubmission { get => _isForSubmission; set => SetProperty(ref _isForSubmission, value); }

        private string _headerDescription;
        public string HeaderDescription { get => _headerDescription; set => SetProperty(ref _headerDescription, value); }

        public ICommand ShowHideDetails { get; }
        public ICommand ShowHideMoreOptions { get; }

        /// <summary>
        /// Starts empty; derived classes can set it.
        /// </summary>
        protected string _dummyStatus = "";
        public SaleDetailViewModel()
        {
            MoreOptionMenus = new ObservableCollection<NavigationMenuModel>();
            MenuItems = new ObservableCollection<NavigationMenuEnum.MoreOptionsKeyEnum>();

            ShowHideMoreOptions = new Command(ToggleMoreMenu);
            ShowHideDetails = new Command(ToggleDetails);
        }

        private void ToggleDetails()
        {
            IsDetailsShown = !IsDetailsShown;
        }

        private void ToggleMoreMenu()
        {
            // The menu cannot open while there are no display models; SetupMoreOptionsMenu leaves
            // this collection empty, so it stays shut until models are built another way, such as
            // UpdateMenus.
            if (MoreOptionMenus == null || MoreOptionMenus.Count == 0) return;

            IsMoreOptionsShown = !IsMoreOptionsShown;
            // The display models are rebuilt from the keys each time the menu opens, not when it
            // closes.
            if (IsMoreOptionsShown && MenuItems.Count > 0) MoreOptionMenus = NavigationMenuHelper.MoreOptionsBuilder(MenuItems);
        }

        /// <summary>
        /// DRAFT gives [EDIT, DELETE], REJECTED gives [DUPLICATE, DELETE], and any other status,
        /// including null, gives [DUPLICATE]. The list is returned and also copied into MenuItems.
        /// </summary>
        public List<NavigationMenuEnum.MoreOptionsKeyEnum> SetupMoreOptionsMenu(string status)
        {
            // Any built models are dropped; they are rebuilt from the new keys the next time the
            // menu opens.
            MoreOptionMenus = new ObservableCollection<NavigationMenuModel>();

            var items = new List<NavigationMenuEnum.MoreOptionsKeyEnum>();

            if (status != StatusEnum.GetApprovalStatusCode(StatusEnum.ApprovalStatusEnum.DRAFT))
            {
                items.Add(NavigationMenuEnum.MoreOptionsKeyEnum.DUPLICATE);
            }
            else
            {
                items.Add(NavigationMenuEnum.MoreOptionsKeyEnum.EDIT);
            }

            if (status == StatusEnum.GetApprovalStatusCode(StatusEnum.ApprovalStatusEnum.REJECTED) || status == StatusEnum.GetApprovalStatusCode(StatusEnum.ApprovalStatusEnum.DRAFT))
            {
                items.Add(NavigationMenuEnum.MoreOptionsKeyEnum.DELETE);
            }
            MenuItems = new ObservableCollection<NavigationMenuEnum.MoreOptionsKeyEnum>(items);

            return items;
        }

        protected void UpdateMenus(List<NavigationMenuEnum.MoreOptionsKeyEnum> menuItems)
        {
            // Sets keys and models together, so the menu can open right away without waiting for
            // ToggleMoreMenu to build it.
            MenuItems = new ObservableCollection<NavigationMenuEnum.MoreOptionsKeyEnum>(menuItems);
            MoreOptionMenus = new ObservableCollection<NavigationMenuModel>();
            MoreOptionMenus = NavigationMenuHelper.MoreOptionsBuilder(new ObservableCollection<NavigationMenuEnum.MoreOptionsKeyEnum>(menuItems));
            // The only place the menu width is set.
            MenuWidth = 120;
            // Needed because MoreOptionMenus raises no change notice of its own when assigned.
            OnPropertyChanged("MoreOptionMenus");
        }
    }
}
