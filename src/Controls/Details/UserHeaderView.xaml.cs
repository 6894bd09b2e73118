/*
 * A Frame-based header control that exposes a photo flag, image bytes, name, code and details as
 * bindable properties. The constructor builds the XAML content and then points that content's
 * binding context at the control itself, so bindings inside the XAML read these properties. The
 * Frame's own BindingContext is left alone, so a parent page can still bind values onto the
 * properties from outside.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DaltaLio.Controls.Details
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class UserHeaderView : Frame
    {
        public UserHeaderView()
        {
            InitializeComponent();
            // Runs after InitializeComponent, which builds the content from the XAML that this
            // line reparents for binding.
            this.Content.BindingContext = this;
        }

        public bool HasProfilePhoto
        {
            get { return (bool)GetValue(HasProfilePhotoProperty); }
            set { SetValue(HasProfilePhotoProperty, value); }
        }

        /// <summary>
        /// Returns null until a value is assigned, because the registered default is null.
        /// </summary>
        public byte[] UserImage
        {
            get { return (byte[])GetValue(UserImageProperty); }
            set { SetValue(UserImageProperty, value); }
        }

        public string UserName
        {
            get { return (string)GetValue(UserNameProperty); }
            set { SetValue(UserNameProperty, value); }
        }
        public string UserCode
        {
            get { return (string)GetValue(UserCodeProperty); }
            set { SetValue(UserCodeProperty, value); }
        }
        public string UserDetails
        {
            get { return (string)GetValue(UserDetailsProperty); }
            set { SetValue(UserDetailsProperty, value); }
        }

        /// <summary>
        /// Defaults are false for the flag and null for the others, so the getters' casts never see
        /// an unexpected type.
        /// </summary>
        public static readonly BindableProperty HasProfilePhotoProperty = BindableProperty.Create(nameof(HasProfilePhoto), typeof(bool), typeof(UserHeaderView), false);
        public static readonly BindableProperty UserImageProperty = BindableProperty.Create(nameof(UserImage), typeof(byte[]), typeof(UserHeaderView), null);
        public static readonly BindableProperty UserNameProperty = BindableProperty.Create(nameof(UserName), typeof(string), typeof(UserHeaderView), null);
        public static readonly BindableProperty UserCodeProperty = BindableProperty.Create(nameof(UserCode), typeof(string), typeof(UserHeaderView), null);
        public static readonly BindableProperty UserDetailsProperty = BindableProperty.Create(nameof(UserDetails), typeof(string), typeof(UserHeaderView), null);
    }
}
