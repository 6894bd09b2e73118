/*
 * A Xamarin.Forms Frame used as a list item, exposing a header title, a collection of quotation
 * diff models and an empty flag as bindable properties that its XAML content displays by binding
 * to the view itself.
 */
using System.Collections.ObjectModel;

using Xamarin.Essentials;
using Xamarin.Forms;
using FFImageLoading;
using FFImageLoading.Work;
using FFImageLoading.Forms;

using DaltaLio.Models;
using DaltaLio.Models.Sales.Quotation;

namespace DaltaLio.ListItems.Sales.Quotation
{
    public partial class QuotationVersionItemView : Frame
    {
        #region Properties

        public static readonly BindableProperty HeaderTitleProperty =
            BindableProperty.Create(nameof(HeaderTitle), typeof(string), typeof(QuotationVersionItemView));


        public string HeaderTitle
        {
            get { return (string)GetValue(HeaderTitleProperty); }
            set { SetValue(HeaderTitleProperty, value); }
        }
        /// <summary>
        /// No default value is given, so DiffItems stays null until a binding or caller sets it.
        /// </summary>
        public static readonly BindableProperty DiffItemsProperty =
            BindableProperty.Create(nameof(DiffItems), typeof(ObservableCollection<QuotationDiffModel>), typeof(QuotationVersionItemView));
        public ObservableCollection<QuotationDiffModel> DiffItems
        {
            get { return (ObservableCollection<QuotationDiffModel>)GetValue(DiffItemsProperty); }
            set { SetValue(DiffItemsProperty, value); }
        }

        /// <summary>
        /// Defaults to false until set.
        /// </summary>
        public static readonly BindableProperty IsEmptyProperty =
            BindableProperty.Create(nameof(IsEmpty), typeof(bool), typeof(QuotationVersionItemView));
        public bool IsEmpty
        {
            get { return (bool)GetValue(IsEmptyProperty); }
            set { SetValue(IsEmptyProperty, value); }
        }
        #endregion
        public QuotationVersionItemView()
        {
            InitializeComponent();
            // Must follow InitializeComponent, which creates Content. Only the inner content binds
            // to this view; the Frame keeps its inherited BindingContext, so list bindings on
            // these properties still resolve against the item's data.
            this.Content.BindingContext = this;
        }
    }
}
