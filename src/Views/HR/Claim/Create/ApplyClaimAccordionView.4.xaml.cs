/*
 * Builds the row template for each approver group: a hidden picker bound to the group's approver
 * list and selected approver, plus a visible item view showing the group title and the chosen
 * approver's name. Tapping the item view calls OnSelectApprovers with that row's hidden picker as
 * the command parameter, so the picker and the label stay linked through the shared
 * SelectedUserApprover property.
 */
using DaltaLio.Controls.Create.HR;
using DaltaLio.Models.Common;
using DaltaLio.Services;
using DaltaLio.ViewModels.HR.Claim.Create;
using Xamarin.CommunityToolkit.Helpers;
using Xamarin.CommunityToolkit.UI.Views;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace DaltaLio.Views.HR.Claim.Create
{
    public partial class ApplyClaimAccordionView : Frame
    {
        public ApplyClaimAccordionView()
        {
            InitializeComponent();
        }

        private DataTemplate CreateApproverTemplate()
        {
            // The factory runs each time a row is realised, so every row gets its own layout,
            // picker and tap gesture.
            return new DataTemplate(() =>
            {
                var layout = new StackLayout();

                var approverPicker = new Picker
                {
                    StyleId = "ApproverPicker",
                    IsVisible = false
                };
                approverPicker.SetBinding(Picker.TitleProperty, nameof(UserDefineGroupApprover.Title));
                approverPicker.TitleColor = (Color)Application.Current.Resources["Primary"];
                approverPicker.SetBinding(Picker.ItemsSourceProperty, nameof(UserDefineGroupApprover.ApproverList));
                approverPicker.ItemDisplayBinding = new Binding("Name");
                // The "." path binds the picker's context to the row's approver group itself.
                approverPicker.SetBinding(BindableObject.BindingContextProperty, ".");
                approverPicker.Style = (Style)Application.Current.Resources["FormPickerStyle"];
                // Picker.SelectedItem binds two-way by default, so a selection writes back to
                // SelectedUserApprover.
                approverPicker.SetBinding(Picker.SelectedItemProperty, nameof(UserDefineGroupApprover.SelectedUserApprover));
                layout.Children.Add(approverPicker);

                var itemView = new HRCreateItemView();
                itemView.SetBinding(HRCreateItemView.ItemTitleProperty, nameof(UserDefineGroupApprover.Title));
                itemView.SetValue(HRCreateItemView.ItemImageSourceProperty, ImageSource.FromFile("ic_user_2.png"));
                itemView.SetValue(HRCreateItemView.IsRequiredProperty, true);
                itemView.SetValue(HRCreateItemView.IsPickerProperty, true);
                // This nested path follows the picker's selection and shows the chosen approver's
                // Name.
                itemView.SetBinding(HRCreateItemView.LabelValueProperty, "SelectedUserApprover.Name");

                var tapGesture = new TapGestureRecognizer();
                tapGesture.Tapped += OnSelectApprovers;
                // Passing this row's picker lets the shared handler tell which group was tapped.
                tapGesture.CommandParameter = approverPicker;
                itemView.GestureRecognizers.Add(tapGesture);
                layout.Children.Add(itemView);

                return layout;
            });
        }
    }
}
