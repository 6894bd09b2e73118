/*
 * A header card for sales screens, built on Frame, that shows a title, descriptions, detail boxes,
 * an approval status badge, a search entry and version controls, all set through bindable
 * properties. Taps, entry edits and events from the inner VersionFrame are passed out through
 * public Action fields that the host page assigns. Two property callbacks change the visual tree
 * directly: BoxCount picks which box layout is visible, and SalesStatusCode shows or hides the
 * status badge. The other properties reach the XAML only through bindings on Content, whose
 * binding context is this control.
 */
using System;
using System.Collections.ObjectModel;
using DaltaLio.Models.Sales;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using static DaltaLio.Helpers.Enums.StatusEnum;

namespace DaltaLio.Controls.Sales
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SalesHeaderView : Frame
    {
        /// <summary>
        /// Callbacks for the host page, held as plain delegate fields. Assigning with = replaces
        /// earlier handlers and += combines them; each is invoked with ?. so an unset field makes
        /// the matching tap or change do nothing.
        /// </summary>
        public Action HeaderButtonClicked;
        public Action SearchItemClicked;
        public Action<string> HeaderEntryTextChanged;
        /// <summary>
        /// Carries the version value raised by VersionFrame, unchanged.
        /// </summary>
        public Action<decimal> VersionSelected;
        public Action ToggleVersionVisibility;
        public Action ComparisonClicked;

        public SalesHeaderView()
        {
            InitializeComponent();

            // The context is set on Content, not on the Frame, so the Frame keeps the
            // BindingContext it inherits from its page. Bindings on this control's properties then
            // resolve against the page's view model, while the inner XAML binds to this control.
            Content.BindingContext = this;

            // Each lambda reads the Action field when the inner event fires, not when it is
            // subscribed. A host that assigns ComparisonClicked or the other fields after
            // construction still gets the events.
            VersionFrame.ComparisonClicked += () =>
            {
                ComparisonClicked?.Invoke();
            };
            VersionFrame.ToggleVersionVisibility += () =>
            {
                ToggleVersionVisibility?.Invoke();
            };
            VersionFrame.VersionSelected += (version) =>
            {
                VersionSelected?.Invoke(version);
            };
        }

        /// <summary>
        /// Signatures match Xamarin event handlers; each one only forwards the tap to its Action
        /// field and passes no sender or args on.
        /// </summary>
        private void OnButtonTapped(object sender, EventArgs e)
        {
            HeaderButtonClicked?.Invoke();
        }

        private void OnSearchTapped(object sender, EventArgs e)
        {
            SearchItemClicked?.Invoke();
        }

        /// <summary>
        /// False by default, so the status area stays off unless the host opts in.
        /// </summary>
        public static readonly BindableProperty ShowStatusProperty=
        BindableProperty.Create(nameof(ShowStatus), typeof(bool), typeof(SalesHeaderView),false);

        public bool ShowStatus
        {
            get => (bool)GetValue(ShowStatusProperty);
            set => SetValue(ShowStatusProperty, value);
        }


        public static readonly BindableProperty HeaderTitleProperty =
        BindableProperty.Create(nameof(HeaderTitle), typeof(string), typeof(SalesHeaderView), "");
        public static readonly BindableProperty HeaderDescriptionProperty =
        BindableProperty.Create(nameof(HeaderDescription), typeof(string), typeof(SalesHeaderView), "");
        public static readonly BindableProperty HeaderSubdescriptionProperty =
        BindableProperty.Create(nameof(HeaderSubdescription), typeof(string), typeof(SalesHeaderView), "");
        /// <summary>
        /// Unlike the other text properties, which default to an empty string, the button caption
        /// has a non-empty default.
        /// </summary>
        public static readonly BindableProperty HeaderButtonTitleProperty =
        BindableProperty.Create(nameof(HeaderButtonTitle), typeof(string), typeof(SalesHeaderView),defaultValue: "Approval Notes");
        /// <summary>
        /// defaultValueCreator runs once for each instance, so each header gets its own empty
        /// collection. A plain defaultValue would share one collection among all headers.
        /// </summary>
        public static readonly BindableProperty CustomViewProperty =
        BindableProperty.Create(nameof(CustomView), typeof(ObservableCollection<View>), typeof(SalesHeaderView),
            defaultValueCreator: b => new ObservableCollection<View>());

        public string HeaderTitle
        {
            get => (string)GetValue(HeaderTitleProperty);
            set => SetValue(HeaderTitleProperty, value);
        }

        public string HeaderDescription
        {
            get => (string)GetValue(HeaderDescriptionProperty);
            set => SetValue(HeaderDescriptionProperty, value);
        }

        public string HeaderSubdescription
        {
            get => (string)GetValue(HeaderSubdescriptionProperty);
            set => SetValue(HeaderSubdescriptionProperty, value);
        }

        public string HeaderButtonTitle
        {
            get => (string)GetValue(HeaderButtonTitleProperty);
            set => SetValue(HeaderButtonTitleProperty, value);
        }

        public ObservableCollection<View> CustomView
        {
            get => (ObservableCollection<View>)GetValue(CustomViewProperty);
            set => SetValue(CustomViewProperty, value);
        }

        /// <summary>
        /// Defaults to 0. Setting 0 on a fresh view causes no change, so OnBoxCountChanged does not
        /// run and CustomFrame keeps its XAML visibility.
        /// </summary>
        public static readonly BindableProperty BoxCountProperty =
        BindableProperty.Create(nameof(BoxCount), typeof(int), typeof(SalesHeaderView),propertyChanged: OnBoxCountChanged);




        /// <summary>
        /// Hides CustomFrame on every change, then makes the layout for 2, 3 or 4 boxes visible. It
        /// only ever sets layouts visible, so with any other count, such as 5, all three box
        /// layouts keep their current visibility and CustomFrame stays hidden.
        /// </summary>
        private static void OnBoxCountChanged(BindableObject bindable, object oldvalue, object newvalue)
        {
            // The handler runs whether or not the view is attached yet, since the inner layouts
            // exist once the constructor has run.
            if (bindable is SalesHeaderView view)
            {
                view.CustomFrame.IsVisible = false;
                // newvalue arrives boxed as object, so it is unboxed to int before the constant
                // pattern match. For example, BoxCount = 3 skips the first test and shows
                // ThreeBoxInfo.
                if ((int)newvalue is 2)
                    view.TwoBoxInfo.IsVisible = true;
                else if ((int)newvalue is 3)
                    view.ThreeBoxInfo.IsVisible = true;
                else if ((int)newvalue is 4)
                    view.FourBoxInfo.IsVisible = true;
            }
        }

        public int BoxCount
        {
            get => (int)GetValue(BoxCountProperty);
            set => SetValue(BoxCountProperty, value);
        }


        /// <summary>
        /// The four box items are independent properties with null defaults. Which of them are
        /// shown depends on the layout that BoxCount makes visible.
        /// </summary>
        public static readonly BindableProperty FirstBoxItemProperty =
        BindableProperty.Create(nameof(FirstBoxItem), typeof(SalesDetailBoxItem), typeof(SalesHeaderView));

        public SalesDetailBoxItem FirstBoxItem
        {
            get => (SalesDetailBoxItem)GetValue(FirstBoxItemProperty);
            set => SetValue(FirstBoxItemProperty, value);
        }


        public static readonly BindableProperty SecondBoxItemProperty =
        BindableProperty.Create(nameof(SecondBoxItem), typeof(SalesDetailBoxItem), typeof(SalesHeaderView));

        public SalesDetailBoxItem SecondBoxItem
        {
            get => (SalesDetailBoxItem)GetValue(SecondBoxItemProperty);
            set => SetValue(SecondBoxItemProperty, value);
        }


        public static readonly BindableProperty ThirdBoxItemProperty =
        BindableProperty.Create(nameof(ThirdBoxItem), typeof(SalesDetailBoxItem), typeof(SalesHeaderView));

        public SalesDetailBoxItem ThirdBoxItem
        {
            get => (SalesDetailBoxItem)GetValue(ThirdBoxItemProperty);
            set => SetValue(ThirdBoxItemProperty, value);
        }



        public static readonly BindableProperty FourthBoxItemProperty =
        BindableProperty.Create(nameof(FourthBoxItem), typeof(SalesDetailBoxItem), typeof(SalesHeaderView));

        public SalesDetailBoxItem FourthBoxItem
        {
            get => (SalesDetailBoxItem)GetValue(FourthBoxItemProperty);
            set => SetValue(FourthBoxItemProperty, value);
        }

        /// <summary>
        /// Typed as ApprovalStatusEnum, which is brought in by the static using of StatusEnum.
        /// </summary>
        public static readonly BindableProperty SalesStatusCodeProperty =
        BindableProperty.Create(nameof(SalesStatusCode), typeof(ApprovalStatusEnum), typeof(SalesHeaderView), defaultValue: ApprovalStatusEnum.APPROVED,
            propertyChanged: OnStatusChanged);

        private static void OnStatusChanged(BindableObject bindable, object oldvalue, object newvalue)
        {
            // As with BoxCount, a status set before the view has a parent still updates the
            // badge; the default APPROVED never runs this handler, since the callback fires only
            // on a change.
            if (bindable is SalesHeaderView view)
            {
                // The badge is shown for every status except ApprovalStatusEnum.NULL. Setting NULL
                // hides it, and any later change to another value, such as back to APPROVED, shows
                // it again.
                view.StatusFrame.IsVisible = newvalue is not null && !((ApprovalStatusEnum)newvalue is ApprovalStatusEnum.NULL);
            }
        }

        public ApprovalStatusEnum SalesStatusCode
        {
            get => (ApprovalStatusEnum)GetValue(SalesStatusCodeProperty);
            set => SetValue(SalesStatusCodeProperty, value);
        }


        public static readonly BindableProperty IsCustomHeaderProperty =
        BindableProperty.Create(nameof(IsCustomHeader), typeof(bool), typeof(SalesHeaderView));


        public bool IsCustomHeader
        {
            get => (bool)GetValue(IsCustomHeaderProperty);
            set => SetValue(IsCustomHeaderProperty, value);
        }


        public static readonly BindableProperty IsSearchItemProperty =
        BindableProperty.Create(nameof(IsSearchItem), typeof(bool), typeof(SalesHeaderView));


        public bool IsSearchItem
        {
            get => (bool)GetValue(IsSearchItemProperty);
            set => SetValue(IsSearchItemProperty, value);
        }

        /// <summary>
        /// SearchText, SearchSubtext and SearchPlaceholder have no change callbacks and default to
        /// null, so they affect the view only through XAML bindings.
        /// </summary>
        public static readonly BindableProperty SearchTextProperty =
        BindableProperty.Create(nameof(SearchText), typeof(string), typeof(SalesHeaderView));

        public string SearchText
        {
            get => (string)GetValue(SearchTextProperty);
            set => SetValue(SearchTextProperty, value);
        }



        public static readonly BindableProperty SearchSubtextProperty =
        BindableProperty.Create(nameof(SearchSubtext), typeof(string), typeof(SalesHeaderView));
        public string SearchSubtext
        {
            get => (string)GetValue(SearchSubtextProperty);
            set => SetValue(SearchSubtextProperty, value);
        }



        public static readonly BindableProperty SearchPlaceholderProperty =
        BindableProperty.Create(nameof(SearchPlaceholder), typeof(string), typeof(SalesHeaderView));
        public string SearchPlaceholder
        {
            get => (string)GetValue(SearchPlaceholderProperty);
            set => SetValue(SearchPlaceholderProperty, value);
        }

        /// <summary>
        /// Forwards e.NewTextValue, the full text after the edit, not the change alone. Every
        /// keystroke calls HeaderEntryTextChanged once.
        /// </summary>
        private void BorderlessEntry_TextChanged(object sender, TextChangedEventArgs e)
        {
            HeaderEntryTextChanged?.Invoke(e.NewTextValue);
        }


        /// <summary>
        /// The only version flag that defaults to true. ShowVersionList and ShowArrowInVersion
        /// default to false.
        /// </summary>
        public static readonly BindableProperty ShowVersionProperty =
        BindableProperty.Create(nameof(ShowVersion), typeof(bool), typeof(SalesHeaderView), defaultValue: true);

        public bool ShowVersion
        {
            get => (bool)GetValue(ShowVersionProperty);
            set => SetValue(ShowVersionProperty, value);
        }
        

        /// <summary>
        /// Defaults to 0m. It is not updated when VersionFrame raises VersionSelected; that value
        /// only goes out through the VersionSelected action, and the host must write it back if it
        /// should show.
        /// </summary>
        public static readonly BindableProperty SelectedVersionProperty =
        BindableProperty.Create(nameof(SelectedVersion), typeof(decimal), typeof(SalesHeaderView));

        public decimal SelectedVersion
        {
            get => (decimal)GetValue(SelectedVersionProperty);
            set => SetValue(SelectedVersionProperty, value);
        }



        /// <summary>
        /// No default, so the list is null until the host binds or sets a collection.
        /// </summary>
        public static readonly BindableProperty VersionsListProperty =
        BindableProperty.Create(nameof(VersionsList), typeof(ObservableCollection<decimal>), typeof(SalesHeaderView));
        public ObservableCollection<decimal> VersionsList
        {
            get => (ObservableCollection<decimal>)GetValue(VersionsListProperty);
            set => SetValue(VersionsListProperty, value);
        }


        public static readonly BindableProperty ShowVersionListProperty =
        BindableProperty.Create(nameof(ShowVersionList), typeof(bool), typeof(SalesHeaderView));
        public bool ShowVersionList
        {
            get => (bool)GetValue(ShowVersionListProperty);
            set => SetValue(ShowVersionListProperty, value);
        }

        /// <summary>
        /// A plain bool with no callback; any effect on the arrow comes from the XAML binding
        /// alone.
        /// </summary>
        public static readonly BindableProperty ShowArrowInVersionProperty =
        BindableProperty.Create(nameof(ShowArrowInVersion), typeof(bool), typeof(SalesHeaderView));
        public bool ShowArrowInVersion
        {
            get => (bool)GetValue(ShowArrowInVersionProperty);
            set => SetValue(ShowArrowInVersionProperty, value);
        }
    }
}
