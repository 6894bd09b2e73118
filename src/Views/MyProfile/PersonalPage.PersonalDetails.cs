/*
 * Builds the personal-details part of the profile view as a vertical stack of controls. Each
 * control binds by path to the inherited binding context, which must expose IsEditing, the lookup
 * lists, the Selected* properties, ProfileModel and EditingProfileModel. IsEditing switches
 * between two modes: labels showing stored ProfileModel values appear when it is false, and
 * pickers and entries appear when it is true. Picker choices go to separate Selected* properties
 * and address edits go to EditingProfileModel rather than into ProfileModel.
 */
namespace DaltaLio.Views.MyProfile
{
    using DaltaLio.ViewModels.General.MyProfile;
    using Xamarin.CommunityToolkit.Converters;
    using Xamarin.Forms;

    public partial class PersonalPage : Frame
    {
        private View CreatePersonalDetailsSection()
        {
            // One converter instance is shared by every label that must hide during editing. It
            // turns IsEditing true into IsVisible false, so such a label and its matching input
            // are never shown at the same time.
            var invertedBool = new InvertedBoolConverter();

            // Each item in Religions is displayed through its Name property. Picker.SelectedItem
            // binds two-way by default, so picking an item writes it back to SelectedReligionType.
            var religionPicker = new Picker { ItemDisplayBinding = new Binding("Name") };
            religionPicker.SetBinding(VisualElement.IsVisibleProperty, nameof(MyProfilePageViewModel.IsEditing));
            religionPicker.SetBinding(Picker.ItemsSourceProperty, nameof(MyProfilePageViewModel.Religions));
            religionPicker.SetBinding(Picker.SelectedItemProperty, nameof(MyProfilePageViewModel.SelectedReligionType));

            var idNumberEntry = new Entry();
            idNumberEntry.SetBinding(VisualElement.IsEnabledProperty, nameof(MyProfilePageViewModel.IsEditing));
            // This entry is disabled rather than hidden outside edit mode. Its text binds to
            // ProfileModel instead of EditingProfileModel, so any edit goes directly to the stored
            // profile path, unlike the address entries.
            idNumberEntry.SetBinding(Entry.TextProperty, "ProfileModel.PersonalInformation.IdNumber");

            var nationalityLabel = new Label();
            nationalityLabel.SetBinding(Label.TextProperty, "ProfileModel.PersonalInformation.Nationality");

            var nationalityPicker = new Picker { ItemDisplayBinding = new Binding("Name") };
            nationalityPicker.SetBinding(VisualElement.IsVisibleProperty, nameof(MyProfilePageViewModel.IsEditing));
            nationalityPicker.SetBinding(Picker.ItemsSourceProperty, nameof(MyProfilePageViewModel.Nationalities));
            nationalityPicker.SetBinding(Picker.SelectedItemProperty, nameof(MyProfilePageViewModel.SelectedNationalityType));

            var bloodGroupLabel = new Label();
            bloodGroupLabel.SetBinding(VisualElement.IsVisibleProperty, nameof(MyProfilePageViewModel.IsEditing), converter: invertedBool);
            bloodGroupLabel.SetBinding(Label.TextProperty, "ProfileModel.PersonalInformation.BloodGroup");

            var bloodGroupPicker = new Picker { ItemDisplayBinding = new Binding("Name") };
            bloodGroupPicker.SetBinding(VisualElement.IsVisibleProperty, nameof(MyProfilePageViewModel.IsEditing));
            bloodGroupPicker.SetBinding(Picker.ItemsSourceProperty, nameof(MyProfilePageViewModel.BloodTypes));
            bloodGroupPicker.SetBinding(Picker.SelectedItemProperty, nameof(MyProfilePageViewModel.SelectedBloodGroupType));

            var correspondenceAddressLabel = new Label();
            correspondenceAddressLabel.SetBinding(VisualElement.IsVisibleProperty, nameof(MyProfilePageViewModel.IsEditing), converter: invertedBool);
            correspondenceAddressLabel.SetBinding(Label.TextProperty, "ProfileModel.PersonalInformation.CorrespondenceAddress");

            var correspondenceAddressEntry = new Entry();
            correspondenceAddressEntry.SetBinding(VisualElement.IsVisibleProperty, nameof(MyProfilePageViewModel.IsEditing));
            // Entry.Text binds two-way by default, so typed text lands in EditingProfileModel. The
            // ProfileModel value shown by the label above stays untouched while editing.
            correspondenceAddressEntry.SetBinding(Entry.TextProperty, "EditingProfileModel.PersonalInformation.CorrespondenceAddress");

            var permanentAddressLabel = new Label();
            permanentAddressLabel.SetBinding(VisualElement.IsVisibleProperty, nameof(MyProfilePageViewModel.IsEditing), converter: invertedBool);
            permanentAddressLabel.SetBinding(Label.TextProperty, "ProfileModel.PersonalInformation.PermanentAddress");

            var permanentAddressEntry = new Entry();
            permanentAddressEntry.SetBinding(VisualElement.IsVisibleProperty, nameof(MyProfilePageViewModel.IsEditing));
            permanentAddressEntry.SetBinding(Entry.TextProperty, "EditingProfileModel.PersonalInformation.PermanentAddress");

            var contactNumberLabel = new Label();
            contactNumberLabel.SetBinding(VisualElement.IsVisibleProperty, nameof(MyProfilePageViewModel.IsEditing), converter: invertedBool);
            contactNumberLabel.SetBinding(Label.TextProperty, "ProfileModel.PersonalInformation.PersonalContactNumber");

            // Children render top to bottom in this order. Where a label and an input cover the
            // same field, the label sits directly above its input.
            return new StackLayout
            {
                Children =
                {
                    religionPicker,
                    idNumberEntry,
                    nationalityLabel,
                    nationalityPicker,
                    bloodGroupLabel,
                    bloodGroupPicker,
                    correspondenceAddressLabel,
                    correspondenceAddressEntry,
                    permanentAddressLabel,
                    permanentAddressEntry,
                    contactNumberLabel
                }
            };
        }
    }
}
