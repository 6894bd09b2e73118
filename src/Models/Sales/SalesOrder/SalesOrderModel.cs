/*
 * Holds one sales order for Json.NET serialization, with header fields, items, business partner,
 * approval and delivery data, and raises change notifications for most header values through
 * HasNotifyPropertyChanged. Several setters derive other values: SalesOrderDate copies into
 * ItemDate, Status sets StatusCode, and SalesDocStatus sets DocStatusCode based on the current
 * StatusCode, so Status has to be assigned before SalesDocStatus. GetApprovalDetails turns the
 * approval and cancellation lists into a display model, and IsForCurrentUserApproval checks the
 * approval list for one person. SetupTemporaryBPInfo copies contact fields from BpDetails, and the
 * copy constructor takes over only part of the fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DaltaLio.Helpers;
using DaltaLio.Helpers.Constants;
using DaltaLio.Helpers.Enums;
using Newtonsoft.Json;

namespace DaltaLio.Models.Sales.SalesOrder
{
    public class SalesOrderModel : HasNotifyPropertyChanged
    {
        /// <summary>
        /// Starts as an empty string, so SalesDocStatus reads "" rather than null until a value is
        /// set.
        /// </summary>
        [JsonIgnore] private string _salesDocStatus = "";

        #region DocHeaders

        public string Id { get; set; }

        public string DocId { get; set; }
        public DateTime CreatedAt { get; set; }

        [JsonIgnore] 
        private DateTime _updatedAt;
        public DateTime UpdatedAt
        {
            get { return _updatedAt; }
            set
            {
                _updatedAt = value;
                OnPropertyChanged(nameof(UpdatedAt));
            }
        }
        public string DocumentNo { get; set; }
        [JsonIgnore] 
        private string _cardCode;
        public string CardCode
        {
            get => _cardCode;
            set
            {
                _cardCode = value;
                OnPropertyChanged(nameof(CardCode));
            }
        }
        [JsonIgnore] 
        private string _cardName;
        public string CardName
        {
            get => _cardName;
            set
            {
                _cardName = value;
                OnPropertyChanged(nameof(CardName));
            }
        }
        
        [JsonIgnore] 
        private DateTime _salesOrderDate;
        /// <summary>
        /// The setter also assigns ItemDate, so the two are equal right after this is set. ItemDate
        /// can still be changed on its own afterwards.
        /// </summary>
        public DateTime SalesOrderDate
        {
            set
            {
                _salesOrderDate = value;
                ItemDate = value;
                OnPropertyChanged(nameof(SalesOrderDate));
            }
            get => _salesOrderDate;
        }

        [JsonIgnore] 
        private DateTime _itemDate;

        /// <summary>
        /// Kept out of the JSON. It only gets a value through the SalesOrderDate setter or by
        /// direct assignment.
        /// </summary>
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
        private DateTime _docDueDate;
        /// <summary>
        /// Serialized under the key "docDuteDate" exactly. Unlike DocDate, it is not nullable, so
        /// it defaults to DateTime.MinValue when never set.
        /// </summary>
        [JsonProperty(PropertyName = "docDuteDate")]
        public DateTime DocDueDate
        {
            set
            {
                _docDueDate = value;
                OnPropertyChanged(nameof(DocDueDate));
            }
            get => _docDueDate;
        }
        
        [JsonIgnore]
        private DateTime? _docDate;
        /// <summary>
        /// Nullable, so a document date can be absent. SalesOrderApplicationModel passes it on as
        /// it is, null included.
        /// </summary>
        public DateTime? DocDate
        {
            set
            {
                _docDate = value;
                OnPropertyChanged(nameof(DocDate));
            }
            get => _docDate;
        }

        public string BillTo { get; set; }
        public decimal DocumentRate { get; set; }
        public decimal DocumentTotal { get; set; }
        public int PaymentTermsCode { get; set; }
        
        [JsonIgnore] 
        private string _salesEmployee;

        public string SalesEmployee
        {
            set
            {
                _salesEmployee = value;
                OnPropertyChanged(nameof(SalesEmployee));
            }
            get => _salesEmployee;
        }

        public char AuthorizationStatus { get; set; }
        public int DocumentOwner { get; set; }
        
        [JsonIgnore] 
        private string _numAtCard;
        public string NumAtCard
        {
            get => _numAtCard;
            set
            {
                _numAtCard = value;
                OnPropertyChanged(nameof(NumAtCard));
            }
        }

        [JsonIgnore] 
        private bool _isPercent;
        public bool IsPercent
        {
            get => _isPercent;
            set
            {
                _isPercent = value;
                OnPropertyChanged(nameof(IsPercent));
            }
        }                

        [JsonIgnore] 
        private decimal _subtotal;
        public decimal Subtotal
        {
            set
            {
                _subtotal = value;
                OnPropertyChanged(nameof(Subtotal));
            }
            get => _subtotal;
        }
        
        [JsonIgnore] 
        private decimal _totalAmount;
        public decimal TotalAmount
        {
            get { return _totalAmount; }
            set
            {
                _totalAmount = value;
                OnPropertyChanged(nameof(TotalAmount));
            }
        }
        [JsonIgnore] 
        private decimal _userInputDiscount;
        public decimal UserInputDiscount
        {
            get { return _userInputDiscount; }
            set
            {
                _userInputDiscount = value;
                OnPropertyChanged(nameof(UserInputDiscount));
            }
        }
        
        [JsonIgnore] 
        private decimal _discountPercent;
        public decimal DiscountPercent
        {
            get { return _discountPercent; }
            set
            {
                _discountPercent = value;
                OnPropertyChanged(nameof(DiscountPercent));
            }
        }
        
        [JsonIgnore] 
        private decimal _discountAmount;
        public decimal DiscountAmount
        {
            get { return _discountAmount; }
            set
            {
                _discountAmount = value;
                OnPropertyChanged(nameof(DiscountAmount));
            }
        }
        
        [JsonIgnore] 
        private decimal _taxAmount;
        public decimal TaxAmount
        {
            get { return _taxAmount; }
            set
            {
                _taxAmount = value;
                OnPropertyChanged(nameof(TaxAmount));
            }
        }
        
        public DateTime? PostingDate { get; set; }
        public string Employee { get; set; }
        public int ShippingType { get; set; }
        public int SerialNo { get; set; }
        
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
        private string _customerCode;
        public string CustomerCode
        {
            get => _customerCode;
            set
            {
                _customerCode = value;
                OnPropertyChanged(nameof(CustomerCode));
            }
        }
        
        [JsonIgnore] 
        private string _customerName;
        public string CustomerName
        {
            get => _customerName;
            set
            {
                _customerName = value;
                OnPropertyChanged(nameof(CustomerName));
            }
        }
        
        [JsonIgnore] 
        private DateTime _documentDate;
        public DateTime DocumentDate
        {
            set
            {
                _documentDate = value;
                OnPropertyChanged(nameof(DocumentDate));
            }
            get => _documentDate;
        }
        
        [JsonIgnore] 
        private string _address;
        public string Address
        {
            get => _address;
            set
            {
                _address = value;
                OnPropertyChanged(nameof(Address));
            }
        }
        
        public string ShipTo { get; set; }
        public string ShipToCode { get; set; }
        
        [JsonIgnore] 
        private string _contactPerson;
        public string ContactPerson
        {
            get => _contactPerson;
            set
            {
                _contactPerson = value;
                OnPropertyChanged(nameof(ContactPerson));
            }
        }
        public int Contact { get; set; }
        
        [JsonIgnore] 
        private string _mobileNum;
        public string MobileNum
        {
            get => _mobileNum;
            set
            {
                _mobileNum = value;
                OnPropertyChanged(nameof(MobileNum));
            }
        }
        
        [JsonIgnore] 
        private string _telephone1;
        public string Telephone1
        {
            get => _telephone1;
            set
            {
                _telephone1 = value;
                OnPropertyChanged(nameof(Telephone1));
            }
        }
        
        [JsonIgnore] 
        private string _telephone2;
        public string Telephone2
        {
            get => _telephone2;
            set
            {
                _telephone2 =  value;
                OnPropertyChanged(nameof(Telephone2));
            }
        }
        
        [JsonIgnore] 
        private string _email;
        public string Email
        {
            get => _email;
            set
            {
                _email =  value;
                OnPropertyChanged(nameof(Email));
            }
        }
        
        [JsonIgnore] 
        private string _currency;
        public string Currency
        {
            // A null currency reads as StringConstants.DEFAULT_CURRENCY, so the getter never
            // returns null even though the stored value can be null.
            get => _currency ?? StringConstants.DEFAULT_CURRENCY;
            set
            {
                _currency =  value;
                OnPropertyChanged(nameof(Currency));
            }
        }
        public DateTime? ApprovedDate { get; set; }
        public string ApprovedBy { get; set; }
        public string ApprovalRemarks { get; set; }
        
        [JsonIgnore] 
        private string _comments;

        public string Comments
        {
            get => _comments;
            set
            {
                _comments = value;
                OnPropertyChanged(nameof(Comments));
            }
        }
        
        [JsonIgnore] 
        private string _status;

        /// <summary>
        /// The setter notifies for Status, then sets StatusCode from the new value, which notifies
        /// again. Assigning StatusCode directly does not change Status.
        /// </summary>
        public string Status
        {
            get => _status;
            set
            {
                _status = value;
                OnPropertyChanged(nameof(Status));
                StatusCode = StatusEnum.GetApprovalFromEnum(value);
            }
        }

        /// <summary>
        /// Serialized as "docStatus". DocStatusCode is derived from the value only when StatusCode
        /// is already APPROVED at the moment of this set; otherwise it becomes NULL. For example,
        /// with StatusCode still NULL or PENDING, any value gives NULL, and a later change of
        /// Status does not recompute it, so Status must be set first.
        /// </summary>
        [JsonProperty(PropertyName = "docStatus")]
        public string SalesDocStatus
        {
            get => _salesDocStatus;
            set
            {
                _salesDocStatus = value;
                OnPropertyChanged(nameof(SalesDocStatus));
                DocStatusCode = StatusCode == StatusEnum.ApprovalStatusEnum.APPROVED? 
                    DocStatusEnum.GetDocStatusFromEnum(value) : DocStatusEnum.DocumentStatusEnum.NULL;
            }
        }
        
        [JsonIgnore] private bool _isAllowPartialDelivery;
        public bool IsAllowPartialDelivery
        {
            get => _isAllowPartialDelivery;
            set
            {
                _isAllowPartialDelivery = value;
                OnPropertyChanged(nameof(IsAllowPartialDelivery));
            }
        }

        [JsonIgnore] 
        private StatusEnum.ApprovalStatusEnum _statusCode = StatusEnum.ApprovalStatusEnum.NULL;

        /// <summary>
        /// Starts as NULL until Status is set or a value is assigned directly. Changing it does not
        /// recompute DocStatusCode.
        /// </summary>
        public StatusEnum.ApprovalStatusEnum StatusCode
        {
            get => _statusCode;
            set
            {
                _statusCode = value;
                OnPropertyChanged(nameof(StatusCode));
            }
        }

        [JsonIgnore] 
        private DocStatusEnum.DocumentStatusEnum _docStatusCode = DocStatusEnum.DocumentStatusEnum.NULL;

        /// <summary>
        /// Never serialized. It only gets a value from the SalesDocStatus setter or by direct
        /// assignment.
        /// </summary>
        [JsonIgnore]
        public DocStatusEnum.DocumentStatusEnum DocStatusCode
        {
            get => _docStatusCode;
            set
            {
                _docStatusCode = value;
                OnPropertyChanged(nameof(DocStatusCode));
            }
        }
        #endregion
        
        #region DocChild
        public SalesOrderRequesterModel RequesterDetails { get; set; }
        /// <summary>
        /// SalesOrderApplicationModel takes over this same list object, not a copy.
        /// </summary>
        public List<SalesOrderItemModel> DocItems { get; set; }
        public Models.BusinessPartner.BusinessPartnerModel.BusinessPartnerModel BpDetails { get; set; }
        public Models.BusinessPartner.BusinessPartnerModel.BusinessPartnerContactModel BpContact { get; set; }
        /// <summary>
        /// These are public fields rather than properties. Both stay null until filled;
        /// GetApprovalDetails replaces a null list with an empty one on the model.
        /// </summary>
        public List<Models.Common.ApprovalStatusModel> ApprovalStatusList;
        public List<Models.Common.ApprovalStatusModel> CancellationStatusList;
        /// <summary>
        /// Read and written under the key "dolist".
        /// </summary>
        [JsonProperty(PropertyName = "dolist")]
        public List<Models.Sales.DeliveryOrder.SalesOrderDOModel> DeliveredOrders { get; set; }
        #endregion
        
        #region ExtraFieldForInspireMO
        /// <summary>
        /// Copied into SalesOrderApplicationModel.IsDraft when an application model is built from
        /// this order.
        /// </summary>
        public bool IsDraft { get; set; }
        #endregion

        /// <summary>
        /// Shows CardName and adds a second line with the partner code only when BpDetails is set.
        /// For example, CardName "Shop A" with CardCode "C01" gives "Shop A\n(BP#C01)", and without
        /// BpDetails it gives "Shop A".
        /// </summary>
        [JsonIgnore]
        public string HeaderDescription
        {
            get
            {
                var addCode = BpDetails == null ? 
                              "" : "\n(BP#" +BpDetails.CardCode + ")";
                return CardName + addCode;
            }
        }
        
        /// <summary>
        /// Check whether the approval is open for login user approval
        /// </summary>
        /// <param name="currentLoggedInPersonalId">The logged in person ID</param>
        /// <returns>true if approval can be perform by login user</returns>
        public bool IsForCurrentUserApproval(string currentLoggedInPersonalId)
        {
            // Expects ApprovalStatusList to be set. An empty list means nobody is waiting to
            // approve, so the method returns false.
            var approvalList = ApprovalStatusList;
            if (approvalList.Count == 0)
            {
                return false;
            }

            // Only the first entry whose EmployeeDetails.PersonalId matches counts, and later
            // entries for the same person are not looked at. Each entry checked before the match
            // needs EmployeeDetails set.
            var matchingCurrentUserModel =
                approvalList.FirstOrDefault(x => x.EmployeeDetails.PersonalId == currentLoggedInPersonalId);
            if (matchingCurrentUserModel == null)
            {
                return false;
            }

            // True only when that entry's status equals the code StatusEnum gives for PENDING. A
            // person listed with any other status gets false.
            return matchingCurrentUserModel.Status ==
                   StatusEnum.GetApprovalStatusCode(StatusEnum.ApprovalStatusEnum.PENDING);
        }
        
        
        /// <summary>
        /// Retrieve the approval object for UI approval display component
        /// </summary>
        /// <param name="isApprovalDisplay">check for current approval</param>
        /// <returns>Approval object </returns>
        public Models.Common.ApprovalDetailsModel GetApprovalDetails(bool isApprovalDisplay)
        {
            // ApproverPosition starts at 0 and is not changed by this method.
            var details = new Models.Common.ApprovalDetailsModel {ApproverPosition = 0};
            // Null lists are replaced with empty ones on the model itself, so after this call both
            // lists are non-null and the loops below can run with no entries.
            ApprovalStatusList ??= new List<Models.Common.ApprovalStatusModel>();
            CancellationStatusList ??= new List<Models.Common.ApprovalStatusModel>();
            foreach (var approver in ApprovalStatusList)
            {
                // Adds one display row per approver, in list order. Level is CurrStep turned into
                // text, so step 2 gives "2", and the status text comes from
                // StatusEnum.GetApprovalStatusDescription.
                details.Approvers.Add(new Models.Common.ApproverDetailsItem
                {
                    Status = StatusEnum.GetApprovalStatusDescription(approver.Status), 
                    Level = approver.CurrStep + "", 
                    Name = approver.EmployeeDetails.Name
                });
            }

            // Cancellation approvers get rows the same way, except that their status text comes
            // from LeaveHelper.ParseLeaveStatus.
            foreach (var approver in CancellationStatusList)
            {
                details.CancelApprovers.Add(new Models.Common.ApproverDetailsItem
                {
                    Status = LeaveHelper.ParseLeaveStatus(approver.Status), 
                    Level = approver.CurrStep + "", 
                    Name = approver.EmployeeDetails.Name
                });
            }
            return details;
        }

        public SalesOrderModel()
        {
        }

        /// <summary>
        /// Copies only the header fields assigned below. Items, approval lists, delivered orders,
        /// discount, tax, subtotal and document status keep their defaults. Values go through the
        /// property setters, so notifications fire and derived values such as StatusCode and
        /// ItemDate are filled.
        /// </summary>
        public SalesOrderModel(SalesOrderModel salesOrderModel)
        {
            Id = salesOrderModel.Id;
            DocId = salesOrderModel.DocId;
            // Going through the setter also sets StatusCode from the copied string.
            Status = salesOrderModel.Status;
            ReferenceNo = salesOrderModel.ReferenceNo;
            // Also sets ItemDate to the same date.
            SalesOrderDate = salesOrderModel.SalesOrderDate;
            CardCode = salesOrderModel.CardCode;
            CardName = salesOrderModel.CardName;
            // The source getter never returns null, so a source with no currency gives this copy
            // StringConstants.DEFAULT_CURRENCY as a stored value.
            Currency = salesOrderModel.Currency;
            TotalAmount = salesOrderModel.TotalAmount;
            UpdatedAt = salesOrderModel.UpdatedAt;
            Comments = salesOrderModel.Comments;
            NumAtCard = salesOrderModel.NumAtCard;
            BpDetails = salesOrderModel.BpDetails;
            BpContact = salesOrderModel.BpContact;
            Contact = salesOrderModel.Contact;
            Address = salesOrderModel.Address;
            ShipToCode = salesOrderModel.ShipToCode;
            ContactPerson = salesOrderModel.ContactPerson;
            DocDate = salesOrderModel.DocDate;
            DocDueDate = salesOrderModel.DocDueDate;
            PostingDate = salesOrderModel.PostingDate;
        }
        /// <summary>
        /// Does nothing when BpDetails is null. Otherwise it overwrites the address and contact
        /// fields with BpDetails values, null values included, each through its setter so views are
        /// notified.
        /// </summary>
        public void SetupTemporaryBPInfo()
        {
            if (BpDetails == null)
            {
                return;
            }
            Address = BpDetails.ShippingAddress;
            ContactPerson = BpDetails.ContactPerson;
            MobileNum = BpDetails.ContactEL1;
            Telephone1 = BpDetails.Phone1;
            Telephone2 = BpDetails.Phone2;
            Email = BpDetails.Email;
        }
    }
}
