/*
 * Declares the bindable properties of the sales header frame: title and description texts, a
 * status flag and approval status, up to four detail box items, search texts, and
 * version-selection state. Each property's registered name comes from nameof on its CLR wrapper,
 * so renaming the wrapper keeps the registration in step, though string-based bindings in markup
 * still need updating by hand. Most properties only store values. Three react when their value
 * changes: BoxCount calls OnBoxCountChanged, SalesStatusCode calls OnStatusChanged, and
 * FourthBoxItem switches the FourBoxInfo element visible.
 */
using DaltaLio.Helpers.Enums;
using DaltaLio.Models.Customer;
using DaltaLio.Models.Sales;
using System.Collections.ObjectModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DaltaLio.Controls.Sales
{
    public partial class SalesHeaderView : Frame
    {
        /// <summary>
        /// ShowStatus is the only flag here that starts as true, so a header that never assigns it
        /// reads true until a page sets it to false.
        /// </summary>
        public static readonly BindableProperty ShowStatusProperty =
           BindableProperty.Create(
                propertyName: nameof(ShowStatus),
                returnType: typeof(bool),
                declaringType: typeof(SalesHeaderView),
                defaultValue: true
        );

        /// <summary>
        /// HeaderTitle, HeaderDescription and HeaderSubdescription are plain strings with a null
        /// default and no change handler, so they only carry text for bindings to read.
        /// </summary>
        public static readonly BindableProperty HeaderTitleProperty =
            BindableProperty.Create(
                propertyName: nameof(HeaderTitle),
                returnType: typeof(string),
                declaringType: typeof(SalesHeaderView),
                defaultValue: null
            );

        public static readonly BindableProperty HeaderDescriptionProperty =
                BindableProperty.Create(
                propertyName: nameof(HeaderDescription),
                returnType: typeof(string),
                declaringType: typeof(SalesHeaderView),
                defaultValue: null
            );

        public static readonly BindableProperty HeaderSubdescriptionProperty =
                BindableProperty.Create(
                propertyName: nameof(HeaderSubdescription),
                returnType: typeof(string),
                declaringType: typeof(SalesHeaderView),
                defaultValue: null
            );

        /// <summary>
        /// HeaderButtonTitle, like the other header texts, defaults to null and has no change
        /// handler.
        /// </summary>
        public static readonly BindableProperty HeaderButtonTitleProperty =
                BindableProperty.Create(
                propertyName: nameof(HeaderButtonTitle),
                returnType: typeof(string),
                declaringType: typeof(SalesHeaderView),
                defaultValue: null
            );

        /// <summary>
        /// This default collection is created per header, on first access. Every header that
        /// never sets CustomView gets its own instance, so items added to it appear only on that
        /// header.
        /// </summary>
        public static readonly BindableProperty CustomViewProperty =
               BindableProperty.Create(
                    propertyName: nameof(CustomView),
                    returnType: typeof(ObservableCollection<View>),
                    declaringType: typeof(SalesHeaderView),
                    defaultValueCreator: bindable => new ObservableCollection<View>()
                );

        /// <summary>
        /// BoxCount runs OnBoxCountChanged with the old and new values. Xamarin.Forms skips the
        /// callback when the new value equals the current one, so setting the same count twice runs
        /// the handler once.
        /// </summary>
        public static readonly BindableProperty BoxCountProperty =
              BindableProperty.Create(
                  propertyName: nameof(BoxCount),
                  returnType: typeof(int),
                  declaringType: typeof(SalesHeaderView),
                  defaultValue: null, defaultBindingMode: BindingMode.OneWay,
                  propertyChanged: OnBoxCountChanged
              );

        /// <summary>
        /// FirstBoxItem, SecondBoxItem and ThirdBoxItem only store their SalesDetailBoxItem. Of the
        /// four box items, only the fourth reacts to a change.
        /// </summary>
        public static readonly BindableProperty FirstBoxItemProperty =
                BindableProperty.Create(
                propertyName: nameof(FirstBoxItem),
                returnType: typeof(SalesDetailBoxItem),
                declaringType: typeof(SalesHeaderView),
                defaultValue: null
            );

        public static readonly BindableProperty SecondBoxItemProperty =
                BindableProperty.Create(
                propertyName: nameof(SecondBoxItem),
                returnType: typeof(SalesDetailBoxItem),
                declaringType: typeof(SalesHeaderView),
                defaultValue: null
            );

        public static readonly BindableProperty ThirdBoxItemProperty =
                BindableProperty.Create(
                propertyName: nameof(ThirdBoxItem),
                returnType: typeof(SalesDetailBoxItem),
                declaringType: typeof(SalesHeaderView),
                defaultValue: null
            );

        /// <summary>
        /// The handler runs on any change of FourthBoxItem, including a change to null. It only
        /// ever sets IsVisible to true, so assigning an item and then null still leaves FourBoxInfo
        /// visible.
        /// </summary>
        public static readonly BindableProperty FourthBoxItemProperty =
                BindableProperty.Create(
                propertyName: nameof(FourthBoxItem),
                returnType: typeof(SalesDetailBoxItem),
                declaringType: typeof(SalesHeaderView),
                defaultValue: null, defaultBindingMode: BindingMode.OneWay,
                propertyChanged: (bindableObject, oldValue, newValue) =>
                {
                  // The handler receives the object whose value changed. The as-cast with a null
                  // check makes it do nothing for any object that is not a SalesHeaderView.
                  var control = bindableObject as SalesHeaderView;
                  if (control != null)
                  {
                      // FourBoxInfo is a named element of this view. Showing it is tied to the
                      // fourth item being assigned, not to BoxCount.
                      control.FourBoxInfo.IsVisible = true;
                  }
                }
            );

        /// <summary>
        /// SalesStatusCode is typed as the approval status enum, and each change to it is passed to
        /// OnStatusChanged.
        /// </summary>
        public static readonly BindableProperty SalesStatusCodeProperty =
                BindableProperty.Create(
                propertyName: nameof(SalesStatusCode),
                returnType: typeof(StatusEnum.ApprovalStatusEnum),
                declaringType: typeof(SalesHeaderView),
                defaultValue: null, defaultBindingMode: BindingMode.OneWay,
              propertyChanged: OnStatusChanged
           );

        /// <summary>
        /// IsCustomHeader is a bool flag with no change handler, so anything that depends on it has
        /// to read it through a binding.
        /// </summary>
        public static readonly BindableProperty IsCustomHeaderProperty =
                BindableProperty.Create(
                propertyName: nameof(IsCustomHeader),
                returnType: typeof(bool),
                declaringType: typeof(SalesHeaderView),
                defaultValue: null
            );

        /// <summary>
        /// IsSearchItem is a bool flag with no change handler, like IsCustomHeader.
        /// </summary>
        public static readonly BindableProperty IsSearchItemProperty =
                BindableProperty.Create(
                propertyName: nameof(IsSearchItem),
                returnType: typeof(bool),
                declaringType: typeof(SalesHeaderView),
                defaultValue: null
            );

        /// <summary>
        /// SearchText, SearchSubtext and SearchPlaceholder are strings that default to null and
        /// react to nothing when they change.
        /// </summary>
        public static readonly BindableProperty SearchTextProperty =
                BindableProperty.Create(
                propertyName: nameof(SearchText),
                returnType: typeof(string),
                declaringType: typeof(SalesHeaderView),
                defaultValue: null
            );

        public static readonly BindableProperty SearchSubtextProperty =
                BindableProperty.Create(
                propertyName: nameof(SearchSubtext),
                returnType: typeof(string),
                declaringType: typeof(SalesHeaderView),
                defaultValue: null
            );

        public static readonly BindableProperty SearchPlaceholderProperty =
                BindableProperty.Create(
                propertyName: nameof(SearchPlaceholder),
                returnType: typeof(string),
                declaringType: typeof(SalesHeaderView),
                defaultValue: null
            );

        /// <summary>
        /// The version group holds ShowVersion, SelectedVersion, VersionsList, ShowVersionList and
        /// ShowArrowInVersion. These five properties name Controls.List.VersionComparisonView as
        /// their declaring type, while the others name SalesHeaderView.
        /// </summary>
        public static readonly BindableProperty ShowVersionProperty =
                BindableProperty.Create(
                propertyName: nameof(ShowVersion),
                returnType: typeof(bool),
                declaringType: typeof(Controls.List.VersionComparisonView),
                defaultValue: false
            );

        /// <summary>
        /// SelectedVersion holds a decimal version value and has no change handler, so picking a
        /// version triggers no code in this class.
        /// </summary>
        public static readonly BindableProperty SelectedVersionProperty =
                BindableProperty.Create(
                propertyName: nameof(SelectedVersion),
                returnType: typeof(decimal),
                declaringType: typeof(Controls.List.VersionComparisonView),
                defaultValue: null
            );

        /// <summary>
        /// Unlike CustomView, one default collection is shared by every instance that leaves
        /// VersionsList unset.
        /// </summary>
        public static readonly BindableProperty VersionsListProperty =
                BindableProperty.Create(
                propertyName: nameof(VersionsList),
                returnType: typeof(ObservableCollection<decimal>),
                declaringType: typeof(Controls.List.VersionComparisonView),
                defaultValue: new ObservableCollection<decimal>()
            );

        /// <summary>
        /// ShowVersionList starts false, the same as ShowVersion.
        /// </summary>
        public static readonly BindableProperty ShowVersionListProperty =
                BindableProperty.Create(
                propertyName: nameof(ShowVersionList),
                returnType: typeof(bool),
                declaringType: typeof(Controls.List.VersionComparisonView),
                defaultValue: false
            );

        /// <summary>
        /// ShowArrowInVersion also starts false, so all three version flags read false until they
        /// are set.
        /// </summary>
        public static readonly BindableProperty ShowArrowInVersionProperty =
                BindableProperty.Create(
                propertyName: nameof(ShowArrowInVersion),
                returnType: typeof(bool),
                declaringType: typeof(Controls.List.VersionComparisonView),
                defaultValue: false
            );
    }
}
