/*
 * Frame that exposes a bindable AttachmentCount to its XAML content and passes taps to the
 * NavigateToAttachmentList callback.
 */
using System;

using Xamarin.Forms;

namespace DaltaLio.ListItems.Attachment
{
    public partial class MoreAttachmentView : Frame
    {
        public static readonly BindableProperty AttachmentCountProperty =
          BindableProperty.Create(
            nameof(AttachmentCount),
            typeof(int),
            typeof(MoreAttachmentView),
            0,
            BindingMode.TwoWay);

        /// <summary>
        /// This must be assigned before ClickFile runs, because it is called without a null check.
        /// </summary>
        public Action NavigateToAttachmentList;

        public MoreAttachmentView()
        {
            InitializeComponent();

            // The content binds to this view, so its XAML reads AttachmentCount directly.
            Content.BindingContext = this;
        }

        public int AttachmentCount
        {
            get => (int)GetValue(AttachmentCountProperty);
            set => SetValue(AttachmentCountProperty, value);
        }

        void ClickFile(object sender, EventArgs args)
        {
            NavigateToAttachmentList();
        }
    }
}
