/*
 * Lets the user pick several proforma invoices submitted for one business partner. Tapping an
 * entry flips its IsSelected flag and keeps SelectedItems in step, and the submit command hands a
 * copy of the selection to MultipleItemSelected.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Input;
using DaltaLio.Models.Common.Query;
using DaltaLio.Models.Dtos;
using System.Linq;
using System.Collections.ObjectModel;
using DaltaLio.Models.Sales.ProfomaInvoice;
using DaltaLio.Repository.Sales;
using Xamarin.Forms;

namespace DaltaLio.ViewModels.Sales.ProfomaInvoice.Selection
{
    public class ProformaInvoiceSelectionViewModel : SalesListViewModel<ProformaInvoiceModel>
    {
        private readonly ProfomaInvoiceRepository _perfomaInvoiceRepository;
        private readonly string _bpCode;

        private ObservableCollection<ProformaInvoiceModel> _selectedItems;
        public ObservableCollection<ProformaInvoiceModel> SelectedItems
        {
            get => _selectedItems;
            set
            {
                SetProperty(ref _selectedItems, value);
            }
        }

        public Action<List<ProformaInvoiceModel>> MultipleItemSelected;

        /// <summary>
        /// Both commands are expression-bodied, so each read of the property creates a new Command.
        /// </summary>
        public ICommand ToggleSelectionCommand => new Command(item =>
        {
            ToggleSingleSelection((ProformaInvoiceModel)item);

        });

        public ICommand SubmitCommand => new Command(OnSubmitSelectedItems);

        public ProformaInvoiceSelectionViewModel(string bpCode)
        {
            _bpCode = bpCode;
            IsSearching = true;
            SelectedItems = new ObservableCollection<ProformaInvoiceModel>();

            _perfomaInvoiceRepository = new ProfomaInvoiceRepository();
        }

        public override Task<PaginatedListResponse<ProformaInvoiceModel>> GetItems()
        {
            // Only the partner code is sent in the query, inserted as given.
            return _perfomaInvoiceRepository.GetInvoiceSubmissions($"bpcode={_bpCode}");
        }

        public void ToggleSingleSelection(ProformaInvoiceModel itemModel)
        {
            // Selecting adds the instance without a duplicate check. Deselecting removes the first
            // selected entry with the same Id, so a different instance with that Id still matches.
            itemModel.IsSelected = !itemModel.IsSelected;

            if (itemModel.IsSelected)
            {
                SelectedItems.Add(itemModel);
            }
            else
            {
                var deselected = SelectedItems.Where(p => p.Id == itemModel.Id).FirstOrDefault();
                if (deselected != null)
                {
                    SelectedItems.Remove(deselected);
                }
            }
        }
        public void OnSubmitSelectedItems()
        {
            // A new list is passed, so later changes to SelectedItems do not alter what the
            // receiver holds. With no handler, nothing happens.
            MultipleItemSelected?.Invoke(new List<ProformaInvoiceModel>(SelectedItems));
        }
    }
}
