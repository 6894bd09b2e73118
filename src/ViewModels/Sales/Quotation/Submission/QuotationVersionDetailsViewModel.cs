/*
 * Compares two versions of the same quotation and lists what differs. The constructor takes every
 * version, offers their version numbers for selection and preselects the first two. Each change of
 * either selected version reruns CheckDiff. CheckDiff rebuilds VersionChanges from the header
 * fields, and rebuilds ItemChanges by matching lines through ItemCode. Both use
 * CreateCollectionOfChanges, which pairs the two values of each property reported as changed.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using DaltaLio.Helpers.Sales;
using DaltaLio.Models.Sales.Quotation;
using DaltaLio.Models.Sales.SalesOrder;
using DaltaLio.ViewModels.Common;

namespace DaltaLio.ViewModels.Sales.Quotation.Submission
{
    public class QuotationVersionDetailsViewModel : BaseViewModel
    {
        private string _refNo;
        private decimal _firstSelectedVersion;
        private decimal _secondSelectedVersion;
        private List<decimal> _versions;
        private ObservableCollection<QuotationModel> _quotationModelItems;
        private ObservableCollection<QuotationDiffModel> _versionChanges;
        private ObservableCollection<QuotationItemDiffModel> _itemChanges;

        public string RefNo
        {
            get { return _refNo; }
            set => SetProperty(ref _refNo, value);
        }

        public decimal FirstSelectedVersion
        {
            get { return _firstSelectedVersion; }
            set
            {
                // Each set reruns CheckDiff, even when the value is unchanged.
                SetProperty(ref _firstSelectedVersion, value);
                CheckDiff();
            }
        }

        public decimal SecondSelectedVersion
        {
            get { return _secondSelectedVersion; }
            set
            {
                SetProperty(ref _secondSelectedVersion, value);
                CheckDiff();
            }
        }

        public List<decimal> Versions
        {
            get { return _versions; }
            set => SetProperty(ref _versions, value);
        }

        public ObservableCollection<QuotationModel> QuotationModelItems
        {
            get { return _quotationModelItems; }
            set => SetProperty(ref _quotationModelItems, value);
        }

        public ObservableCollection<QuotationDiffModel> VersionChanges
        {
            get { return _versionChanges; }
            set => SetProperty(ref _versionChanges, value);
        }

        public ObservableCollection<QuotationItemDiffModel> ItemChanges
        {
            get { return _itemChanges; }
            set => SetProperty(ref _itemChanges, value);
        }

        public QuotationVersionDetailsViewModel(ObservableCollection<QuotationModel> quotationModels)
        {
            // The collection must hold at least two quotations, because the defaults read indexes
            // 0 and 1. The first entry supplies RefNo.
            QuotationModelItems = quotationModels;
            Versions = QuotationModelItems.Select(p => p.Version).ToList();

            VersionChanges = new ObservableCollection<QuotationDiffModel>();
            ItemChanges = new ObservableCollection<QuotationItemDiffModel>();

            //Defaults
            RefNo = QuotationModelItems[0].ReferenceNo;
            // This set runs CheckDiff while the second version is still 0. The real comparison
            // comes from the next line.
            FirstSelectedVersion = QuotationModelItems[0].Version;
            SecondSelectedVersion = QuotationModelItems[1].Version;
        }

        public void CheckDiff()
        {
            // Both result lists are cleared first. If either selected version is not found, they
            // stay empty and IsEmpty is left unchanged.
            VersionChanges = new ObservableCollection<QuotationDiffModel>();
            ItemChanges = new ObservableCollection<QuotationItemDiffModel>();
            var firstVersion = QuotationModelItems
                .Where(p => p.Version == FirstSelectedVersion)
                .FirstOrDefault();

            var secondVersion = QuotationModelItems
                .Where(p => p.Version == SecondSelectedVersion)
                .FirstOrDefault();

            if (firstVersion != null && secondVersion != null )
            {
                VersionChanges = CreateCollectionOfChanges<QuotationModel>(
                firstVersion,
                secondVersion
            );

                ItemChanges = new ObservableCollection<QuotationItemDiffModel>();

                var itemSet = new List<SalesOrderItemModel>();
                // Both DocItems lists must be non-null. Lines from both versions are pooled and
                // then reduced to one entry per ItemCode.
                itemSet.AddRange(firstVersion.DocItems);
                itemSet.AddRange(secondVersion.DocItems);

                var itemCodeGrouping = itemSet
                    .GroupBy(p => p.ItemCode)
                    .Select(g => g.First());
                foreach (var item in itemCodeGrouping.ToList())
                {
                    // Only the first line with this ItemCode is compared on each side; any other
                    // lines with the same code are not.
                    var leftItem = firstVersion.DocItems.Where(p => p.ItemCode == item.ItemCode).FirstOrDefault();
                    var rightItem = secondVersion.DocItems.Where(p => p.ItemCode == item.ItemCode).FirstOrDefault();


                    // A missing side becomes an empty DTO, so a line that was added or removed
                    // shows up against default values.
                    var leftItemDto = leftItem == null ? new SalesOrderItemVersioningDto() : new SalesOrderItemVersioningDto(leftItem);

                    var rightItemDto = rightItem == null ? new SalesOrderItemVersioningDto() : new SalesOrderItemVersioningDto(rightItem);

                    var changes = CreateCollectionOfChanges<SalesOrderItemVersioningDto>(
                        leftItemDto,
                        rightItemDto
                    );

                    // Lines with no changed property are left out. Each kept line is labelled with
                    // its ItemCode.
                    if (changes.Count > 0)
                    {
                        ItemChanges.Add(
                            new QuotationItemDiffModel() { ItemName = "ITEM - ST#" + item.ItemCode, Values = changes }
                        );
                    }
                }

                IsEmpty = VersionChanges.Count == 0 && ItemChanges.Count == 0;
            }
        }

        /// <summary>
        /// Asks QuotationVersionHelper for the names of the changed properties of T. Each value is
        /// then read by reflection from the runtime type of each object, so both objects must have
        /// every named property. A null value becomes "". For example, a property that is null in
        /// the first object and 5 in the second gives Values of "" and "5".
        /// </summary>
        public ObservableCollection<QuotationDiffModel> CreateCollectionOfChanges<T>(
            object firstItem,
            object secondItem
        )
        {
            var propertyList = new ObservableCollection<QuotationDiffModel>();
            foreach (var p in QuotationVersionHelper.GetChangedProperties<T>(firstItem, secondItem))
            {
                var firstVersionSourceKeyValue = firstItem
                        .GetType()
                        .GetProperty(p)
                        .GetValue(firstItem, null);

                var secondVersionSourceKeyValue = secondItem
                        .GetType()
                        .GetProperty(p)
                        .GetValue(secondItem, null);

                var firstValue = firstVersionSourceKeyValue == null ? "" : firstVersionSourceKeyValue.ToString();
                var secondValue = secondVersionSourceKeyValue == null ? "" : secondVersionSourceKeyValue.ToString();

                propertyList.Add(
                    new QuotationDiffModel()
                    {
                        Key = p,
                        Values = new List<string>() { firstValue, secondValue },
                    }
                );
            }
            return propertyList;
        }
    }
}
