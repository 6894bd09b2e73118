/*
 * Holds the state for two independent dropdown filters, each made of a title, a list of
 * FilterModel options and the selected option kept as a plain string; every value goes through the
 * base class's SetProperty and nothing here ties the selection to the option list.
 */
using System.Collections.ObjectModel;
using DaltaLio.Models.Filter;
using DaltaLio.ViewModels.Common;
using Xamarin.Forms;

namespace DaltaLio.ViewModels.Filter
{
    public class DropdownFilterViewModel : BaseViewModel
    {
        private string _dropdownTitle;
        private ObservableCollection<FilterModel> _dropdownOptions;
        private string _selectedOption;

        private string _secondDropdownTitle;
        private ObservableCollection<FilterModel> _secondDropdownOptions;
        private string _secondSelectedOption;

        /// <summary>
        /// Both option lists start empty rather than null, so a view binding to them or code adding
        /// options finds a collection ready.
        /// </summary>
        public DropdownFilterViewModel()
        {
            DropdownOptions = new ObservableCollection<FilterModel>();
            SecondDropdownOptions = new ObservableCollection<FilterModel>();
        }

        public string DropdownTitle
        {
            get => _dropdownTitle;
            set => SetProperty(ref _dropdownTitle, value);
        }

        public ObservableCollection<FilterModel> DropdownOptions
        {
            get => _dropdownOptions;
            set => SetProperty(ref _dropdownOptions, value);
        }

        /// <summary>
        /// Stores only text, so matching it back to a FilterModel option is left to the caller.
        /// </summary>
        public string SelectedOption
        {
            get => _selectedOption;
            set => SetProperty(ref _selectedOption, value);
        }

        public string SecondDropdownTitle
        {
            get => _secondDropdownTitle;
            set => SetProperty(ref _secondDropdownTitle, value);
        }

        public ObservableCollection<FilterModel> SecondDropdownOptions
        {
            get => _secondDropdownOptions;
            set => SetProperty(ref _secondDropdownOptions, value);
        }

        public string SecondSelectedOption
        {
            get => _secondSelectedOption;
            set => SetProperty(ref _secondSelectedOption, value);
        }
    }
}
