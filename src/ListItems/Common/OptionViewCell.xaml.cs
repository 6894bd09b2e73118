/*
 * A Frame-based option view whose content comes entirely from its XAML markup.
 */
namespace DaltaLio.ListItems.Common {
    using Xamarin.Forms;
    
    
    public partial class OptionViewCell : Xamarin.Forms.Frame {
        
        public OptionViewCell() {
            InitializeComponent();
        }
    }
}
