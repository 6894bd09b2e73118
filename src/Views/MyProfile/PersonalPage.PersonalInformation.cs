/*
 * Builds the personal information section in code as a vertical stack of bound controls. Each
 * field shows a label bound to a ProfileModel path; editable fields also get an Entry bound to the
 * matching EditingProfileModel path, and the IsEditing value decides which of the two is visible.
 * All paths resolve against the binding context that the returned view inherits.
 */
namespace DaltaLio.Views.MyProfile
{
    using Xamarin.CommunityToolkit.Converters;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PersonalPage : Frame
    {
        #region Layout

        /// <summary>
        /// A single shared converter instance makes a label visible exactly when IsEditing is
        /// false.
        /// </summary>
        private static readonly IValueConverter InvertedBool = new InvertedBoolConverter();

        private View CreatePersonalInformationFields()
        {
            var layout = new StackLayout();

            AddEditableField(layout,
                "ProfileModel.PersonalInformation.PersonalContactNumber",
                "EditingProfileModel.PersonalInformation.PersonalContactNumber");
            AddEditableField(layout,
                "ProfileModel.PersonalInformation.Facimile",
                "EditingProfileModel.PersonalInformation.Facimile");
            AddEditableField(layout,
                "ProfileModel.PersonalInformation.PersonalEmail",
                "EditingProfileModel.PersonalInformation.PersonalEmail");

            // These three labels get no visibility binding, so they stay visible in both modes.
            AddReadOnlyField(layout, "ProfileModel.EmploymentInformation.EmployeeId");
            AddReadOnlyField(layout, "ProfileModel.PersonalInformation.LastName");
            AddReadOnlyField(layout, "ProfileModel.PersonalInformation.Age");

            var raceLabel = AddReadOnlyField(layout, "ProfileModel.PersonalInformation.Race");
            raceLabel.SetBinding(VisualElement.IsVisibleProperty, "IsEditing", converter: InvertedBool);

            // Items are shown by their Name property. The chosen item goes to SelectedRaceType,
            // not to the Race path that the label displays.
            var racePicker = new Picker { ItemDisplayBinding = new Binding("Name") };
            racePicker.SetBinding(Picker.ItemsSourceProperty, "Races");
            racePicker.SetBinding(Picker.SelectedItemProperty, "SelectedRaceType");
            racePicker.SetBinding(VisualElement.IsVisibleProperty, "IsEditing");
            layout.Children.Add(racePicker);

            // Marital status is hidden while editing and has no editor, so it disappears from the
            // form in edit mode.
            var maritalStatusLabel = AddReadOnlyField(layout, "ProfileModel.PersonalInformation.MaritalStatus");
            maritalStatusLabel.SetBinding(VisualElement.IsVisibleProperty, "IsEditing", converter: InvertedBool);

            return layout;
        }

        private static void AddEditableField(StackLayout layout, string displayPath, string editingPath)
        {
            // The label is added before the entry, so the read-only value sits directly above its
            // editor.
            var label = AddReadOnlyField(layout, displayPath);
            label.SetBinding(VisualElement.IsVisibleProperty, "IsEditing", converter: InvertedBool);

            var entry = new Entry();
            entry.SetBinding(Entry.TextProperty, editingPath);
            entry.SetBinding(VisualElement.IsVisibleProperty, "IsEditing");
            layout.Children.Add(entry);
        }

        private static Label AddReadOnlyField(StackLayout layout, string displayPath)
        {
            var label = new Label();
            label.SetBinding(Label.TextProperty, displayPath);
            layout.Children.Add(label);
            return label;
        }

        #endregion
    }
}
