/*
 * Defines a list cell that exposes an image and a title as bindable strings. The XAML is compiled
 * ahead of time, and InitializeComponent builds the markup-defined view when the cell is
 * constructed.
 */
namespace DaltaLio.ListItems.Common {
    using Xamarin.Forms;
    
    
    [global::Xamarin.Forms.Xaml.XamlCompilationAttribute(global::Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    public partial class ButtonCollectionCell : global::Xamarin.Forms.ViewCell {
        /// <summary>
        /// Both properties are registered with an empty-string default, so a cell whose values were
        /// never set reads "" rather than null.
        /// </summary>
        public static readonly BindableProperty ButtonImageProperty = ((Xamarin.Forms.BindableProperty)(global::Xamarin.Forms.BindableProperty.Create("ButtonImage", typeof(string), typeof(ButtonCollectionCell), "")));
        public static readonly BindableProperty ButtonTitleProperty = ((Xamarin.Forms.BindableProperty)(global::Xamarin.Forms.BindableProperty.Create("ButtonTitle", typeof(string), typeof(ButtonCollectionCell), "")));
        
        public ButtonCollectionCell() {
            InitializeComponent();
        }
        
        /// <summary>
        /// Wraps ButtonImageProperty. Going through GetValue and SetValue lets bindings and styles
        /// supply the value.
        /// </summary>
        public string ButtonImage {
            get {
                return ((string)(this.GetValue(ButtonImageProperty)));
            }
            set {
                this.SetValue(ButtonImageProperty, value);
            }
        }
        
        public string ButtonTitle {
            get {
                return ((string)(this.GetValue(ButtonTitleProperty)));
            }
            set {
                this.SetValue(ButtonTitleProperty, value);
            }
        }
    }
}
