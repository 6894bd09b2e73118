/*
 * Selectable sales module entry for a list. Only IsSelected notifies bindings when it changes, so
 * later changes to the other properties are not pushed to a bound view.
 */
using DaltaLio.Helpers;
using System;

namespace DaltaLio.Models.Sales
{
    public class SalesModuleModel : HasNotifyPropertyChanged
    {
        private bool _isSelected;
        public int ModuleId { get; set; }
        public string ModuleTitle { get; set; }
        public string ModuleDescription { get; set; }
        public DateTime ModuleDate { get; set; }
        public string ModulePrice { get; set; }
        public bool IsSelected
        {
            get
            {
                return _isSelected;
            }
            set
            {
                _isSelected = value;
                OnPropertyChanged("IsSelected");
            }
        }
    }
}
