// Stand-in for Stormlion.ImageCropper: cropping happens in the device's own cropping screen, which is
// not here; Show reports the picked image as the user's accepted crop.
using Xamarin.Forms;

namespace Stormlion.ImageCropper
{
    public class ImageCropper
    {
        public enum CropShapeType
        {
            Rectangle,
            Oval
        }

        public string PageTitle { get; set; }
        public int AspectRatioX { get; set; }
        public int AspectRatioY { get; set; }
        public CropShapeType CropShape { get; set; }
        public System.Action<string> Success { get; set; }

        public void Show(Page page, string imageFile)
        {
            Success?.Invoke(imageFile);
        }
    }
}
