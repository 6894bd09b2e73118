/*
 * Holds one photo and a banner height for a photo detail page. The constructor sets the height to
 * 280 and stores the photo it is given.
 */
using DaltaLio.Models.General.Media;
using DaltaLio.ViewModels.Common;
using MvvmHelpers.Commands;

namespace DaltaLio.ViewModels.General.Media
{
    public class PhotoDetailsViewModel : BaseViewModel
    {
        private PhotoModel _photoModel;
        private double _bannerHeight;

        public PhotoModel PhotoModel
        {
            get => _photoModel;
            set => SetProperty(ref _photoModel, value);
        }
        public double BannerHeight
        {
            get => _bannerHeight;
            set => SetProperty(ref _bannerHeight, value);
        }

        public PhotoDetailsViewModel(PhotoModel photoModel)
        {
            BannerHeight = 280;
            PhotoModel = photoModel;
        }
    }
}
