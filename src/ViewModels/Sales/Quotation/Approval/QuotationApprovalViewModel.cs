/*
 * Lists quotation approval entries and lets the user approve or reject one. GetItems builds a
 * query string from the base class's query model and asks the repository for a page of entries.
 * The approve and reject commands hand ProcessRequest to SubmitRunner. After the repository call
 * returns, ProcessRequest removes the entry from Items through DeleteItem and returns the server
 * message.
 */
using System.Linq;
using System.Threading.Tasks;
using DaltaLio.Repository.Sales;
using DaltaLio.Models.Dtos;
using DaltaLio.Models.Sales.Quotation;
using DaltaLio.Models.Sales.SalesOrder;
using DaltaLio.Helpers.Enums;

namespace DaltaLio.ViewModels.Sales.Quotation.Approval
{
  public class QuotationApprovalViewModel : SalesListViewModel<QuotationApprovalModel>
  {

    private readonly QuotationRepository _quotationRepository;

    public QuotationApprovalViewModel(System.DateTime? startFilterDate)
    {
      _quotationRepository = new QuotationRepository();
      SetStartDateTime(startFilterDate);
    }

    /// <summary>
    /// The base does not fetch on load; the constructor starts the first load.
    /// </summary>
    public override bool IsRefreshOnLoad()
    {
      return false;
    }


    public override Task<PaginatedListResponse<QuotationApprovalModel>> GetItems()
    {
      var model = GetQueryModel();

      return _quotationRepository.GetQuotationApprovals(model.GetQueryString(true));
    }

    public void DeleteItem(string approvalId)
    {
      // If no entry has this id, delItem is null and is still passed on. Action 1 is the value
      // that the submission list's OnEditItem treats as "never add".
      var delItem = Items.FirstOrDefault(x => x.Id == approvalId);
      OnEditItem(null, delItem, 1);
    }


    public async void OnRejectApplicationCommand(string approvalId, string remarks)
    {
      // While a submission is running, a second tap is dropped here rather than queued.
      if (IsBusy) return;
      await SubmitRunner(ProcessRequest(DetailActionEnum.REJECT, approvalId, remarks), true);
    }



    public async void OnApproveApplicationCommand(string approvalId, string remarks)
    {
      if (IsBusy) return;
      await SubmitRunner(ProcessRequest(DetailActionEnum.APPROVE, approvalId, remarks), true);
    }


    protected async Task<string> ProcessRequest(DetailActionEnum action, string approvalId, string remarks)
    {
      var result = "";
      switch (action)
      {
        case DetailActionEnum.REJECT:
          var rejectResponse = await _quotationRepository.RejectApplication(approvalId, remarks);
          // The entry is removed once RejectApplication returns, without checking the response's
          // Success flag.
          DeleteItem(approvalId);
          result = rejectResponse.Message;
          break;
        case DetailActionEnum.APPROVE:
          var approvedResponse = await _quotationRepository.ApproveApplication(approvalId, remarks);
          DeleteItem(approvalId);
          result = approvedResponse.Message;
          break;
      }
      // An empty server message is replaced by a fixed success text. Any action other than reject
      // or approve leaves result empty, so it also yields that text.
      return result == "" ? "Application processed successfully." : result;
    }



  }
}
