/*
 * Shows the events list, marks a tapped unread event as read through the view model, then pushes
 * its detail page, and shows or hides a blur overlay when the floating menu raises its open event.
 */
using DaltaLio.Models.General.Events;
using DaltaLio.ViewModels.General.Events;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DaltaLio.Views.General.Events
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EventsPage : ContentPage
    {
        private readonly EventsViewModel vm;
        /// <summary>
        /// Cleared while a detail page push is awaited, so taps made during navigation are ignored.
        /// </summary>
        private bool _canNavigate;

        public EventsPage()
        {
            _canNavigate = true;

            InitializeComponent();
            BindingContext = vm = new EventsViewModel();

            // The menu passes whether the blur overlay should show.
            FABMenu.OpenFabMenu += ((showBlur) =>
            {
                ShowBlurInPage(showBlur);
            });
        }

        public async void Handle_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            if (_canNavigate)
            {
                _canNavigate = false;
                var tappedEvent = (EventsModel)e.Item;

                if (!tappedEvent.IsRead)
                {
                    vm.SetEventsAsRead(tappedEvent);
                }

                await Navigation.PushAsync(new EventsDetailPage(tappedEvent));

                // Set again only after the push completes, re-enabling taps.
                _canNavigate = true;
            }
        }

        public void ShowBlurInPage(bool showBlur)
        {
            BGBlur.IsVisible = showBlur;
        }
    }
}
