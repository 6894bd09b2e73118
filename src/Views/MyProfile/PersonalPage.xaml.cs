/*
 * Shows a profile's personal details, pairing read-only labels bound to ProfileModel with editors
 * bound to EditingProfileModel, and switches between them on IsEditing. Bindings are set by path
 * in the constructor and resolve only once SetBindingFromParent supplies the view model.
 */
using DaltaLio.ViewModels.General.MyProfile;
using Xamarin.CommunityToolkit.Converters;
using Xamarin.Forms;

namespace DaltaLio.Views.MyProfile {
  public partial class PersonalPage : Frame {
    public PersonalPage() {
      InitializeComponent();
      InitializePersonalBindings();
      stack_personal.Children.Add(CreatePersonalDetailsSection());
      stack_personal.Children.Add(CreatePersonalInformationFields());
    }

    public void SetBindingFromParent(MyProfilePageViewModel viewModel) {
      // Every path string in InitializePersonalBindings resolves against this context; until it is
      // set the bindings have no source.
      BindingContext = viewModel;
    }

    void InitializePersonalBindings() {
      // One converter serves all inverted visibility bindings, so each label hides exactly when
      // its paired editor shows.
      var invertedBool = new InvertedBoolConverter();

      // Full name and first name get no visibility binding, so they stay shown in both modes.
      label_fullname.SetBinding(Label.TextProperty, "ProfileModel.PersonalInformation.FullName");

      label_famname.SetBinding(Label.TextProperty, "ProfileModel.PersonalInformation.FamilyName");
      label_famname.SetBinding(VisualElement.IsVisibleProperty, "IsEditing", converter: invertedBool);
      label_edit_famname.SetBinding(Entry.TextProperty, "EditingProfileModel.PersonalInformation.FamilyName");
      label_edit_famname.SetBinding(VisualElement.IsVisibleProperty, "IsEditing");

      label_fname.SetBinding(Label.TextProperty, "ProfileModel.PersonalInformation.FirstName");

      label_dob.SetBinding(Label.TextProperty, "ProfileModel.PersonalInformation.DateOfBirth");
      label_dob.SetBinding(VisualElement.IsVisibleProperty, "IsEditing", converter: invertedBool);
      label_edit_dob.SetBinding(DatePicker.DateProperty, "EditingProfileModel.PersonalInformation.DateOfBirth");
      label_edit_dob.SetBinding(VisualElement.IsVisibleProperty, "IsEditing");

      label_gender.SetBinding(Label.TextProperty, "ProfileModel.PersonalInformation.Gender");
      label_gender.SetBinding(VisualElement.IsVisibleProperty, "IsEditing", converter: invertedBool);
      GenderPicker.SetBinding(Picker.ItemsSourceProperty, "Genders");
      GenderPicker.SetBinding(Picker.SelectedItemProperty, "SelectedGenderType");
      GenderPicker.SetBinding(VisualElement.IsVisibleProperty, "IsEditing");

      // Religion's label hides while editing, yet no editor is bound for it here.
      label_religion.SetBinding(Label.TextProperty, "ProfileModel.PersonalInformation.Religion");
      label_religion.SetBinding(VisualElement.IsVisibleProperty, "IsEditing", converter: invertedBool);
    }
  }
}
