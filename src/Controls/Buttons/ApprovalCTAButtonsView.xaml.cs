/*
 * Defines a Frame-based control whose reject, approve and push-back commands and push-back flag
 * are bindable properties, so a page can supply them through bindings, while the frame's inner
 * content binds to these same properties on the control itself.
 */
using System.Windows.Input;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DaltaLio.Controls.Buttons
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ApprovalCTAButtonsView : Frame
    {
        public static readonly BindableProperty RejectCommandProperty =
            BindableProperty.Create(nameof(RejectCommand), typeof(ICommand), typeof(ApprovalCTAButtonsView));

        public static readonly BindableProperty ApproveCommandProperty =
            BindableProperty.Create(nameof(ApproveCommand), typeof(ICommand), typeof(ApprovalCTAButtonsView));

        /// <summary>
        /// Defaults to false when no value is set.
        /// </summary>
        public static readonly BindableProperty HasPushBackProperty =
            BindableProperty.Create(nameof(HasPushBack), typeof(bool), typeof(ApprovalCTAButtonsView), false);

        public static readonly BindableProperty PushBackCommandProperty =
            BindableProperty.Create(nameof(PushBackCommand), typeof(ICommand), typeof(ApprovalCTAButtonsView));

        public ApprovalCTAButtonsView()
        {
            InitializeComponent();
            // Must run after InitializeComponent, which creates Content. Only Content is rebound
            // to this view, so the frame keeps the context inherited from its parent, and bindings
            // the page places on these properties still resolve against the page's view model.
            Content.BindingContext = this;
        }

        /// <summary>
        /// No default value is given, so this returns null until set.
        /// </summary>
        public ICommand RejectCommand
        {
            get { return (ICommand)GetValue(RejectCommandProperty); }
            set { SetValue(RejectCommandProperty, value); }
        }

        public ICommand ApproveCommand
        {
            get { return (ICommand)GetValue(ApproveCommandProperty); }
            set { SetValue(ApproveCommandProperty, value); }
        }

        public bool HasPushBack
        {
            get { return (bool)GetValue(HasPushBackProperty); }
            set { SetValue(HasPushBackProperty, value); }
        }

        public ICommand PushBackCommand
        {
            get { return (ICommand)GetValue(PushBackCommandProperty); }
            set { SetValue(PushBackCommandProperty, value); }
        }
    }
}
