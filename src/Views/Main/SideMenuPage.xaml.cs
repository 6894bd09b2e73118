/*
 * Side menu page that binds to a FlyoutMenuViewModel, shows the app version and reports every menu
 * tap to its owner as a string through OnClickItem. Depending on the handler, that string is a
 * label's text, an item's Title or a parent layout's ClassId. Header toggle buttons run a scale
 * pulse with a half-turn rotation, then show or hide the submenu next to them with a fade and a
 * slide. btnTaps remembers which toggles, by ClassId, are currently turned, and that choice sets
 * the rotation direction.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using DaltaLio.Models.Main;
using DaltaLio.ViewModels.Main;

namespace DaltaLio.Views.Main
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SideMenuPage : ContentPage
    {
        /// <summary>
        /// Invoked without a null check by every tap handler, so the owner must assign it before
        /// any tap.
        /// </summary>
        public System.Action<string> OnClickItem;

        public FlyoutMenuViewModel vm;

        double rotateStart;
        double rotateEnd;

        string imgBtnTap;
        /// <summary>
        /// ClassIds of toggle buttons tapped an odd number of times, which are the ones rotated to
        /// 180 degrees.
        /// </summary>
        List<string> btnTaps;
        public SideMenuPage()
        {
            InitializeComponent();
            BindingContext = vm = new FlyoutMenuViewModel();

            // iOS gets a taller top inset (60 against 40) above the user header.
            UserHeaderView.Padding = Device.RuntimePlatform == Device.iOS ? new Thickness(10, 60, 10, 40) : new Thickness(10,40);

            // Get Version
            string currenVersion = DependencyService.Get<CustomRenderer.AppVersionGetter>().GetAppVersion();
            VersionLabel.Text = $"Version: {currenVersion}";

            rotateStart = 0;
            rotateEnd = 0;

            imgBtnTap = string.Empty;
            btnTaps = new List<string>();
        }

        protected override void OnAppearing()
        {
            // Login details are reloaded each time the page appears, not only once at
            // construction.
            vm.InitializeLoginDetails();
        }

        void OnProfileTapped(object sender, EventArgs e)
        {
        }

        void OnHeaderTapped(object sender, EventArgs e)
        {
            var text = (sender as Label).Text;

            OnClickItem.Invoke(text);
        }

        async private void ToggleHeader(object sender, EventArgs e)
        {
            var imgBtn = sender as StackLayout;
            // Relies on the layout tree: the tapped button's grandparent StackLayout holds the
            // collapsible submenu as its second child.
            var parent = imgBtn.Parent.Parent as StackLayout;
            var child = parent.Children[1] as StackLayout;

            imgBtnTap = imgBtn.ClassId;

            // A ClassId already in the list means the button is turned, so the first tap adds it
            // and rotates 0→180, and the second removes it and rotates 180→360, which looks the
            // same as 0.
            var _tapChecker = btnTaps.Find(i => i.Equals(imgBtnTap));

            if (!string.IsNullOrEmpty(_tapChecker))
            {
                btnTaps.Remove(_tapChecker);

                rotateStart = 180;
                rotateEnd = 360;
            }
            else
            {
                btnTaps.Add(imgBtnTap);

                rotateStart = 0;
                rotateEnd = 180;
            }

            Animation firstAnimation = new Animation();
            var expand = new Animation(v => { imgBtn.Scale = v; }, 1, 1.6, Easing.CubicOut);
            var expandout = new Animation(v => { imgBtn.Scale = v; }, 1.6, 1, Easing.CubicOut);
            var toggleBtn = new Animation(v => { imgBtn.Rotation = v; }, rotateStart, rotateEnd, Easing.CubicOut);

            firstAnimation.Add(0, 0.5, expand);
            firstAnimation.Add(0.5, 1, expandout);
            firstAnimation.Add(0, 1, toggleBtn);

            // Runs at a 16 ms frame rate for 500 ms; the matching delay below holds the submenu
            // animation back until this one ends.
            firstAnimation.Commit(this, "MainAnimation", 16, 500, null, (v, c) => { });

            await Task.Delay(500);

            Animation secondAnimation = new Animation();

            if (!child.IsVisible)
            {
                // Made visible before the fade-in so the child can render while it moves from
                // opacity 0 and offset -100 to its place.
                child.IsVisible = true;

                var fadeIn = new Animation(v => { child.Opacity = v; }, 0, 1, Easing.Linear);
                var moveIn = new Animation(v => { child.TranslationY = v; }, -100, 0, Easing.CubicOut);

                secondAnimation.Add(0, 1, fadeIn);
                secondAnimation.Add(0, 1, moveIn);

                secondAnimation.Commit(this, "SubAnimationIn", 16, 500, null, (v, c) => {});

                await Task.Delay(500);
            }
            else
            {
                var fadeOut = new Animation(v => { child.Opacity = v; }, 1, 0, Easing.Linear);
                var moveOut = new Animation(v => { child.TranslationY = v; }, 0, -100, Easing.CubicOut);

                // The fade ends at 70% of the 500 ms, about 350 ms, so the child is already
                // invisible for the last part of its slide up.
                secondAnimation.Add(0, 0.7, fadeOut);
                secondAnimation.Add(0, 1, moveOut);
             
                secondAnimation.Commit(this, "SubAnimationOut", 16, 500, null, (v,c) => {});

                await Task.Delay(500);

                // Hidden only after the slide-out has had its 500 ms to finish.
                child.IsVisible = false;
            }

            if (rotateStart == 0)
                rotateStart = 180;
            else if (rotateStart == 180)
                rotateStart = 0;
        }

        void Handle_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            // Taps that carry no item are ignored.
            if (e.Item == null)
                return;

            var _var = e.Item as FlyoutPageItem;

            // The selection is cleared after notifying so the row does not stay highlighted.
            OnClickItem.Invoke(_var.Title);

            ((ListView)sender).SelectedItem = null;
        }

        void Menu_tapped(object sender, EventArgs e)
        {
            var _sender = sender as StackLayout;
            // The ClassId is read from the tapped layout's parent, not from the layout itself.
            var _parent = (StackLayout)_sender.Parent;

            OnClickItem.Invoke(_parent.ClassId);
        }

        void Submenu_Tapped(object sender, EventArgs e)
        {
            var _sender = sender as StackLayout;

            // Submenu rows are bound to FlyoutPageItem objects, and their Title is what gets
            // reported.
            var _currentBind = (FlyoutPageItem)_sender.BindingContext;

            OnClickItem.Invoke(_currentBind.Title);
        }
    }
}
