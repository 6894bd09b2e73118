/*
 * Builds the Apply Leave page's whole view tree in code, with every value bound by path to the
 * page's BindingContext. Each date and each choice list sits in a hidden DatePicker or Picker. A
 * visible label or HRCreateItemView row shows the bound value and raises a tap handler, and
 * pickers write the user's selection back through their bindings. Helpers that read styles and
 * colours go through GetResource, so the application's resource dictionary must be loaded before
 * InitializeComponent runs.
 */
using System;
using DaltaLio.Controls.Buttons;
using DaltaLio.Controls.Create.HR;
using DaltaLio.ListItems.Attachment;
using DaltaLio.ViewModels.HR.Leave.Create;
using Xamarin.CommunityToolkit.Converters;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using iOSSpecific = Xamarin.Forms.PlatformConfiguration.iOSSpecific;

namespace DaltaLio.Views.HR.Leave.Create
{
    public partial class ApplyLeavePage : ContentPage
    {
        /// <summary>
        /// The date pickers stay invisible, and the bold labels beside them show the same bound
        /// dates.
        /// </summary>
        private DatePicker fromDatePicker;
        private Label fromDateLabel;
        private DatePicker toDatePicker;
        private Label toDateLabel;
        /// <summary>
        /// Kept as fields so the rest of the partial class can reach these controls after
        /// InitializeComponent has built them.
        /// </summary>
        private Picker LeaveTypePicker;
        private Label LeaveTypeRemainingLabel;
        private Grid HalfDayField;
        private CustomCheckboxView checkboxSelection;
        private HRCreateItemView HalfDayIndicatorField;
        private Picker HalfDayLeaveTypePicker;
        private HRCreateItemView ClinicField;
        private Picker ClinicPicker;
        private HRCreateItemView IllnessField;
        private Picker IllnessPicker;
        private HRCreateItemView ReasonField;
        private Picker LeaveReasonPicker;
        private Label ReasonWarningLabel;
        private HRCreateItemView AdditionalCommentField;
        private Label AttachmentField;
        private AttachmentView AttachmentsView;
        private MoreAttachmentView AttachmentCount;
        private AddAttachmentView AddAttachmentView;

        /// <summary>
        /// Assembles the page as a two-row grid: a scrolling form in the star row and a fixed
        /// attachment and button area in the auto row. The converters go in the page's own
        /// Resources before any child is created. The half-day checkbox binds its command with
        /// FindAncestorBindingContext for ApplyLeaveViewModel, so it still resolves that view model
        /// if the checkbox's own BindingContext is different.
        /// </summary>
        private void InitializeComponent()
        {
            Resources = new ResourceDictionary
            {
                { "ByteArrayToImageSourceConverter", new ByteArrayToImageSourceConverter() },
                { "InitialsConverter", new DaltaLio.Helpers.InitialsConverter() },
                { "InverseBoolConverter", new DaltaLio.Helpers.InverseBoolConverter() }
            };
            SetValue(iOSSpecific.DatePicker.UpdateModeProperty, iOSSpecific.UpdateMode.WhenFinished);
            Shell.SetTabBarIsVisible(this, false);
            Title = "Apply Leave";

            // Date range header
            var fromStack = new StackLayout
            {
                Margin = new Thickness(20, 0, 0, 0),
                VerticalOptions = LayoutOptions.Center
            };
            fromStack.Children.Add(CreateSmallGrayLabel("FROM"));
            fromDatePicker = CreateHiddenDatePicker("fromDatePicker", "LeaveStartDate");
            fromStack.Children.Add(fromDatePicker);
            fromDateLabel = CreateDateLabel("fromDateLabel", "LeaveStartDate");
            fromStack.Children.Add(fromDateLabel);
            fromStack.Children.Add(CreateDayLabel("LeaveStartDate"));

            var arrowGrid = new Grid
            {
                ColumnDefinitions = new ColumnDefinitionCollection
                {
                    new ColumnDefinition { Width = GridLength.Auto }
                },
                RowDefinitions = new RowDefinitionCollection
                {
                    new RowDefinition { Height = GridLength.Star },
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Star }
                }
            };
            arrowGrid.Children.Add(CreateSeparator(), 0, 0);
            arrowGrid.Children.Add(new Image
            {
                Source = ImageSource.FromFile("ic_arrow_right_4.png"),
                WidthRequest = 30
            }, 0, 1);
            arrowGrid.Children.Add(CreateSeparator(), 0, 2);

            var toStack = new StackLayout
            {
                Margin = new Thickness(20, 0, 0, 0),
                VerticalOptions = LayoutOptions.Center
            };
            toStack.Children.Add(CreateSmallGrayLabel("TO"));
            toDatePicker = CreateHiddenDatePicker("toDatePicker", "LeaveEndDate");
            toDatePicker.MaximumDate = new DateTime(2050, 12, 31);
            toStack.Children.Add(toDatePicker);
            toDateLabel = CreateDateLabel("toDateLabel", "LeaveEndDate");
            toStack.Children.Add(toDateLabel);
            toStack.Children.Add(CreateDayLabel("LeaveEndDate"));

            var dateGrid = new Grid
            {
                RowDefinitions = new RowDefinitionCollection
                {
                    new RowDefinition { Height = GridLength.Auto }
                },
                ColumnDefinitions = new ColumnDefinitionCollection
                {
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = GridLength.Auto },
                    new ColumnDefinition { Width = GridLength.Star }
                }
            };
            dateGrid.Children.Add(fromStack, 0, 0);
            dateGrid.Children.Add(arrowGrid, 1, 0);
            dateGrid.Children.Add(toStack, 2, 0);

            var dateFrame = new Frame
            {
                BorderColor = Color.LightGray,
                Padding = new Thickness(0),
                HasShadow = false,
                CornerRadius = 0f,
                Content = dateGrid
            };

            // Form fields
            var fieldsStack = new StackLayout { Margin = new Thickness(20, 20, 20, 5) };

            var durationField = new HRCreateItemView();
            durationField.SetValue(HRCreateItemView.ItemTitleProperty, "Duration Taken");
            durationField.SetValue(HRCreateItemView.ItemImageSourceProperty, ImageSource.FromFile("ic_calendar_5.png"));
            durationField.SetValue(HRCreateItemView.IsLabelProperty, true);
            durationField.SetBinding(HRCreateItemView.LabelValueProperty, new Binding("DurationTaken"));
            fieldsStack.Children.Add(durationField);

            LeaveTypePicker = CreateHiddenPicker("LeaveTypePicker", "Leave Type", "LeaveTypes", "LeaveName", "LeaveType");
            LeaveTypePicker.SelectedIndexChanged += LeaveTypePicker_SelectedIndexChanged;
            var leaveTypeField = CreatePickerField("Leave Type", "ic_calendar_6.png", true, LeaveTypePicker, "LeaveType.LeaveName", OnSelectLeaveType);
            fieldsStack.Children.Add(leaveTypeField);

            LeaveTypeRemainingLabel = new Label
            {
                Margin = new Thickness(55, -13, 0, 10),
                FontSize = Device.GetNamedSize(NamedSize.Caption, typeof(Label)),
                TextColor = Color.Gray
            };
            LeaveTypeRemainingLabel.SetBinding(Label.TextProperty, new Binding("LeaveType.FormattedBalance", stringFormat: "{0:F0} remaining"));
            LeaveTypeRemainingLabel.SetDynamicResource(Label.FontFamilyProperty, "AppFontMedium");
            fieldsStack.Children.Add(LeaveTypeRemainingLabel);

            HalfDayField = new Grid
            {
                Margin = new Thickness(55, 10, 0, 0),
                ColumnSpacing = 10,
                ColumnDefinitions = new ColumnDefinitionCollection
                {
                    new ColumnDefinition { Width = GridLength.Auto },
                    new ColumnDefinition { Width = GridLength.Star }
                },
                RowDefinitions = new RowDefinitionCollection
                {
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto }
                }
            };
            HalfDayField.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsHalfDayAllowed"));

            checkboxSelection = new CustomCheckboxView
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center
            };
            checkboxSelection.SetBinding(CustomCheckboxView.IsSelectedProperty, new Binding("IsHalfDay"));
            var halfDayTap = new TapGestureRecognizer();
            halfDayTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("ToggleHalfDayCommand",
                source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestorBindingContext, typeof(ApplyLeaveViewModel))));
            checkboxSelection.GestureRecognizers.Add(halfDayTap);
            HalfDayField.Children.Add(checkboxSelection, 0, 0);

            HalfDayField.Children.Add(new Label
            {
                Text = "Half Day",
                VerticalOptions = LayoutOptions.Center,
                FontSize = Device.GetNamedSize(NamedSize.Caption, typeof(Label)),
                TextColor = Color.Gray
            }, 1, 0);
            fieldsStack.Children.Add(HalfDayField);

            HalfDayLeaveTypePicker = CreateHiddenPicker("HalfDayLeaveTypePicker", "Half Day Type", "HalfDayTypes", "FilterTitle", "HalfDayType");
            HalfDayIndicatorField = CreatePickerField("Half Day Type", "ic_calendar_6.png", true, HalfDayLeaveTypePicker, "HalfDayType.FilterTitle", OnSelectHalfDayType);
            HalfDayIndicatorField.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsHalfDayIndicatorAllowed"));
            fieldsStack.Children.Add(HalfDayIndicatorField);

            ClinicPicker = CreateHiddenPicker("ClinicPicker", "Select a Clinic", "Clinics", "Name", "SelectedClinic");
            ClinicField = CreatePickerField("Clinic", "ic_clinic.png", false, ClinicPicker, "SelectedClinic.Name", OnSelectClinic);
            fieldsStack.Children.Add(ClinicField);

            IllnessPicker = CreateHiddenPicker("IllnessPicker", "Select an Illness", "Illnesses", "Name", "SelectedIllness");
            IllnessPicker.TitleColor = (Color)GetResource("Primary");
            IllnessField = CreatePickerField("Illness", "ic_illness.png", false, IllnessPicker, "SelectedIllness.Name", OnSelectIllness);
            fieldsStack.Children.Add(IllnessField);

            var reliefStaffField = CreateEntryField("Relief Staff", "ic_user_2.png", "ReliefStaff", "Relief Staff");
            var reliefStaffTap = new TapGestureRecognizer();
            reliefStaffTap.Tapped += ReliefStaffTapped;
            reliefStaffField.GestureRecognizers.Add(reliefStaffTap);
            fieldsStack.Children.Add(reliefStaffField);

            LeaveReasonPicker = CreateHiddenPicker("LeaveReasonPicker", "Leave Reasons", "LeaveReasons", "Name", "LeaveReason");
            ReasonField = CreatePickerField("Reason", "ic_pencil.png", false, LeaveReasonPicker, "LeaveReason.Name", OnSelectLeaveReason);
            fieldsStack.Children.Add(ReasonField);

            ReasonWarningLabel = new Label
            {
                FontSize = 12,
                TextColor = Color.Red,
                Margin = new Thickness(55, -13, 0, 10)
            };
            ReasonWarningLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("ShowLeaveReasonWarningMsg"));
            ReasonWarningLabel.SetBinding(Label.TextProperty, new Binding("LeaveReasonWarningMsg"));
            fieldsStack.Children.Add(ReasonWarningLabel);

            AdditionalCommentField = CreateEntryField("Additional Comment", "ic_comment_1.png", "AdditionalComment", "Input Comment");
            fieldsStack.Children.Add(AdditionalCommentField);

            var formStack = new StackLayout();
            formStack.Children.Add(dateFrame);
            formStack.Children.Add(fieldsStack);

            var scrollView = new ScrollView { Content = formStack };

            // Attachments and action buttons
            var attachmentStack = new StackLayout { Margin = new Thickness(20, 5, 20, 10) };

            AttachmentField = new Label
            {
                FontSize = 12,
                IsVisible = false,
                TextColor = Color.Red,
                Text = "*Attachment Required for this Leave Type",
                Margin = new Thickness(10, 0, 0, 0)
            };
            attachmentStack.Children.Add(AttachmentField);

            AttachmentsView = new AttachmentView();
            AttachmentsView.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsAttachmentVisible"));
            AttachmentsView.SetBinding(AttachmentView.AttachmentProperty, new Binding("FirstAttachment"));
            attachmentStack.Children.Add(AttachmentsView);

            AttachmentCount = new MoreAttachmentView();
            AttachmentCount.SetBinding(VisualElement.IsVisibleProperty, new Binding("MoreAttachmentVisible"));
            AttachmentCount.SetBinding(MoreAttachmentView.AttachmentCountProperty, new Binding("MoreAttachmentCount"));
            attachmentStack.Children.Add(AttachmentCount);

            AddAttachmentView = new AddAttachmentView();
            attachmentStack.Children.Add(AddAttachmentView);

            var buttons = new CTAButtonsView();
            buttons.SetBinding(CTAButtonsView.HasDeleteBtnProperty, new Binding("IsDraft"));
            buttons.SetBinding(CTAButtonsView.DeleteCommandProperty, new Binding("DeleteDraftCommand"));
            buttons.SetValue(CTAButtonsView.SecondaryBtnTitleProperty, "Save as Draft");
            buttons.SetBinding(CTAButtonsView.SecondaryBtnCommandProperty, new Binding("SaveDraftCommand"));
            buttons.SetValue(CTAButtonsView.PrimaryBtnTitleProperty, "Submit");
            buttons.SetBinding(CTAButtonsView.PrimaryBtnCommandProperty, new Binding("SubmitLeaveCommand"));

            var bottomStack = new StackLayout();
            bottomStack.Children.Add(attachmentStack);
            bottomStack.Children.Add(buttons);

            var rootGrid = new Grid
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                RowDefinitions = new RowDefinitionCollection
                {
                    new RowDefinition { Height = GridLength.Star },
                    new RowDefinition { Height = GridLength.Auto }
                }
            };
            rootGrid.Children.Add(scrollView, 0, 0);
            rootGrid.Children.Add(bottomStack, 0, 1);

            Content = rootGrid;
        }

        /// <summary>
        /// A missing key returns null. Unboxing that with (Color) throws, while (Style) just leaves
        /// the picker without a style.
        /// </summary>
        private static object GetResource(string key)
        {
            // The casts at the call sites fail if the stored value has another type.
            return Application.Current.Resources.TryGetValue(key, out var value) ? value : null;
        }

        private static Label CreateSmallGrayLabel(string text)
        {
            var label = new Label
            {
                Text = text,
                FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                TextColor = Color.Gray
            };
            label.SetDynamicResource(Label.FontFamilyProperty, "AppFontMedium");
            return label;
        }

        /// <summary>
        /// The "dddd" format gives the full weekday name of the bound date in the current culture,
        /// for example "Monday".
        /// </summary>
        private static Label CreateDayLabel(string path)
        {
            var label = new Label
            {
                FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                TextColor = Color.Gray
            };
            label.SetBinding(Label.TextProperty, new Binding(path, stringFormat: "{0:dddd}"));
            label.SetDynamicResource(Label.FontFamilyProperty, "AppFontMedium");
            return label;
        }

        /// <summary>
        /// DatePicker.Date binds two-way by default, so a pick updates the view-model path that the
        /// matching date label and day label also read.
        /// </summary>
        private DatePicker CreateHiddenDatePicker(string classId, string path)
        {
            var picker = new DatePicker
            {
                ClassId = classId,
                Format = "mm-dd-yyyy",
                IsVisible = false
            };
            picker.DateSelected += PickerDate_DateSelected;
            picker.SetBinding(DatePicker.DateProperty, new Binding(path));
            return picker;
        }

        /// <summary>
        /// Shows the date as a three-letter month, a two-digit day and a four-digit year. Tapping
        /// it raises OnDateTapped, and the ClassId is set on the label the same way it is set on
        /// its picker.
        /// </summary>
        private Label CreateDateLabel(string classId, string path)
        {
            var label = new Label
            {
                ClassId = classId,
                FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
                FontAttributes = FontAttributes.Bold,
                TextColor = (Color)GetResource("PositiveButtonColor")
            };
            label.SetBinding(Label.TextProperty, new Binding(path, stringFormat: "{0:MMM dd, yyyy}"));
            var tap = new TapGestureRecognizer();
            tap.Tapped += OnDateTapped;
            label.GestureRecognizers.Add(tap);
            return label;
        }

        /// <summary>
        /// A one-unit-wide vertical line. In the arrow grid it fills the star rows above and below
        /// the arrow image.
        /// </summary>
        private static BoxView CreateSeparator()
        {
            return new BoxView
            {
                WidthRequest = 1,
                BackgroundColor = (Color)GetResource("ListSeparatorColor"),
                HorizontalOptions = LayoutOptions.Center
            };
        }

        /// <summary>
        /// ItemDisplayBinding picks the text shown for each item. The two-way SelectedItem binding
        /// writes the choice to selectedPath, which the row created by CreatePickerField then
        /// displays through its own labelPath.
        /// </summary>
        private static Picker CreateHiddenPicker(string classId, string title, string itemsPath, string displayPath, string selectedPath)
        {
            var picker = new Picker
            {
                ClassId = classId,
                Title = title,
                IsVisible = false,
                ItemDisplayBinding = new Binding(displayPath),
                Style = (Style)GetResource("FormPickerStyle")
            };
            picker.SetBinding(Picker.ItemsSourceProperty, new Binding(itemsPath));
            picker.SetBinding(Picker.SelectedItemProperty, new Binding(selectedPath, BindingMode.TwoWay));
            return picker;
        }

        /// <summary>
        /// IsRequired is set only when true and otherwise keeps the control's default. The row gets
        /// the picker instance and its ClassId, and the supplied handler runs on each tap of the
        /// row.
        /// </summary>
        private static HRCreateItemView CreatePickerField(string title, string image, bool isRequired, Picker picker, string labelPath, EventHandler tapped)
        {
            var field = new HRCreateItemView();
            field.SetValue(HRCreateItemView.ItemTitleProperty, title);
            field.SetValue(HRCreateItemView.ItemImageSourceProperty, ImageSource.FromFile(image));
            if (isRequired)
            {
                field.SetValue(HRCreateItemView.IsRequiredProperty, true);
            }
            field.SetValue(HRCreateItemView.IsPickerProperty, true);
            field.SetBinding(HRCreateItemView.PickerIdProperty, new Binding("ClassId", source: picker));
            field.SetBinding(HRCreateItemView.LabelValueProperty, new Binding(labelPath));
            field.SetValue(HRCreateItemView.PickerViewProperty, picker);
            var tap = new TapGestureRecognizer();
            tap.Tapped += tapped;
            field.GestureRecognizers.Add(tap);
            return field;
        }

        /// <summary>
        /// An entry row, with no picker attached, whose text binds to valuePath and shows the
        /// placeholder while empty.
        /// </summary>
        private static HRCreateItemView CreateEntryField(string title, string image, string valuePath, string placeholder)
        {
            var field = new HRCreateItemView();
            field.SetValue(HRCreateItemView.ItemTitleProperty, title);
            field.SetValue(HRCreateItemView.ItemImageSourceProperty, ImageSource.FromFile(image));
            field.SetValue(HRCreateItemView.IsEntryProperty, true);
            field.SetBinding(HRCreateItemView.EntryValueProperty, new Binding(valuePath));
            field.SetValue(HRCreateItemView.EntryPlaceholderProperty, placeholder);
            return field;
        }
    }
}
