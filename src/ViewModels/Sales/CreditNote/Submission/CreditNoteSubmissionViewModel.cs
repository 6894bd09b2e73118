/*
 * Lists the credit notes of one month, taking the month and year from the month model and the
 * filters from the given query. OnEditItem merges an edited or new note into the loaded list.
 */
using System;
using DaltaLio.Helpers.Enums;
using DaltaLio.Models.Common.Query;
using DaltaLio.Models.Dtos;
using DaltaLio.Models.Sales.CreditNote.Create;
using DaltaLio.Models.Sales.SalesOrder;
using DaltaLio.Repository.Sales;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace DaltaLio.ViewModels.Sales.CreditNote.Submission
{
    public class CreditNoteSubmissionViewModel : SalesListViewModel<CreditNoteModel>
    {
        private readonly CreditNoteRepository _creditNoteRepository;
        public DateTime SelectedMonthYear;
        public SalesOrderMonthModel SalesOrderMonthModel;
        public CreditNoteSubmissionViewModel(SalesOrderMonthModel salesOrderMonthModel, QueryModel queryModel)
        {
            _creditNoteRepository = new CreditNoteRepository();
            SalesOrderMonthModel = salesOrderMonthModel;
            UpdateFiltersByQueryModel(PageNavigationsEnum.PageModules.CN, queryModel);
            UpdateFilterBadge();
            IsSearching = true;
        }

        /// <summary>
        /// Fills in customer code, name and item date from whichever source is present, then merges
        /// the model into Items. With action 1 the model is never added; it is only handed to the
        /// base overload when the list is not empty.
        /// </summary>
        public void OnEditItem(CreditNoteModel model, int action = 0)
        {
            try
            {
                // BpDetails, when present, takes priority over the card fields on the model
                // itself.
                model.CustomerCode = model.BpDetails?.CardCode ?? model.CardCode;
                model.CustomerName = model.BpDetails?.CardName ?? model.CardName;
                model.ItemDate = model.ItemDate ?? model.DocDate;
                model.Status = model.Status;

                // An empty list takes the model directly and clears IsEmpty.
                if (Items.Count == 0 && action != 1)
                {
                    Items.Add(model);
                    IsEmpty = false;
                }
                else
                {
                    var matchingItem = Items.FirstOrDefault(x => x.Id == model.Id);

                    OnEditItem(model, matchingItem, action);

                    // A note with no matching Id is inserted at index 0, so new notes show first.
                    if (matchingItem == null && action != 1)
                    {
                        var _newProduct = model;
                        Items.Insert(0, _newProduct);

                        IsEmpty = Items.Count == 0;

                    }
                }
            }
            catch (Exception)
            {
            }
        }

        public override Task<PaginatedListResponse<CreditNoteModel>> GetItems()
        {
            // Month and year come from the month model given to the constructor.
            return _creditNoteRepository.GetOrderSubmissions(SalesOrderMonthModel.Month, SalesOrderMonthModel.Year, GetQueryParams());
        }

    }
}
