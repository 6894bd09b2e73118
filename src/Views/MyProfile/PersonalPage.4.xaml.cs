/*
 * Builds a personal-information form in code and runs its edit-and-save cycle through a
 * MyProfilePageViewModel looked up in the frame's own Resources. The constructor installs a
 * StackLayout whose pickers and entries bind by path to the inherited BindingContext, with
 * IsEditing switching them between enabled or visible and read-only. EditingModel and Edit_Tapped
 * fill unset view-model fields with defaults, build an EditingProfileModel from the current user
 * when no profile is loaded, switch the page into editing with a "Save" title, and install an
 * UpdateProfileCommand. That command copies the selections into EditingProfileModel, sends it with
 * PUT, and on success makes it the shown profile and leaves edit mode.
 */
using System;
using System.Net.Http;
using DaltaLio.Models.Enums;
using DaltaLio.Models.General.Login;
using DaltaLio.Models.General.MyProfile;
using DaltaLio.Models.General.User;
using DaltaLio.Models.General.Workforce;
using DaltaLio.ViewModels.General.MyProfile;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DaltaLio.Views.MyProfile
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PersonalPage : Frame
    {
        #region Constructor

        /// <summary>
        /// Builds the layout only; no BindingContext is set here, so every binding below stays
        /// unresolved until a context is supplied from outside or inherited from a parent element.
        /// </summary>
        public PersonalPage()
        {
            Content = CreateLayout();
        }

        #endregion Constructor

        #region Layout

        /// <summary>
        /// No binding names a Source, so every path resolves against the BindingContext at run
        /// time; nameof only supplies the property name as a string.
        /// </summary>
        private View CreateLayout()
        {
            var maritalPicker = new Picker();
            // Editable controls are enabled only while IsEditing is true; outside edit mode they
            // stay visible but read-only.
            maritalPicker.SetBinding(IsEnabledProperty, nameof(MyProfilePageViewModel.IsEditing));
            maritalPicker.SetBinding(Picker.ItemsSourceProperty, nameof(MyProfilePageViewModel.MaritalStatuses));
            maritalPicker.SetBinding(Picker.SelectedItemProperty, nameof(MyProfilePageViewModel.SelectedMaritalType));

            var passportEntry = new Entry();
            passportEntry.SetBinding(IsEnabledProperty, nameof(MyProfilePageViewModel.IsEditing));
            // Entry.Text binds two-way by default, so typing writes back into
            // ProfileModel.PersonalInformation.PassportNumber.
            passportEntry.SetBinding(Entry.TextProperty, "ProfileModel.PersonalInformation.PassportNumber");

            var countryOfOriginLabel = new Label();
            // Display-only view of the loaded profile's country; the picker below holds the
            // editable choice.
            countryOfOriginLabel.SetBinding(Label.TextProperty, "ProfileModel.PersonalInformation.CountryOfOrigin");

            var countryPicker = new Picker();
            countryPicker.SetBinding(IsEnabledProperty, nameof(MyProfilePageViewModel.IsEditing));
            countryPicker.SetBinding(Picker.ItemsSourceProperty, nameof(MyProfilePageViewModel.Countries));
            countryPicker.SetBinding(Picker.SelectedItemProperty, nameof(MyProfilePageViewModel.SelectedCountryType));

            var disabilityEntry = new Entry();
            disabilityEntry.SetBinding(IsEnabledProperty, nameof(MyProfilePageViewModel.IsEditing));
            disabilityEntry.SetBinding(Entry.TextProperty, "ProfileModel.PersonalInformation.Disability");

            var disabilityPicker = new Picker();
            disabilityPicker.SetBinding(IsEnabledProperty, nameof(MyProfilePageViewModel.IsEditing));
            disabilityPicker.SetBinding(Picker.ItemsSourceProperty, nameof(MyProfilePageViewModel.Disabilities));
            disabilityPicker.SetBinding(Picker.SelectedItemProperty, nameof(MyProfilePageViewModel.SelectedDisablityType));

            var homeContactEntry = new Entry();
            homeContactEntry.SetBinding(IsEnabledProperty, nameof(MyProfilePageViewModel.IsEditing));
            homeContactEntry.SetBinding(Entry.TextProperty, "ProfileModel.PersonalInformation.HomeContactNumber");

            // Unlike homeContactEntry, this entry is hidden rather than disabled outside edit
            // mode, and it edits EditingProfileModel instead of ProfileModel.
            var editingHomeContactEntry = new Entry();
            editingHomeContactEntry.SetBinding(IsVisibleProperty, nameof(MyProfilePageViewModel.IsEditing));
            editingHomeContactEntry.SetBinding(Entry.TextProperty, "EditingProfileModel.PersonalInformation.HomeContactNumber");

            // The button appears only in edit mode; its title and command come from the view
            // model, and EditingModel or Edit_Tapped replace both.
            var updateButton = new Button();
            updateButton.SetBinding(IsVisibleProperty, nameof(MyProfilePageViewModel.IsEditing));
            updateButton.SetBinding(Button.TextProperty, nameof(MyProfilePageViewModel.EditButtonTitle));
            updateButton.SetBinding(Button.CommandProperty, nameof(MyProfilePageViewModel.UpdateProfileCommand));

            return new StackLayout
            {
                Children =
                {
                    maritalPicker,
                    passportEntry,
                    countryOfOriginLabel,
                    countryPicker,
                    disabilityEntry,
                    disabilityPicker,
                    homeContactEntry,
                    editingHomeContactEntry,
                    updateButton
                }
            };
        }

        #endregion Layout

        #region Methods

        /// <summary>
        /// Does nothing when the resource key is missing or holds another type; otherwise it
        /// prepares the view model for editing and leaves IsEditing true.
        /// </summary>
        public void EditingModel()
        {
            if (Resources.ContainsKey("MyProfilePageViewModel"))
            {
                if (Resources["MyProfilePageViewModel"] is MyProfilePageViewModel viemModel)
                {
                    viemModel.IsEditing = true;

                    // A null list makes the lifted comparison null > 0 false, so the block is
                    // skipped; with three statuses and no selection the first becomes selected,
                    // while an existing selection is kept.
                    if (viemModel.MaritalStatuses?.Count > 0)
                    {
                        viemModel.SelectedMaritalType ??= viemModel.MaritalStatuses[0];
                    }

                    // ??= copies from the loaded profile only while the view-model field is still
                    // null, so values kept from an earlier session win.
                    viemModel.PassportNumber ??= viemModel.ProfileModel?.PersonalInformation?.PassportNumber;
                    viemModel.CountryOfOrigin ??= viemModel.ProfileModel?.PersonalInformation?.CountryOfOrigin;


                    if (viemModel.Countries?.Count > 0)
                    {
                        viemModel.SelectedCountryType ??= viemModel.Countries[0];
                    }

                    viemModel.Disability ??= viemModel.ProfileModel?.PersonalInformation?.Disability;

                    if (viemModel.Disabilities?.Count > 0)
                    {
                        viemModel.SelectedDisablityType ??= viemModel.Disabilities[0];
                    }

                    viemModel.HomeContactNumber ??= viemModel.ProfileModel?.PersonalInformation?.HomeContactNumber;
                    // The right side runs only when ProfileModel is null; only then is
                    // EditingProfileModel replaced, and the same new object also becomes
                    // ProfileModel. The initializer runs before that assignment, so
                    // HomeContactNumber comes from the previous EditingProfileModel, if any. When
                    // a profile is already loaded, EditingProfileModel keeps whatever it held
                    // before.
                    viemModel.ProfileModel ??= viemModel.EditingProfileModel = new ProfileModel()
                    {
                        Id = Settings.CurrentUser.Id,
                        FirstName = Settings.CurrentUser.FirstName,
                        LastName = Settings.CurrentUser.LastName,
                        CompanyId = Settings.CurrentUser.CompanyId,
                        Password = Settings.CurrentUser.Password,
                        PersonalInformation = new ProfileModel.PersonalInformationDto
                        {
                            HomeContactNumber = viemModel.EditingProfileModel?.PersonalInformation?.HomeContactNumber
                        }
                    };


                    viemModel.IsEditing = true;
                    viemModel.EditButtonTitle = "Save";
                    // The lambda captures viemModel, so each run reads the view model's state at
                    // the moment of tapping, not when the command was created.
                    viemModel.UpdateProfileCommand = new Command(async () =>
                    {
                        LoadingHelper.ShowLoading("loading...");
                        // The selections are copied into EditingProfileModel before the request
                        // body is serialized from it. A missing selection leaves its id as it is.
                        if (viemModel.SelectedMaritalType != null)
                            viemModel.EditingProfileModel.PersonalInformation.MaritalStatusId =
                                viemModel.SelectedMaritalType.ID;
                        // Copied unconditionally, so a null PassportNumber in the view model is
                        // sent as null.
                        viemModel.EditingProfileModel.PersonalInformation.PassportNumber =
                            viemModel.PassportNumber;
                        if (viemModel.SelectedCountryType != null)
                            viemModel.EditingProfileModel.PersonalInformation.CountryOfOriginId =
                                viemModel.SelectedCountryType.ID;
                        if (viemModel.SelectedDisablityType != null)
                            viemModel.EditingProfileModel.PersonalInformation.DisabilityId =
                                viemModel.SelectedDisablityType.ID;
                        viemModel.EditingProfileModel.PersonalInformation.HomeContactNumber =
                            viemModel.HomeContactNumber;
                        // The body carries every field of EditingProfileModel, including the user
                        // fields set from Settings.CurrentUser when it was built here.
                        var requestString = viemModel.EditingProfileModel.ConvertJSON().ToStringContent();
                        var result = await WebHelper.PutAsync(ApiUrls.UpdateMyProfile, requestString);
                        // Edit mode is left only after a successful response. On failure the page
                        // stays in edit mode with the "Save" title, so the same command can be
                        // run again.
                        if (result.isSuccessStatusCode)
                        {
                            // From here the displayed profile and the editing model are the same
                            // object, so later changes through EditingProfileModel also change
                            // ProfileModel.
                            viemModel.ProfileModel = viemModel.EditingProfileModel;
                            viemModel.IsEditing = false;
                            viemModel.EditButtonTitle = "Edit";
                        }
                        else
                        {
                            // The response text of the failed request is shown directly as the
                            // alert message.
                            await Application.Current.MainPage.DisplayAlert("Alert", result.content, "Ok");
                        }


                        // Reached on both outcomes; on failure only after the alert is dismissed,
                        // because DisplayAlert is awaited.
                        LoadingHelper.HideLoading();
                    });

                }
            }
        }

        /// <summary>
        /// Tap handler with the same steps as EditingModel, apart from first clearing IsEditing;
        /// both leave IsEditing true and install the same kind of save command. The handler itself
        /// awaits nothing; all awaiting happens inside the command.
        /// </summary>
        async void Edit_Tapped(object sender, EventArgs e)
        {
            if (Resources.ContainsKey("MyProfilePageViewModel"))
            {
                if (Resources["MyProfilePageViewModel"] is MyProfilePageViewModel viemModel)
                {
                    // This false value is overwritten further down, so IsEditing is true when the
                    // method returns.
                    viemModel.IsEditing = false;

                    // Same defaulting as in EditingModel: an empty or null list leaves the
                    // selection untouched, otherwise a missing selection becomes the first item.
                    if (viemModel.MaritalStatuses?.Count > 0)
                    {
                        viemModel.SelectedMaritalType ??= viemModel.MaritalStatuses[0];
                    }

                    // Fields already set in the view model are kept; only null ones take the
                    // loaded profile's values.
                    viemModel.PassportNumber ??= viemModel.ProfileModel?.PersonalInformation?.PassportNumber;
                    viemModel.CountryOfOrigin ??= viemModel.ProfileModel?.PersonalInformation?.CountryOfOrigin;


                    if (viemModel.Countries?.Count > 0)
                    {
                        viemModel.SelectedCountryType ??= viemModel.Countries[0];
                    }

                    viemModel.Disability ??= viemModel.ProfileModel?.PersonalInformation?.Disability;

                    if (viemModel.Disabilities?.Count > 0)
                    {
                        viemModel.SelectedDisablityType ??= viemModel.Disabilities[0];
                    }

                    viemModel.HomeContactNumber ??= viemModel.ProfileModel?.PersonalInformation?.HomeContactNumber;
                    // As in EditingModel, a new EditingProfileModel is built only when
                    // ProfileModel is null, and it then serves as both models.
                    viemModel.ProfileModel ??= viemModel.EditingProfileModel = new ProfileModel()
                    {
                        Id = Settings.CurrentUser.Id,
                        FirstName = Settings.CurrentUser.FirstName,
                        LastName = Settings.CurrentUser.LastName,
                        CompanyId = Settings.CurrentUser.CompanyId,
                        Password = Settings.CurrentUser.Password,
                        PersonalInformation = new ProfileModel.PersonalInformationDto
                        {
                            HomeContactNumber = viemModel.EditingProfileModel?.PersonalInformation?.HomeContactNumber
                        }
                    };

                    viemModel.IsEditing = true;
                    viemModel.EditButtonTitle = "Save";
                    // Each tap creates a new command instance capturing the same view model,
                    // replacing the one the button was bound to.
                    viemModel.UpdateProfileCommand = new Command(async () =>
                    {
                        LoadingHelper.ShowLoading("loading...");
                        // Selections left null keep whatever ids EditingProfileModel already
                        // holds.
                        if (viemModel.SelectedMaritalType != null)
                            viemModel.EditingProfileModel.PersonalInformation.MaritalStatusId =
                                viemModel.SelectedMaritalType.ID;
                        viemModel.EditingProfileModel.PersonalInformation.PassportNumber =
                            viemModel.PassportNumber;
                        if (viemModel.SelectedCountryType != null)
                            viemModel.EditingProfileModel.PersonalInformation.CountryOfOriginId =
                                viemModel.SelectedCountryType.ID;
                        if (viemModel.SelectedDisablityType != null)
                            viemModel.EditingProfileModel.PersonalInformation.DisabilityId =
                                viemModel.SelectedDisablityType.ID;
                        viemModel.EditingProfileModel.PersonalInformation.HomeContactNumber =
                            viemModel.HomeContactNumber;
                        var requestString = viemModel.EditingProfileModel.ConvertJSON().ToStringContent();
                        var result = await WebHelper.PutAsync(ApiUrls.UpdateMyProfile, requestString);
                        if (result.isSuccessStatusCode)
                        {
                            // Shares one object between the shown and the editing profile, as in
                            // the save path of EditingModel, and the title returns to "Edit".
                            viemModel.ProfileModel = viemModel.EditingProfileModel;

                            viemModel.IsEditing = false;
                            viemModel.EditButtonTitle = "Edit";
                        }
                        else
                        {
                            await Application.Current.MainPage.DisplayAlert("Alert", result.content, "Ok");
                        }

                        // Runs after either branch, so the loading indicator is hidden once the
                        // response has been handled.
                        LoadingHelper.HideLoading();
                    });

                }
            }

        }

        #endregion Methods
    }
}
