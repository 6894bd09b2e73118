/*
 * Backs a profile page: it loads the signed-in employee's profile and update status, fills the
 * dropdown lists, and toggles between viewing and editing through a single command. The
 * constructor fills the relation list and starts two loads that run independently and are not
 * awaited: one for the profile and one for the dropdowns. Editing reads from ProfileModel into
 * EditingProfileModel, and the dropdown selections write their CategoryName back into it. Saving
 * builds a request from EditingProfileModel, sends any new image first and then the profile.
 * Results go to the view through the SubmitActions callback.
 */
using DaltaLio.Helpers;
using DaltaLio.Models.General.MyProfile;
using DaltaLio.Models.General.Workforce;
using DaltaLio.Repository;
using DaltaLio.Repository.General;
using DaltaLio.ViewModels.Common;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Xamarin.Forms;

namespace DaltaLio.ViewModels.General.MyProfile
{
    public class MyProfilePageViewModel:BaseViewModel
    {
        /// <summary>
        /// Supplies the profile, status, lookup-list and update calls used across the load and save
        /// paths.
        /// </summary>
        ProfileRepository profileRepository;
        UpdateProfileModel _updateProfileStatus;
        bool _showUpdateStatus;
        /// <summary>
        /// Holds the status returned by GetUpdateProfileStatus; LoadProfileDetails assigns it and
        /// then sets ShowUpdateStatus from it.
        /// </summary>
        public UpdateProfileModel UpdateProfileStatus
        {
            get
            {
                return _updateProfileStatus;
            }
            set
            {
                SetProperty(ref _updateProfileStatus, value);
            }
        }
        /// <summary>
        /// Set only in LoadProfileDetails. It is false when the status is null and true when the
        /// status button text is anything other than "", which includes a null text.
        /// </summary>
        public bool ShowUpdateStatus
        {
            get
            {
                return _showUpdateStatus;
            }
            set
            {
                SetProperty(ref _showUpdateStatus, value);
            }
        }
        /// <summary>
        /// Holds the profile as last loaded from the server. SetupEditingData and
        /// SetupEditingDropdowns read their starting values from it.
        /// </summary>
        ProfileModel profileModel;
       public ProfileModel ProfileModel
        {
            get
            {
                return profileModel;
            }
            set
            {
                SetProperty(ref profileModel, value);
            }
        }
        /// <summary>
        /// Holds the model the edit form binds to. The selection setters and GetProfileRequestDto
        /// read from or write to it, so it must be set by SetupEditingData before any of them run.
        /// </summary>
        ProfileModel _editingProfileModel;
        public ProfileModel EditingProfileModel
        {
            get
            {
                return _editingProfileModel;
            }
            set
            {
                SetProperty(ref _editingProfileModel, value);
            }
        }
        /// <summary>
        /// Replaced only when the loaded profile has a photo, so a profile without one leaves the
        /// earlier image in place.
        /// </summary>
        byte[] _profileImage;
        public byte[] ProfileImage
        {
            get
            {
                return _profileImage;
            }
            set
            {
                SetProperty(ref _profileImage, value);
            }
        }
        /// <summary>
        /// Holds a newly picked image. OnSaveProfile uploads it only when it is non-null.
        /// </summary>
        byte[] _editingProfileImage;
        public byte[] EditingProfileImage
        {
            get
            {
                return _editingProfileImage;
            }
            set
            {
                SetProperty(ref _editingProfileImage, value);
            }
        }
        /// <summary>
        /// Tells the view which mode it is in. OnUpdateProfile uses it to decide between opening
        /// the editor and saving.
        /// </summary>
        bool isEditing;
        public bool IsEditing
        {
            get
            {
                return isEditing;
            }
            set
            {
                SetProperty(ref isEditing, value);
            }
        }

        string _editButtonTitle;
        /// <summary>
        /// Unlike the SetProperty-based properties, this setter raises a change on every
        /// assignment, even when the value is the same.
        /// </summary>
        public string EditButtonTitle
        {
            get
            {
                return _editButtonTitle;
            }
            set
            {
                _editButtonTitle = value;
                OnPropertyChanged();
            }
        }
        /// <summary>
        /// Fixed list of choices that the constructor copies into Relations. The emergency
        /// relationship is stored as the string itself, not as a lookup model.
        /// </summary>
        public string[] RelationTypes = new string[] { "Spouse", "Siblings", "Parent", "Partner", "Uncle", "Auntie", "Cousin", "Grandparent", "Child", "Grandchildren" };
        #region Dropdown Lists
        /// <summary>
        /// These collections are created once in the constructor and filled in place by
        /// LoadDropdownData. The setters exist so that a replacement collection still notifies the
        /// view.
        /// </summary>
        ObservableCollection<ReligionModel> _religions;
        ObservableCollection<GenderModel> _genders;
        ObservableCollection<RaceModel> _races;
        ObservableCollection<MaritalStatusModel> _maritalStatuses;
        ObservableCollection<NationalityModel> _nationalities;
        ObservableCollection<CountryModel> _countries;
        ObservableCollection<BloodTypeModel> _bloodTypes;
        ObservableCollection<DisabilityModel> _disabilities;
        ObservableCollection<string> _relations;
        public ObservableCollection<ReligionModel> Religions
        {
            get
            {
                return _religions;
            }
            set
            {
                _religions = value;
                OnPropertyChanged();
            }
        }
        public ObservableCollection<GenderModel> Genders 
        {
            get
            {
                return _genders;
            }
            set
            {
                _genders = value;
                OnPropertyChanged();
            }
        }
        public ObservableCollection<RaceModel> Races
        {
            get
            {
                return _races;
            }
            set
            {
                _races = value;
                OnPropertyChanged();
            }
        }
        public ObservableCollection<MaritalStatusModel> MaritalStatuses
        {
            get
            {
                return _maritalStatuses;
            }
            set
            {
                _maritalStatuses = value;
                OnPropertyChanged();
            }
        }
        public ObservableCollection<NationalityModel> Nationalities
        {
            get
            {
                return _nationalities;
            }
            set
            {
                _nationalities = value;
                OnPropertyChanged();
            }
        }
        public ObservableCollection<CountryModel> Countries
        {
            get
            {
                return _countries;
            }
            set
            {
                _countries = value;
                OnPropertyChanged();
            }
        }
        public ObservableCollection<BloodTypeModel> BloodTypes
        {
            get
            {
                return _bloodTypes;
            }
            set
            {
                _bloodTypes = value;
                OnPropertyChanged();
            }
        }
        public ObservableCollection<DisabilityModel> Disabilities
        {
            get
            {
                return _disabilities;
            }
            set
            {
                _disabilities = value;
                OnPropertyChanged();
            }
        }
        public ObservableCollection<string> Relations
        {
            get
            {
                return _relations;
            }
            set
            {
                _relations = value;
                OnPropertyChanged();
            }
        }
        /// <summary>
        /// Every selection setter below ignores null and unchanged values. A null from a failed
        /// lookup therefore keeps the previous selection instead of clearing it. A non-null value
        /// is copied into EditingProfileModel, which must already exist.
        /// </summary>
        string _selectedRelationType;
        public string SelectedRelationType
        {
            get
            {
                return _selectedRelationType;
            }
            set
            {
                if (_selectedRelationType != value)
                {
                    if (value != null)
                    {
                        _selectedRelationType = value;
                        EditingProfileModel.EmergencyInformation.Relationship = _selectedRelationType;
                        OnPropertyChanged();
                    }
                }
            }
        }
        /// <summary>
        /// Writes the choice's CategoryName into the editing model. SetupEditingDropdowns finds the
        /// choice by Name, so the two fields can differ.
        /// </summary>
        ReligionModel _selectedReligionType;
        public ReligionModel SelectedReligionType
        {
            get
            {
                return _selectedReligionType;
            }
            set
            {
                if (_selectedReligionType != value)
                {
                    if (value != null)
                    {
                        _selectedReligionType = value;
                        EditingProfileModel.PersonalInformation.Religion = _selectedReligionType.CategoryName;
                        OnPropertyChanged();
                    }
                }
            }
        }
        MaritalStatusModel _selectedMaritalType;
        public MaritalStatusModel SelectedMaritalType
        {
            get
            {
                return _selectedMaritalType;
            }
            set
            {
                if (_selectedMaritalType != value)
                {
                    if (value != null)
                    {
                        _selectedMaritalType = value;
                        EditingProfileModel.PersonalInformation.MaritalStatus = _selectedMaritalType.CategoryName;
                        OnPropertyChanged();
                    }
                }
            }
        }
        NationalityModel _selectedNationalityType;
        public NationalityModel SelectedNationalityType
        {
            get
            {
                return _selectedNationalityType;
            }
            set
            {
                if (_selectedNationalityType != value)
                {
                    if (value != null)
                    {
                        _selectedNationalityType = value;
                        EditingProfileModel.PersonalInformation.Nationality = _selectedNationalityType.CategoryName;
                        OnPropertyChanged();
                    }
                    
                }
            }
        }
        BloodTypeModel _selectedBloodGroupType;
        public BloodTypeModel SelectedBloodGroupType
        {
            get
            {
                return _selectedBloodGroupType;
            }
            set
            {
                if (_selectedBloodGroupType != value)
                {
                    if (value != null)
                    {
                        _selectedBloodGroupType = value;
                        EditingProfileModel.PersonalInformation.BloodGroup = _selectedBloodGroupType.CategoryName;
                        OnPropertyChanged();
                    }
                    
                }
            }
        }
        DisabilityModel _selectedDisabilityType;
        public DisabilityModel SelectedDisablityType
        {
            get
            {
                return _selectedDisabilityType;
            }
            set
            {
                if (_selectedDisabilityType != value)
                {
                    if (value != null)
                    {
                        _selectedDisabilityType = value;
                        EditingProfileModel.PersonalInformation.Disability = _selectedDisabilityType.CategoryName;
                        OnPropertyChanged();
                    }
                    
                }
            }
        }
        GenderModel _selectedGenderType;
        public GenderModel SelectedGenderType
        {
            get
            {
                return _selectedGenderType;
            }
            set
            {
                if (_selectedGenderType != value)
                {
                    if (value != null)
                    {
                        _selectedGenderType = value;
                        EditingProfileModel.PersonalInformation.Gender = _selectedGenderType.CategoryName;
                        OnPropertyChanged();
                    }
                    
                }
            }
        }
        RaceModel _selectedRaceType;
        public RaceModel SelectedRaceType
        {
            get
            {
                return _selectedRaceType;
            }
            set
            {
                if (_selectedRaceType != value)
                {
                    if (value != null)
                    {
                        _selectedRaceType = value;
                        EditingProfileModel.PersonalInformation.Race = _selectedRaceType.CategoryName;
                        OnPropertyChanged();
                    }
                    
                }
            }
        }
        /// <summary>
        /// Only records the selection. Unlike the other selection setters, it writes nothing into
        /// EditingProfileModel.
        /// </summary>
        CountryModel _selectedCountryType;
        public CountryModel SelectedCountryType
        {
            get
            {
                return _selectedCountryType;
            }
            set
            {
                if (_selectedCountryType != value)
                {
                    if (value != null)
                    {
                        _selectedCountryType = value;
                        OnPropertyChanged();
                    }
                    
                }
            }
        }
        #endregion

        /// <summary>
        /// Callbacks the view assigns to receive loading, success and error results. SubmitActions
        /// is invoked unconditionally during a save, so it has to be set before
        /// UpdateProfileCommand runs.
        /// </summary>
        public Action<RestApiClient.ResourceClient<object>> GetDataActions; 
        public Action<RestApiClient.ResourceClient<object>> SubmitActions;
        public Action<RestApiClient.ResourceClient<object>> OnItemSourceChange;
        public ICommand LoadItemCommand { get; }
        /// <summary>
        /// Each read of this property builds a new Command around OnUpdateProfile.
        /// </summary>
        public ICommand UpdateProfileCommand
        {
            get {
                return new Xamarin.Forms.Command(OnUpdateProfile);
            }
        }
        AuthRepository authRepository;
        /// <summary>
        /// Both loads below are async void and start without being awaited. The profile and the
        /// dropdown lists therefore arrive in no set order, and their exceptions are handled inside
        /// each method.
        /// </summary>
        public MyProfilePageViewModel()
        {
            LoadItemCommand = new Xamarin.Forms.Command(LoadProfileDetails);
            profileRepository = new ProfileRepository();
            authRepository = new AuthRepository();
            EditButtonTitle = "Edit";
            Religions = new ObservableCollection<ReligionModel>();
            Genders = new ObservableCollection<GenderModel>();
            Races = new ObservableCollection<RaceModel>();
            MaritalStatuses = new ObservableCollection<MaritalStatusModel>();
            Nationalities = new ObservableCollection<NationalityModel>();
            Countries = new ObservableCollection<CountryModel>();
            BloodTypes = new ObservableCollection<BloodTypeModel>();
            Disabilities = new ObservableCollection<DisabilityModel>();
            Relations = new ObservableCollection<string>();
            // Copies the fixed relation names so the emergency-relationship picker has its items
            // before any server data arrives.
            foreach (var item in RelationTypes)
            {
                Relations.Add(item);
            }
            LoadProfileDetails();
            LoadDropdownData();
        }
        /// <summary>
        /// Serves as the single toggle behind the Edit/Save button. In edit mode it saves.
        /// Otherwise it prepares the editor and switches the title to "Save", provided a profile
        /// has been loaded.
        /// </summary>
        void OnUpdateProfile()
        {
            if (IsEditing)
            {
                // OnSaveProfile is async void, so it returns at its first await. The title goes
                // back to "Edit" before the server replies, while IsEditing stays true until the
                // reply is handled.
                OnSaveProfile();
                EditButtonTitle = "Edit";
            }
            else
            {
                // Without a loaded profile there is nothing to copy into the editor, so the mode
                // does not change.
                if (ProfileModel == null)
                    return;
                SetupEditingData();
                IsEditing = true;
                EditButtonTitle = "Save";
            }

        }
        /// <summary>
        /// Reports Loading, skips the call if a save is already running, and uploads a new image
        /// before the profile fields. On success it leaves edit mode. On failure it also reloads
        /// the profile so the page shows the server's values again.
        /// </summary>
        async void OnSaveProfile()
        {
            SubmitActions(RestApiClient.ResourceClient<object>.Loading());
            // The request is built before the busy check, so every field it reads from
            // EditingProfileModel must be present even when the save is then skipped.
            var requestDto = GetProfileRequestDto();
            if (IsBusy)
                return;
            IsBusy = true;
            try
            {
                // A failed image upload reports an error, but the profile request below is still
                // sent. A successful one also passes the bytes to
                // authRepository.UpdateEmployeeImage.
                if(EditingProfileImage != null)
                {
                    var item = await profileRepository.UpdateProfileImage(EditingProfileImage);
                    if (item.Success)
                    {
                        await authRepository.UpdateEmployeeImage(EditingProfileImage);
                    }
                    else
                    {
                        SubmitActions(RestApiClient.ResourceClient<object>.Error(item.Message));
                    }
                }
                var response = await profileRepository.UpdateProfile(requestDto);
                if (response.Success)
                {
                    SubmitActions(RestApiClient.ResourceClient<object>.Success(response.Data, response.Message));
                    IsEditing = false;
                }
                else
                {
                    SubmitActions(RestApiClient.ResourceClient<object>.Error(response.Message));
                    IsEditing = false;
                    // Reloading replaces ProfileModel with the server copy, which discards the
                    // edits.
                    LoadProfileDetails();
                }
            }
            catch(Exception exe)
            {
                
                // After an exception IsEditing stays true, so the form remains open for another
                // try.
                SubmitActions(RestApiClient.ResourceClient<object>.Error(exe.Message));
            }
            // This line sits after the catch, and every exception in the try is caught, so the
            // busy flag is cleared on each path that passed the guard.
            IsBusy = false;
        }
        /// <summary>
        /// Maps the editing model into the update request. The property names differ:
        /// CorrespondenceAddress becomes CorrespondAddress, the contact numbers lose "Number", and
        /// EmergencyContactPerson becomes EmergencyContact. Gender, Race and the country selection
        /// are set during editing but are not part of this request.
        /// </summary>
        ProfileModelDto GetProfileRequestDto()
        {
            return new ProfileModelDto
            {
                FamilyName = EditingProfileModel.PersonalInformation.FamilyName,
                DateOfBirth=EditingProfileModel.PersonalInformation.DateOfBirth,
                Religion = EditingProfileModel.PersonalInformation.Religion,
                MaritalStatus = EditingProfileModel.PersonalInformation.MaritalStatus,
                Nationality = EditingProfileModel.PersonalInformation.Nationality,
                BloodGroup = EditingProfileModel.PersonalInformation.BloodGroup,
                Disability = EditingProfileModel.PersonalInformation.Disability,
                CorrespondAddress = EditingProfileModel.PersonalInformation.CorrespondenceAddress,
                PermanentAddress = EditingProfileModel.PersonalInformation.PermanentAddress,
                PersonalContact = EditingProfileModel.PersonalInformation.PersonalContactNumber,
                HomeContact = EditingProfileModel.PersonalInformation.HomeContactNumber,
                Facimile = EditingProfileModel.PersonalInformation.Facimile,
                PersonalEmail = EditingProfileModel.PersonalInformation.PersonalEmail,
                EmergencyContact = EditingProfileModel.EmergencyInformation.EmergencyContactPerson,
                EmergencyContactNo = EditingProfileModel.EmergencyInformation.EmergencyContactNumber,
                Relationship = EditingProfileModel.EmergencyInformation.Relationship
            };
        }

        /// <summary>
        /// Fetches the profile and then the update status, one after the other. It sets
        /// IsRefreshing around the work so the page's refresh indicator tracks it.
        /// </summary>
        public async void LoadProfileDetails()
        {
            IsRefreshing = true;
            try
            {
                // An empty model is assigned while the request is pending, so bindings see a
                // non-null profile during the wait.
                ProfileModel = new ProfileModel();
                var response = await profileRepository.GetEmployeeProfileDetails();
                ProfileModel = response.Data;
                // If the response has no data or no personal information, this access throws. The
                // catch then leaves ProfileModel holding whatever response.Data was, and the
                // status is not fetched.
                if (ProfileModel.PersonalInformation.ProfilePhoto != null)
                {
                    ProfileImage = ProfileModel.PersonalInformation.ProfilePhoto;
                }
                var updateStatus = await profileRepository.GetUpdateProfileStatus();
                UpdateProfileStatus = new UpdateProfileModel();
                UpdateProfileStatus = updateStatus.Data;
                // Example: a status whose button text is "Update" gives true, text "" gives false,
                // and a missing status gives false.
                ShowUpdateStatus = UpdateProfileStatus != null ? UpdateProfileStatus.UpdateProfileStatusButton!="" : false;
            }
            catch (Exception exe)
            {
                Console.WriteLine(exe);
                // The finally block also clears this flag, so the refresh indicator stops on both
                // the success and failure paths.
                IsRefreshing = false;
            }
            finally
            {
                IsRefreshing = false;
            }
        }

        /// <summary>
        /// Loads the eight lookup lists one after another, with IsFetching set around the work. A
        /// null response skips only that list. An exception stops the remaining lists and is
        /// swallowed.
        /// </summary>
        public async void LoadDropdownData()
        {
            IsFetching = true;
            try
            {
                var religionResponse= await profileRepository.GetReligionList();
                if (religionResponse != null)
                {
                    // AddRange appends to the existing items. Calling this method twice would list
                    // each entry twice, because nothing clears the collections first.
                    Religions.AddRange(religionResponse.Data);
                }
                var genderResponse = await profileRepository.GetGenderList();
                if (genderResponse != null)
                {
                    Genders.AddRange(genderResponse.Data);
                }
                var raceResponse = await profileRepository.GetRaceList();
                if (raceResponse != null)
                {
                    Races.AddRange(raceResponse.Data);
                }
                var maritalStatusResponse = await profileRepository.GetMaritalStatusList();
                if (maritalStatusResponse != null)
                {
                    MaritalStatuses.AddRange(maritalStatusResponse.Data);
                }
                var nationalityResponse = await profileRepository.GetNationalityList();
                if (nationalityResponse != null)
                {
                    Nationalities.AddRange(nationalityResponse.Data);
                }
                var countryResponse = await profileRepository.GetCountryList();
                if (countryResponse != null)
                {
                    Countries.AddRange(countryResponse.Data);
                }
                var bloodTypeResponse = await profileRepository.GetBloodTypeList();
                if (bloodTypeResponse != null)
                {
                    BloodTypes.AddRange(bloodTypeResponse.Data);
                }
                var disabilityResponse = await profileRepository.GetDisabilityList();
                if (disabilityResponse != null)
                {
                    Disabilities.AddRange(disabilityResponse.Data);
                }
            }
            catch (Exception)
            {

            }
            finally
            {
                IsFetching = false;
            }
        }


        /// <summary>
        /// Prepares the editor from the loaded profile. It ensures both sections exist, picks the
        /// dropdown selections, and turns missing text values into empty strings. The order
        /// matters: the sections must exist before the selection setters write into them.
        /// </summary>
        void SetupEditingData()
        {
            // From here on, every write goes to the model held in EditingProfileModel.
            EditingProfileModel = ProfileModel;
            if (ProfileModel.PersonalInformation == null)
            {
                // Creating empty sections means the selection setters and GetProfileRequestDto can
                // dereference PersonalInformation and EmergencyInformation without a null check.
                EditingProfileModel.PersonalInformation = new ProfileModel.PersonalInformationDto();
            }
            if (ProfileModel.EmergencyInformation == null)
            {
                EditingProfileModel.EmergencyInformation = new ProfileModel.EmergencyInformationDto();
            }
            // Runs before the text clean-up. If the dropdown lists are still loading, every lookup
            // returns null and the setters keep their earlier selections.
            SetupEditingDropdowns();
            EditingProfileModel.PersonalInformation.PersonalContactNumber = CheckIfEmpty(ProfileModel.PersonalInformation.PersonalContactNumber);
            EditingProfileModel.PersonalInformation.HomeContactNumber = CheckIfEmpty(ProfileModel.PersonalInformation.HomeContactNumber);
            EditingProfileModel.PersonalInformation.Facimile = CheckIfEmpty(ProfileModel.PersonalInformation.Facimile);
            EditingProfileModel.PersonalInformation.CorrespondenceAddress = CheckIfEmpty(ProfileModel.PersonalInformation.CorrespondenceAddress);
            EditingProfileModel.PersonalInformation.PermanentAddress = CheckIfEmpty(ProfileModel.PersonalInformation.PermanentAddress);
            EditingProfileModel.PersonalInformation.PermanentAddress = CheckIfEmpty(ProfileModel.PersonalInformation.PermanentAddress);
            EditingProfileModel.EmergencyInformation.EmergencyContactNumber = CheckIfEmpty(ProfileModel.EmergencyInformation.EmergencyContactNumber) ;
            EditingProfileModel.EmergencyInformation.EmergencyContactPerson = CheckIfEmpty(ProfileModel.EmergencyInformation.EmergencyContactPerson);
            // Raised explicitly because the assignment above may not count as a change. Without
            // it, the form would not show the edited fields.
            OnPropertyChanged("EditingProfileModel");
        }
        /// <summary>
        /// Treats both null and the literal text "NULL" as empty, so the form shows a blank field.
        /// Example: "NULL" becomes "", while "0123" is returned unchanged.
        /// </summary>
        string CheckIfEmpty(string profileProperty)
        {
            if(profileProperty==null || profileProperty == "NULL")
            {
                return "";
            }
            return profileProperty;
        }
        /// <summary>
        /// Matches each stored value against the lookup list by Name, comparing case-sensitively
        /// and taking the first hit. A value with no match yields null, which the setters ignore.
        /// The relationship is matched as plain text against Relations.
        /// </summary>
        void SetupEditingDropdowns()
        {

            SelectedGenderType = Genders.Where(p => p.Name == ProfileModel.PersonalInformation.Gender).FirstOrDefault();
            SelectedRaceType = Races.Where(p => p.Name == ProfileModel.PersonalInformation.Race).FirstOrDefault();
            SelectedReligionType = Religions.Where(p => p.Name == ProfileModel.PersonalInformation.Religion).FirstOrDefault();
            SelectedMaritalType = MaritalStatuses.Where(p => p.Name == ProfileModel.PersonalInformation.MaritalStatus).FirstOrDefault();
            SelectedNationalityType = Nationalities.Where(p => p.Name == ProfileModel.PersonalInformation.Nationality).FirstOrDefault();
            SelectedBloodGroupType = BloodTypes.Where(p => p.Name == ProfileModel.PersonalInformation.BloodGroup).FirstOrDefault();
            SelectedDisablityType = Disabilities.Where(p => p.Name == ProfileModel.PersonalInformation.Disability).FirstOrDefault();
            SelectedCountryType = Countries.Where(p => p.Name == ProfileModel.PersonalInformation.CountryOfOrigin).FirstOrDefault();
            SelectedRelationType = Relations.Where(p => p == ProfileModel.EmergencyInformation.Relationship).FirstOrDefault();

        }
    }
}
