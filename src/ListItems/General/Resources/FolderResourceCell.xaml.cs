/*
 * A Xamarin.Forms list cell whose layout is defined in its XAML, which the XamlCompilation
 * attribute compiles at build time.
 */
using System.Runtime.CompilerServices;
using DaltaLio.Models.General.Resources;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DaltaLio.ListItems.General.Resources
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FolderResourceCell : ViewCell
    {
        #region Methods
        public FolderResourceCell()
        {
            // Builds the view tree declared in the XAML; without this call the cell would have no
            // content.
            InitializeComponent();
        }
        #endregion//Methods
    }
}
