/*
 * Represents a menu button with a title, an image and a notification badge; changing the badge
 * count or its visibility notifies bound views.
 */
using DaltaLio.Helpers;

namespace DaltaLio.Models.Common
{
    public class ButtonOptionModel : HasNotifyPropertyChanged
    {
        public string OptionClassId { get; set; }
        public string OptionTitle { get; set; }
        public string OptionImage { get; set; }

        private int _notifCount;

        public int NotifCount
        {
            get => _notifCount;
            set
            {
                _notifCount = value;
                OnPropertyChanged(nameof(NotifCount));
            }
        }

        private bool _showNotif;

        public bool ShowNotif
        {
            get => _showNotif;
            set
            {
                _showNotif = value;
                OnPropertyChanged(nameof(ShowNotif));
            }
        }

        /// <summary>
        /// Screens up to 320 wide get half the width minus 20, so 300 gives 140 and 320 gives 150.
        /// The 320 case matches the fixed 150 used for wider screens.
        /// </summary>
        public double SizeHeight => App.ScreenWidth <= 320 ? (App.ScreenWidth - 20) / 2 : 150.0;
    }
}
