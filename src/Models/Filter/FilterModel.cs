/*
 * Models one selectable filter option for list screens. FilterTitle and IsSelected raise
 * property-change notifications when set. Static factories build the preset option lists for each
 * module: approval-status filters, document-status filters, and single options from raw values.
 * Every option built from an enum gets its key from the status code and its title from that same
 * code, and it starts selected.
 */
using System.Collections.ObjectModel;
using DaltaLio.Helpers;
using DaltaLio.Helpers.Enums;
using static DaltaLio.Helpers.Enums.StatusEnum;
using System;

namespace DaltaLio.Models.Filter
{
    public class FilterModel : HasNotifyPropertyChanged, ICloneable
    {
        private string _filterTitle;
        private bool _isSelected;

        /// <summary>
        /// FilterKey holds the status code that the factories assign. Unlike FilterTitle, setting
        /// it raises no change notification.
        /// </summary>
        public virtual string FilterKey { get; set; }

        public virtual string FilterTitle
        {
            get => _filterTitle;
            set
            {
                _filterTitle = value;
                OnPropertyChanged(nameof(FilterTitle));
            }
        }

        /// <summary>
        /// FilterValue is set only by ConvertToFilterModel and raises no notification. The status
        /// factories leave it at 0.
        /// </summary>
        public decimal FilterValue { get; set; }

        public virtual object ObjectTag { get; set; }

        public bool IsSelected
        {
            get => _isSelected;
            set
            {
                _isSelected = value;
                OnPropertyChanged(nameof(IsSelected));
            }
        }

        /// <summary>
        /// LEAVE, CLAIM and ATTENDANCE get five options in the order approved, pending, rejected,
        /// draft, cancelled. Every other module gets four options in the order draft, pending,
        /// approved, rejected, with no cancelled option.
        /// </summary>
        public static ObservableCollection<FilterModel> GetStatusFilters(PageNavigationsEnum.PageModules module)
        {
            var filters = new ObservableCollection<FilterModel>();

            if (module == PageNavigationsEnum.PageModules.LEAVE ||
                module == PageNavigationsEnum.PageModules.CLAIM ||
                module == PageNavigationsEnum.PageModules.ATTENDANCE)
            {
                filters.Add(BuildStatusFilterModel(ApprovalStatusEnum.APPROVED));
                filters.Add(BuildStatusFilterModel(ApprovalStatusEnum.PENDING));
                filters.Add(BuildStatusFilterModel(ApprovalStatusEnum.REJECTED));
                filters.Add(BuildStatusFilterModel(ApprovalStatusEnum.DRAFT));
                filters.Add(BuildStatusFilterModel(ApprovalStatusEnum.CANCELLED));

            }
            else
            {
                filters.Add(BuildStatusFilterModel(ApprovalStatusEnum.DRAFT));
                filters.Add(BuildStatusFilterModel(ApprovalStatusEnum.PENDING));
                filters.Add(BuildStatusFilterModel(ApprovalStatusEnum.APPROVED));
                filters.Add(BuildStatusFilterModel(ApprovalStatusEnum.REJECTED));
            }

            return filters;
        }

        /// <summary>
        /// The checks add options one after another, so their order sets the list order. Traced per
        /// module: SO gives open, pending, closed. DO and SI give open, closed, pending, cancelled.
        /// CN gives closed, pending, cancelled. PR passes no check and gives an empty collection.
        /// Any other module gives open, closed.
        /// </summary>
        public static ObservableCollection<FilterModel> GetDocStatusFilters(PageNavigationsEnum.PageModules module)
        {
            var filters = new ObservableCollection<FilterModel>();


            if (module != PageNavigationsEnum.PageModules.PR && module != PageNavigationsEnum.PageModules.CN)
            {
                filters.Add(BuildDocStatusFilterModel(DocStatusEnum.DocumentStatusEnum.OPEN));
            }

            if (module == PageNavigationsEnum.PageModules.SO)
            {
                filters.Add(BuildDocStatusFilterModel(DocStatusEnum.DocumentStatusEnum.PENDING));
            }

            if (module != PageNavigationsEnum.PageModules.PR)
            {
                filters.Add(BuildDocStatusFilterModel(DocStatusEnum.DocumentStatusEnum.CLOSED));
            }

            if (module == PageNavigationsEnum.PageModules.DO || module == PageNavigationsEnum.PageModules.SI ||
                module == PageNavigationsEnum.PageModules.CN)
            {
                filters.Add(BuildDocStatusFilterModel(DocStatusEnum.DocumentStatusEnum.PENDING));
                filters.Add(BuildDocStatusFilterModel(DocStatusEnum.DocumentStatusEnum.CANCELLED));
            }

            return filters;
        }

        /// <summary>
        /// The title is looked up through the status code rather than the enum value, so the key
        /// and the title always come from the same code.
        /// </summary>
        private static FilterModel BuildStatusFilterModel(ApprovalStatusEnum status)
        {
            return new FilterModel
            {
                FilterKey = StatusEnum.GetApprovalStatusCode(status),
                FilterTitle = StatusEnum.GetApprovalStatusDescription(StatusEnum.GetApprovalStatusCode(status)),
                IsSelected = true
            };
        }

        private static FilterModel BuildDocStatusFilterModel(DocStatusEnum.DocumentStatusEnum docStatus)
        {
            return new FilterModel
            {
                FilterKey = DocStatusEnum.GetDocStatusCode(docStatus),
                FilterTitle = DocStatusEnum.GetDocStatusDescription(DocStatusEnum.GetDocStatusCode(docStatus)),
                IsSelected = true
            };
        }

        public static FilterModel ConvertToFilterModel(string key, string name, bool isSelected, decimal value)
        {
            return new FilterModel
            {
                FilterKey = key,
                FilterTitle = name,
                FilterValue = value,
                IsSelected = isSelected
            };
        }

        /// <summary>
        /// MemberwiseClone makes a shallow copy: the string and value fields are copied, but
        /// ObjectTag still points to the same object in both the original and the clone.
        /// </summary>
        public FilterModel Clone()
        {
            return (FilterModel)MemberwiseClone();
        }

        /// <summary>
        /// The explicit ICloneable implementation forwards to the typed Clone, so callers get the
        /// same shallow copy through either path.
        /// </summary>
        object ICloneable.Clone()
        {
            return this.Clone();
        }
    }
}
