/*
 * Shows one employee's profile: a header image, the name, position and avatar, three contact
 * actions, and a three-tab panel of personal, employment and emergency details. The whole view
 * tree is built in code by InitializeComponent, which also fills the tab fields through
 * CreateTab's out parameters, so the constructor must run it before any tab method touches those
 * fields. Tab taps go through SetTabsUI, which resets every tab to inactive and then activates the
 * one named by the tapped stack's ClassId. Contact taps check the network and then call the
 * matching method on an EmployeeDetailsPageViewModel binding context. Displayed data arrives only
 * through bindings on ProfileModel paths.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;
using Xamarin.CommunityToolkit.Converters;
using Xamarin.CommunityToolkit.UI.Views;
using DaltaLio.Helpers;
using DaltaLio.ViewModels.General.Workforce;
using DaltaLio.Services.Global;
using DaltaLio.Views.Items;
using DaltaLio.Views.Items.Sales;
using DaltaLio.Controls.Sales;
using DaltaLio.Controls.Buttons;

namespace DaltaLio.Views.General.Workforce
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EmployeeDetailsPage : ContentPage
    {
        /// <summary>
        /// Like the fields below, this is assigned in InitializeComponent and stays null until that
        /// runs.
        /// </summary>
        AvatarView profilePic;
        Label label_personal;
        BoxView boxview_personal;
        Label label_employment;
        BoxView boxview_employment;
        Label label_emergency;
        BoxView boxview_emergency;
        StackLayout stack_personal;
        StackLayout stack_employment;
        StackLayout stack_emergency;
        /// <summary>
        /// Single-button call bar placed in row 3 of the emergency grid. It is visible only while
        /// the binding context's IsPhoneNumberVisible is true.
        /// </summary>
        CTAButtonsView CTABtnsView;

        public EmployeeDetailsPage()
        {
            // Must run first, because it assigns the tab fields that SetTabsUIWithFirstTab
            // dereferences.
            InitializeComponent();

            SetTabBarIsVisible(this, false);
            SetTabsUIWithFirstTab(this);
        }
        void OnProfileTabTapped(object sender, System.EventArgs e)
        {
            SetTabsUI(sender);
        }

        /// <summary>
        /// Uses the page's IsBusy as a re-entry guard so repeated taps are ignored while one is in
        /// progress. IsBusy is cleared both on the offline path and after the view model call. With
        /// no network a toast is shown and the view model is not called. A binding context of any
        /// other type makes the tap do nothing.
        /// </summary>
        async void Call_Tapped(object sender, EventArgs e)
        {
            if (!IsBusy)
            {
                IsBusy = true;
                if (DataHelper.IsNetworkConnected() == false)
                {
                    // The toast is queued onto the main thread and not awaited, so IsBusy is
                    // released immediately.
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        await CrossToastPopUp.Current.ShowToastError("No internet access");
                    });

                    IsBusy = false;
                    return;
                }

                if(BindingContext is EmployeeDetailsPageViewModel vm)
                {
                    await vm.Call();
                }

                IsBusy = false;
            }
        }
        /// <summary>
        /// Same guard and network check as Call_Tapped, ending in the view model's Email.
        /// </summary>
        async void Email_Tapped(object sender, EventArgs e)
        {
            if (!IsBusy)
            {
                IsBusy = true;
                if (DataHelper.IsNetworkConnected() == false)
                {
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        await CrossToastPopUp.Current.ShowToastError("No internet access");
                    });

                    IsBusy = false;
                    return;
                }

                if (BindingContext is EmployeeDetailsPageViewModel vm)
                {
                    await vm.Email();
                }

                IsBusy = false;
            }
        }
        /// <summary>
        /// Same guard and network check as Call_Tapped, ending in the view model's Whatsapp.
        /// </summary>
        async void Whats_Tapped(object sender, EventArgs e)
        {
            if (!IsBusy)
            {
                IsBusy = true;
                if (DataHelper.IsNetworkConnected() == false)
                {
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        await CrossToastPopUp.Current.ShowToastError("No internet access");
                    });

                    IsBusy = false;
                    return;
                }

                if (BindingContext is EmployeeDetailsPageViewModel vm)
                {
                    await vm.Whatsapp();
                }

                IsBusy = false;
            }
        }

        void SetTabBarIsVisible(Page page, bool isVisible)
        {
            Shell.SetTabBarIsVisible(page, isVisible);
        }

        /// <summary>
        /// Sets the starting state: the personal panel is shown with its label and underline in
        /// AccentColor, and the other two tabs use the list colours. Light and dark values are the
        /// same resource, so switching theme does not change them.
        /// </summary>
        void SetTabsUIWithFirstTab(Page page)
        {
            stack_personal.IsVisible = true;
            boxview_personal.SetAppThemeColor ( BackgroundColorProperty, (Color)App.Current.Resources["AccentColor"], (Color)App.Current.Resources["AccentColor"]);
            label_personal.SetAppThemeColor ( Label.TextColorProperty, (Color)App.Current.Resources["AccentColor"], (Color)App.Current.Resources["AccentColor"]);
            stack_employment.IsVisible = false;
            boxview_employment.SetAppThemeColor(BackgroundColorProperty, (Color)App.Current.Resources["ListBackgroundColor"], (Color)App.Current.Resources["ListBackgroundColor"]);
            label_employment.SetAppThemeColor(Label.TextColorProperty, (Color)App.Current.Resources["ListTitleColor"], (Color)App.Current.Resources["ListTitleColor"]);
            stack_emergency.IsVisible = false;
            boxview_emergency.SetAppThemeColor(BackgroundColorProperty, (Color)App.Current.Resources["ListBackgroundColor"], (Color)App.Current.Resources["ListBackgroundColor"]);
            label_emergency.SetAppThemeColor(Label.TextColorProperty, (Color)App.Current.Resources["ListTitleColor"], (Color)App.Current.Resources["ListTitleColor"]);
        }

        /// <summary>
        /// sender is the tab StackLayout that carries the TapGestureRecognizer, so the cast holds
        /// for taps wired by CreateTab.
        /// </summary>
        void SetTabsUI(object sender)
        {
            var p = (StackLayout)sender;
            
            // Every tab is reset first so that at most one ends up active. A ClassId matching no
            // case leaves every panel hidden.
            stack_personal.IsVisible = false;
            boxview_personal.SetAppThemeColor(BackgroundColorProperty, (Color)App.Current.Resources["ListBackgroundColor"], (Color)App.Current.Resources["ListBackgroundColor"]);
            label_personal.SetAppThemeColor(Label.TextColorProperty, (Color)App.Current.Resources["ListTitleColor"], (Color)App.Current.Resources["ListTitleColor"]);
            stack_employment.IsVisible = false;
            boxview_employment.SetAppThemeColor(BackgroundColorProperty, (Color)App.Current.Resources["ListBackgroundColor"], (Color)App.Current.Resources["ListBackgroundColor"]);
            label_employment.SetAppThemeColor(Label.TextColorProperty, (Color)App.Current.Resources["ListTitleColor"], (Color)App.Current.Resources["ListTitleColor"]);
            stack_emergency.IsVisible = false;
            boxview_emergency.SetAppThemeColor(BackgroundColorProperty, (Color)App.Current.Resources["ListBackgroundColor"], (Color)App.Current.Resources["ListBackgroundColor"]);
            label_emergency.SetAppThemeColor(Label.TextColorProperty, (Color)App.Current.Resources["ListTitleColor"], (Color)App.Current.Resources["ListTitleColor"]);
            
            // CreateTab sets ClassId to "personal", "employment" or "emergency", and these must
            // match the case labels exactly.
            var value = p.ClassId.ToString();

            switch (value)
            {
                case "personal":
                    stack_personal.IsVisible = true;
                    boxview_personal.SetAppThemeColor(BackgroundColorProperty, (Color)App.Current.Resources["AccentColor"], (Color)App.Current.Resources["AccentColor"]);
                    label_personal.SetAppThemeColor(Label.TextColorProperty, (Color)App.Current.Resources["AccentColor"], (Color)App.Current.Resources["AccentColor"]);
                    break;

                case "employment":
                    stack_employment.IsVisible = true;
                    boxview_employment.SetAppThemeColor(BackgroundColorProperty, (Color)App.Current.Resources["AccentColor"], (Color)App.Current.Resources["AccentColor"]);
                    label_employment.SetAppThemeColor(Label.TextColorProperty, (Color)App.Current.Resources["AccentColor"], (Color)App.Current.Resources["AccentColor"]);
                    break;

                case "emergency":
                    stack_emergency.IsVisible = true;
                    boxview_emergency.SetAppThemeColor(BackgroundColorProperty, (Color)App.Current.Resources["AccentColor"], (Color)App.Current.Resources["AccentColor"]);
                    label_emergency.SetAppThemeColor(Label.TextColorProperty, (Color)App.Current.Resources["AccentColor"], (Color)App.Current.Resources["AccentColor"]);
                    break;
            }
        }

        /// <summary>
        /// Builds the entire page in code and assigns the label_*, boxview_*, stack_* and
        /// CTABtnsView fields. The converters are registered in Resources and also passed directly
        /// to the bindings. The avatar falls back to ic_no_user.png when the photo is null or the
        /// binding fails. The header frame and the content stack share rootGrid's single cell, so
        /// the content is drawn over the 170-high header image. Only stack_personal starts visible,
        /// and everything scrolls inside one ScrollView.
        /// </summary>
        void InitializeComponent()
        {
            var byteArrayToImageSourceConverter = new ByteArrayToImageSourceConverter();
            var nullConverter = new NullConverter();

            Resources = new ResourceDictionary
            {
                { "ByteArrayToImageSourceConverter", byteArrayToImageSourceConverter },
                { "InitialsConverter", new InitialsConverter() },
                { "NullConverter", nullConverter }
            };
            Shell.SetTabBarIsVisible(this, false);
            Title = "Employee Details";

            var headerFrame = new Frame
            {
                Padding = new Thickness(0),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Start,
                CornerRadius = 0,
                HasShadow = false,
                HeightRequest = 170,
                Content = new Image { Source = "bg_header", Aspect = Aspect.AspectFill }
            };

            var nameLabel = new Label
            {
                FontSize = 18,
                FontAttributes = FontAttributes.Bold,
                TextColor = Color.White,
                HorizontalOptions = LayoutOptions.Center,
                MaxLines = 1,
                HorizontalTextAlignment = TextAlignment.Center,
                LineBreakMode = LineBreakMode.MiddleTruncation
            };
            nameLabel.SetBinding(Label.TextProperty, new Binding("ProfileModel.PersonalInformation.FullName", converter: nullConverter));

            var positionLabel = new Label
            {
                FontSize = 15,
                TextColor = Color.White,
                FontAttributes = FontAttributes.Bold,
                HorizontalOptions = LayoutOptions.Center
            };
            positionLabel.SetBinding(Label.TextProperty, new Binding("ProfileModel.EmploymentInformation.Position", converter: nullConverter));

            profilePic = new AvatarView
            {
                Size = 125,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Aspect = Aspect.AspectFill,
                Color = Color.White
            };
            profilePic.SetBinding(AvatarView.SourceProperty, new Binding("ProfileModel.PersonalInformation.ProfilePhoto", converter: byteArrayToImageSourceConverter)
            {
                FallbackValue = "ic_no_user.png",
                TargetNullValue = "ic_no_user.png"
            });

            var avatarFrame = new Frame
            {
                HasShadow = false,
                WidthRequest = 128,
                HeightRequest = 128,
                CornerRadius = 64,
                Padding = new Thickness(0),
                BorderColor = Color.LightGray,
                Content = profilePic
            };
            Grid.SetRow(avatarFrame, 0);
            Grid.SetColumn(avatarFrame, 1);

            var avatarGrid = new Grid
            {
                Margin = new Thickness(20, 20, 20, 0),
                ColumnSpacing = 10,
                BackgroundColor = Color.Transparent,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                RowDefinitions = { new RowDefinition { Height = GridLength.Star } },
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Auto },
                    new ColumnDefinition { Width = GridLength.Auto },
                    new ColumnDefinition { Width = GridLength.Auto }
                }
            };
            avatarGrid.Children.Add(avatarFrame);

            var actionsGrid = new Grid
            {
                Margin = new Thickness(20, 10, 20, 20),
                ColumnSpacing = 10,
                BackgroundColor = Color.Transparent,
                RowDefinitions = { new RowDefinition { Height = GridLength.Star } },
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = GridLength.Star }
                }
            };
            actionsGrid.Children.Add(CreateContactAction("act_call", "Call", 0, Call_Tapped));
            actionsGrid.Children.Add(CreateContactAction("act_watshapp", "Whatsapp", 1, Whats_Tapped));
            actionsGrid.Children.Add(CreateContactAction("act_email", "Email", 2, Email_Tapped));

            var tabsStack = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Spacing = 0,
                BackgroundColor = (Color)App.Current.Resources["TabBackgroundColor"]
            };
            tabsStack.Children.Add(CreateTab("personal", "PERSONAL", Color.Black, true, out label_personal, out boxview_personal));
            tabsStack.Children.Add(CreateTab("employment", "EMPLOYMENT", Color.Gray, false, out label_employment, out boxview_employment));
            tabsStack.Children.Add(CreateTab("emergency", "EMERGENCY", Color.Gray, false, out label_emergency, out boxview_emergency));

            var personalGrid = new Grid
            {
                Margin = new Thickness(20),
                ColumnSpacing = 10,
                RowSpacing = 20,
                BackgroundColor = Color.Transparent,
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = GridLength.Star }
                }
            };
            personalGrid.Children.Add(CreateDetailItem("Full Name", "ProfileModel.PersonalInformation.FullName", 0, 0, 2));
            personalGrid.Children.Add(CreateDetailItem("Date of Birth", "ProfileModel.PersonalInformation.DateOfBirth", 1, 0, stringFormat: "{0:dd MMMM, yyyy}"));
            personalGrid.Children.Add(CreateDetailItem("Age", "ProfileModel.PersonalInformation.Age", 1, 1));
            personalGrid.Children.Add(CreateDetailItem("Gender", "ProfileModel.PersonalInformation.Gender", 2, 0));
            personalGrid.Children.Add(CreateDetailItem("Race", "ProfileModel.PersonalInformation.Race", 2, 1));
            personalGrid.Children.Add(CreateDetailItem("Religion", "ProfileModel.PersonalInformation.Religion", 3, 0));
            personalGrid.Children.Add(CreateDetailItem("Marital Status", "ProfileModel.PersonalInformation.MaritalStatus", 3, 1));
            personalGrid.Children.Add(CreateDetailItem("Nationality", "ProfileModel.PersonalInformation.Nationality", 4, 0));
            personalGrid.Children.Add(CreateDetailItem("Country of Origin", "ProfileModel.PersonalInformation.CountryOfOrigin", 4, 1));
            personalGrid.Children.Add(CreateDetailItem("Blood Group", "ProfileModel.PersonalInformation.BloodGroup", 5, 0));
            personalGrid.Children.Add(CreateDetailItem("Personal Contact", "ProfileModel.PersonalInformation.PersonalContactNumber", 6, 0));

            stack_personal = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Spacing = 0,
                BackgroundColor = Color.White,
                IsVisible = true
            };
            stack_personal.Children.Add(personalGrid);

            var employmentGrid = new Grid
            {
                Margin = new Thickness(20),
                ColumnSpacing = 10,
                RowSpacing = 20,
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = GridLength.Star }
                },
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto }
                },
                BackgroundColor = Color.Transparent
            };
            employmentGrid.Children.Add(CreateDetailItem("Employee ID", "ProfileModel.EmploymentInformation.EmployeeId", 0, 0));
            employmentGrid.Children.Add(CreateDetailItem("Join Date", "ProfileModel.EmploymentInformation.JoinDate", 0, 1, stringFormat: "{0:MM/dd/yyyy}"));
            employmentGrid.Children.Add(CreateDetailItem("Company", "ProfileModel.EmploymentInformation.Company", 1, 0));
            employmentGrid.Children.Add(CreateDetailItem("Branch", "ProfileModel.EmploymentInformation.Branch", 1, 1));
            employmentGrid.Children.Add(CreateDetailItem("Department", "ProfileModel.EmploymentInformation.Department", 2, 0));
            employmentGrid.Children.Add(CreateDetailItem("Division", "ProfileModel.EmploymentInformation.Division", 2, 1));
            employmentGrid.Children.Add(CreateDetailItem("Position", "ProfileModel.EmploymentInformation.Position", 3, 0));
            employmentGrid.Children.Add(CreateDetailItem("Section", "ProfileModel.EmploymentInformation.Section", 3, 1));
            employmentGrid.Children.Add(CreateDetailItem("Company Email", "ProfileModel.EmploymentInformation.CompanyEmail", 4, 0));
            employmentGrid.Children.Add(CreateDetailItem("Work Contact", "ProfileModel.EmploymentInformation.WorkContactNumber", 4, 1));
            employmentGrid.Children.Add(CreateDetailItem("Report to Employee", "ProfileModel.EmploymentInformation.ReportToEmployee", 5, 0, 2));
            employmentGrid.Children.Add(CreateDetailItem("Report to Position", "ProfileModel.EmploymentInformation.ReportToPosition", 6, 0, 2));

            stack_employment = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Spacing = 0,
                BackgroundColor = Color.White,
                IsVisible = false
            };
            stack_employment.Children.Add(employmentGrid);

            var emergencyGrid = new Grid
            {
                Margin = new Thickness(20),
                ColumnSpacing = 10,
                RowSpacing = 20,
                BackgroundColor = Color.Transparent,
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto }
                }
            };
            emergencyGrid.Children.Add(CreateDetailItem("Emergency Contact Person", "ProfileModel.EmergencyInformation.EmergencyContactPerson", 0, 0));
            emergencyGrid.Children.Add(CreateDetailItem("Emergency Contact ", "ProfileModel.EmergencyInformation.EmergencyContactNumber", 1, 0));
            emergencyGrid.Children.Add(CreateDetailItem("Relation", "ProfileModel.EmergencyInformation.Relationship", 2, 0));

            CTABtnsView = new CTAButtonsView();
            CTABtnsView.SetValue(CTAButtonsView.IsSingleBtnProperty, true);
            CTABtnsView.SetValue(CTAButtonsView.HideSeparatorProperty, true);
            CTABtnsView.SetBinding(IsVisibleProperty, new Binding("IsPhoneNumberVisible"));
            Grid.SetRow(CTABtnsView, 3);
            CTABtnsView.SetValue(CTAButtonsView.PrimaryBtnImageSourceProperty, ImageSource.FromFile("ic_call_4.png"));
            CTABtnsView.SetValue(CTAButtonsView.PrimaryBtnTitleProperty, "Call");
            emergencyGrid.Children.Add(CTABtnsView);

            stack_emergency = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Start,
                Spacing = 0,
                BackgroundColor = Color.White,
                IsVisible = false
            };
            stack_emergency.Children.Add(emergencyGrid);

            var detailsStack = new StackLayout { HorizontalOptions = LayoutOptions.CenterAndExpand };
            detailsStack.Children.Add(nameLabel);
            detailsStack.Children.Add(positionLabel);
            detailsStack.Children.Add(avatarGrid);
            detailsStack.Children.Add(actionsGrid);
            detailsStack.Children.Add(tabsStack);
            detailsStack.Children.Add(stack_personal);
            detailsStack.Children.Add(stack_employment);
            detailsStack.Children.Add(stack_emergency);

            var contentStack = new StackLayout { Margin = new Thickness(0) };
            contentStack.Children.Add(detailsStack);

            var rootGrid = new Grid
            {
                VerticalOptions = LayoutOptions.Fill,
                BackgroundColor = Color.Transparent
            };
            rootGrid.Children.Add(headerFrame);
            rootGrid.Children.Add(contentStack);

            var rootStack = new StackLayout
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            rootStack.Children.Add(rootGrid);

            Content = new ScrollView
            {
                BackgroundColor = Color.Transparent,
                Content = rootStack
            };
        }

        /// <summary>
        /// Builds one contact action for actionsGrid: a 100 by 100 image above a caption, placed in
        /// row 0 at the given column (for example, column 2 for Email). The tap recognizer is on
        /// the whole stack, so tapping the caption triggers it too.
        /// </summary>
        StackLayout CreateContactAction(string imageSource, string text, int column, EventHandler tapped)
        {
            var action = new StackLayout { HorizontalOptions = LayoutOptions.FillAndExpand };
            Grid.SetRow(action, 0);
            Grid.SetColumn(action, column);

            var tap = new TapGestureRecognizer();
            tap.Tapped += tapped;
            action.GestureRecognizers.Add(tap);

            action.Children.Add(new Image { Source = imageSource, HeightRequest = 100, WidthRequest = 100 });
            action.Children.Add(new Label
            {
                Text = text,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand
            });
            return action;
        }

        /// <summary>
        /// Builds one tab header whose ClassId later selects its panel in SetTabsUI. The label and
        /// underline are returned through out parameters so the caller can store them in the page
        /// fields. isLineVisible sets only the underline's starting visibility; SetTabsUI recolours
        /// the line but does not change whether it is shown.
        /// </summary>
        StackLayout CreateTab(string classId, string text, Color textColor, bool isLineVisible, out Label label, out BoxView line)
        {
            var tab = new StackLayout
            {
                ClassId = classId,
                Orientation = StackOrientation.Vertical,
                Spacing = 0,
                HorizontalOptions = LayoutOptions.CenterAndExpand
            };

            var tap = new TapGestureRecognizer();
            tap.Tapped += OnProfileTabTapped;
            tab.GestureRecognizers.Add(tap);

            label = new Label
            {
                Text = text,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                FontAttributes = FontAttributes.Bold,
                TextColor = textColor,
                Margin = new Thickness(0, 20),
                FontSize = 15
            };
            tab.Children.Add(label);

            line = new BoxView { HeightRequest = 2, IsVisible = isLineVisible };
            line.SetDynamicResource(BackgroundColorProperty, "ListTitleColor");
            tab.Children.Add(line);

            return tab;
        }

        /// <summary>
        /// Creates one detail cell: the title is set directly, and the value is bound to path with
        /// an optional format string. For example, ("Full Name", path, 0, 0, 2) places the cell in
        /// row 0, column 0, spanning both columns. A null bound value makes SalesDetailsItemView
        /// hide its value label and switch to its taller layout.
        /// </summary>
        SalesDetailsItemView CreateDetailItem(string title, string path, int row, int column, int columnSpan = 1, string stringFormat = null)
        {
            var item = new SalesDetailsItemView { DetailTitle = title };
            Grid.SetRow(item, row);
            Grid.SetColumn(item, column);
            Grid.SetColumnSpan(item, columnSpan);
            // The binding has no explicit source, so it resolves against the binding context the
            // item inherits from the page.
            item.SetBinding(SalesDetailsItemView.DetailValueProperty, new Binding(path, stringFormat: stringFormat));
            return item;
        }
    }
}
