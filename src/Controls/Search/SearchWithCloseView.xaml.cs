/*
 * Hosts a search bar and filter button in a frame and broadcasts a message when the filter is
 * tapped.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using Xamarin.CommunityToolkit.Effects;
using Xamarin.CommunityToolkit.Converters;
using Xamarin.CommunityToolkit.Behaviors;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using DaltaLio.CustomRenderer;

namespace DaltaLio.Controls.Search
{
    public partial class SearchWithCloseView : Frame
    {           
        public SearchWithCloseView(string placeholder,bool showFilter)
        {
            // Must run before the next lines, since it creates customSearchBar and filterBtn.
            InitializeComponent();
            customSearchBar.Placeholder = placeholder;
            filterBtn.IsVisible = showFilter;
        }

        private void OnFilterTapped(object sender, EventArgs e)
        {
            // Receivers must subscribe with this sender type and exact message name.
            MessagingCenter.Send<SearchWithCloseView>(this, "SearchFilterTappedNotif");
        }

    }
}
