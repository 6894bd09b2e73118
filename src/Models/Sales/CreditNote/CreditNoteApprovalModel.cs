/*
 * Approval record for a credit note, holding the credit note under the JSON name
 * "creditNoteDetails" next to the inherited approval status.
 */
using DaltaLio.Models.Common;
using DaltaLio.Models.Sales.CreditNote.Create;
using Newtonsoft.Json;

namespace DaltaLio.Models.Sales.CreditNote
{
    public class CreditNoteApprovalModel : ApprovalStatusModel
    {
        [JsonProperty("creditNoteDetails")]
        public CreditNoteModel OrderDetails { get; set; }
    }
}
