/*
 * Supplies reusable list-item templates and binding factories for the business partner details
 * page, so the layout code can attach cells and view-model properties without repeating the type
 * or path strings. The four templates are static, so every instance of the page shares them, while
 * each binding method builds a fresh Binding on every call. Paths resolve against the
 * BindingContext of whatever element a binding is applied to.
 */
namespace DaltaLio.Views.Sales.BusinessPartner {
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;
    
    
    public partial class BusinessPartnerDetails : DaltaLio.Views.Common.BaseViewPage<DaltaLio.ViewModels.Sales.BusinessPartner.BusinessPartnerDetailsViewModel> {
        
        /// <summary>
        /// A DataTemplate built from a cell type creates a new cell for each list item, so sharing
        /// one static template across pages does not share cells.
        /// </summary>
        private static readonly global::Xamarin.Forms.DataTemplate DirectionTemplate = new global::Xamarin.Forms.DataTemplate(typeof(global::DaltaLio.ListItems.Sales.BusinessPartner.BusinessPartnerDirectionCell));
        
        private static readonly global::Xamarin.Forms.DataTemplate TelephoneTemplate = new global::Xamarin.Forms.DataTemplate(typeof(global::DaltaLio.ListItems.Sales.BusinessPartner.BusinessPartnerTelephoneCell));
        
        private static readonly global::Xamarin.Forms.DataTemplate ContactPersonTemplate = new global::Xamarin.Forms.DataTemplate(typeof(global::DaltaLio.ListItems.Sales.BusinessPartner.BusinessPartnerContactCell));
        
        private static readonly global::Xamarin.Forms.DataTemplate EmailTemplate = new global::Xamarin.Forms.DataTemplate(typeof(global::DaltaLio.ListItems.Sales.BusinessPartner.BusinessPartnerEmailCell));
        
        /// <summary>
        /// Dotted paths first read BusinessPartnerModel from the context and then the named
        /// property on it, so a null BusinessPartnerModel leaves the target without a value.
        /// </summary>
        private static global::Xamarin.Forms.Binding CustomerPhoneBinding() {
            return new global::Xamarin.Forms.Binding("BusinessPartnerModel.CustomerPhone");
        }
        
        private static global::Xamarin.Forms.Binding CustomerContactBinding() {
            return new global::Xamarin.Forms.Binding("BusinessPartnerModel.CustomerContact");
        }
        
        private static global::Xamarin.Forms.Binding CustomerEmailBinding() {
            return new global::Xamarin.Forms.Binding("BusinessPartnerModel.CustomerEmail");
        }
        
        private static global::Xamarin.Forms.Binding SuperiorRemarksBinding() {
            return new global::Xamarin.Forms.Binding("BusinessPartnerModel.SuperiorRemarks");
        }
        
        /// <summary>
        /// Paths with no dot read properties directly on the binding context, unlike the
        /// BusinessPartnerModel paths above.
        /// </summary>
        private static global::Xamarin.Forms.Binding IsForApprovalBinding() {
            return new global::Xamarin.Forms.Binding("IsForApproval");
        }
        
        private static global::Xamarin.Forms.Binding RejectApplicationCommandBinding() {
            return new global::Xamarin.Forms.Binding("RejectApplicationCommand");
        }
        
        private static global::Xamarin.Forms.Binding ApproveApplicationCommandBinding() {
            return new global::Xamarin.Forms.Binding("ApproveApplicationCommand");
        }
        
        private static global::Xamarin.Forms.Binding MoreOptionMenusBinding() {
            return new global::Xamarin.Forms.Binding("MoreOptionMenus");
        }
        
        private static global::Xamarin.Forms.Binding IsMoreOptionsShownBinding() {
            return new global::Xamarin.Forms.Binding("IsMoreOptionsShown");
        }
        
        /// <summary>
        /// Like the other factories, this returns a new Binding each time, so two controls never
        /// hold the same instance.
        /// </summary>
        private static global::Xamarin.Forms.Binding MenuWidthBinding() {
            return new global::Xamarin.Forms.Binding("MenuWidth");
        }
    }
}
