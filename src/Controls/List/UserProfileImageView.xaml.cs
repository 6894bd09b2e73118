/*
 * A Frame that exposes five two-way bindable properties: a has-photo flag, photo bytes, a photo
 * source string, a size and a corner radius. Its constructor loads the XAML layout and then points
 * the inner content's binding context at the control itself, so bindings inside the content read
 * these properties.
 */
using FFImageLoading.Forms;
using DaltaLio.Services;
using System.Collections.Generic;
using Xamarin.Forms;

namespace DaltaLio.Controls.List
{
    public partial class UserProfileImageView : Frame
    {
        /// <summary>
        /// Defaults to false, and two-way mode lets a change made inside the control flow back to
        /// the bound source.
        /// </summary>
        public static readonly BindableProperty HasProfilePhotoProperty =
       BindableProperty.Create(nameof(HasProfilePhoto), typeof(bool), typeof(UserProfileImageView),false, BindingMode.TwoWay);
        public bool HasProfilePhoto
        {
            get { return (bool)GetValue(HasProfilePhotoProperty); }
            set { SetValue(HasProfilePhotoProperty,value); }
        }


        /// <summary>
        /// Defaults to null until a binding or caller supplies the bytes.
        /// </summary>
        public static readonly BindableProperty ProfilePhotoByteArrProperty =
        BindableProperty.Create(nameof(ProfilePhotoByteArr), typeof(byte[]), typeof(UserProfileImageView), default, BindingMode.TwoWay);
        public byte[] ProfilePhotoByteArr
        {
            get { return (byte[])GetValue(ProfilePhotoByteArrProperty); }
            set { SetValue(ProfilePhotoByteArrProperty, value); }
        }


        public static readonly BindableProperty ProfilePhotoStrSrcProperty =
       BindableProperty.Create(nameof(ProfilePhotoStrSrc), typeof(string), typeof(UserProfileImageView), default, BindingMode.TwoWay);
        public string ProfilePhotoStrSrc
        {
            get { return (string)GetValue(ProfilePhotoStrSrcProperty); }
            set { SetValue(ProfilePhotoStrSrcProperty, value); }
        }

        /// <summary>
        /// Falls back to 55.0 when no value is set or bound.
        /// </summary>
        public static readonly BindableProperty PhotoSizeProperty =
       BindableProperty.Create(nameof(PhotoSize), typeof(double), typeof(UserProfileImageView), 55.0, BindingMode.TwoWay);
        public double PhotoSize
        {
            get { return (double)GetValue(PhotoSizeProperty); }
            set { SetValue(PhotoSizeProperty, value); }
        }

       
        /// <summary>
        /// The default is written as 0.0f because the property type is float, and
        /// BindableProperty.Create rejects a default of another type.
        /// </summary>
        public static readonly BindableProperty PhotoCornerRadiusProperty =
       BindableProperty.Create(nameof(PhotoCornerRadius), typeof(float), typeof(UserProfileImageView), 0.0f, BindingMode.TwoWay);
        public float PhotoCornerRadius
        {
            get { return (float)GetValue(PhotoCornerRadiusProperty); }
            set { SetValue(PhotoCornerRadiusProperty, value); }
        }

        public UserProfileImageView()
        {
            InitializeComponent();
            // This must come after InitializeComponent, since that call creates Content. Only the
            // content is re-pointed at this control, so the Frame itself keeps the binding context
            // it inherits from its parent.
            this.Content.BindingContext = this;
        }
    }
}
