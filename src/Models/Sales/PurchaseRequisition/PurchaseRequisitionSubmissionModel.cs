/*
 * Holds one purchase requisition as a display row and raises change notifications for each
 * settable value through HasNotifyPropertyChanged. It is built either empty or from a
 * PurchaseRequisitionModel. PRStatus, StatusCode and IsOpen are all worked out from the Status
 * string on each read, and they raise no notifications of their own.
 */
using System;
using DaltaLio.Helpers;
using DaltaLio.Helpers.Enums;
using Newtonsoft.Json;

namespace DaltaLio.Models.Sales.PurchaseRequisition
{
    public class PurchaseRequisitionSubmissionModel:HasNotifyPropertyChanged
    {
        public string Id { get; set; }
        
        [JsonIgnore]
        private string _referenceNo;
        
        public string ReferenceNo
        {
            get => _referenceNo;
            set
            {
                _referenceNo = value;
                OnPropertyChanged(nameof(ReferenceNo));
            }
        }
        
        [JsonIgnore]
        private DateTime _purchaseDate;
        
        /// <summary>
        /// Setting PurchaseDate also sets ItemDate to the same value, so both notify. ItemDate
        /// itself is never serialized.
        /// </summary>
        public DateTime PurchaseDate
        {
            get => _purchaseDate;
            set
            {
                _purchaseDate = value;
                ItemDate = value;
                OnPropertyChanged(nameof(PurchaseDate));
            }
        }
        
        [JsonIgnore]
        private DateTime _itemDate;

        [JsonIgnore]
        public DateTime ItemDate
        {
            set
            {
                _itemDate = value;
                OnPropertyChanged(nameof(ItemDate));
            }
            get => _itemDate;
        }
        
        [JsonIgnore]
        private string _status;
        
        public string Status
        {
            get => _status;
            set
            {
                _status = value;
                OnPropertyChanged(nameof(Status));
            }
        }
        
        /// <summary>
        /// PRStatus and StatusCode always return the same value. A change to Status notifies only
        /// Status, not these derived values.
        /// </summary>
        public StatusEnum.ApprovalStatusEnum PRStatus => StatusEnum.GetApprovalFromEnum(Status);
        
        [JsonIgnore]
        private int _itemCount;
        
        public int ItemCount
        {
            get => _itemCount;
            set
            {
                _itemCount = value;
                OnPropertyChanged(nameof(ItemCount));
            }
        }
        
        [JsonIgnore]
        private decimal _totalAmount;
        
        public decimal TotalAmount
        {
            get => _totalAmount;
            set
            {
                _totalAmount = value;
                OnPropertyChanged(nameof(TotalAmount));
            }
        }
        
        [JsonIgnore]
        private string _currency;
        
        public string Currency
        {
            // A null currency reads as StringConstants.DEFAULT_CURRENCY, so this getter never
            // returns null even when nothing was set.
            get => _currency ?? Helpers.Constants.StringConstants.DEFAULT_CURRENCY;
            set
            {
                _currency = value;
                OnPropertyChanged(nameof(Currency));
            }
        }

        /// <summary>
        /// True only for PENDING and DRAFT. Every other status, including NULL, counts as not open.
        /// </summary>
        public bool IsOpen
        {
            get
            {
                var s = PRStatus;
                return s == StatusEnum.ApprovalStatusEnum.PENDING ||
                       s == StatusEnum.ApprovalStatusEnum.DRAFT;
            }
        }
        public StatusEnum.ApprovalStatusEnum StatusCode => StatusEnum.GetApprovalFromEnum(Status);
        public PurchaseRequisitionSubmissionModel()
        {}
        /// <summary>
        /// Leaves TotalAmount and Currency unset, so Currency reads as the default. A null DocDate
        /// becomes the current time, and the setter copies it into ItemDate. model.PRItems must not
        /// be null, because its Count is read directly.
        /// </summary>
        public PurchaseRequisitionSubmissionModel(PurchaseRequisitionModel model)
        {
            Id = model.Id;
            ReferenceNo = model.BPReferenceNo;
            PurchaseDate = model.DocDate ?? DateTime.Now;
            Status = model.Status;
            ItemCount = model.PRItems.Count;
        }
    }
}
