/*
 * Loads the message list, page by page, into Messages and runs bulk read and archive actions on
 * selected messages. Selection mode and select-all are copied onto every loaded message, including
 * pages loaded later. A bulk action asks for confirmation and calls the all-messages endpoint when
 * SelectAll is on, or the per-id endpoint otherwise. FinishSelection then updates the rows locally
 * or, after a select-all action, sets IsRefreshing. Outcomes go to the page through SubmitActions
 * as Loading, Success or Error.
 */
using DaltaLio.Helpers;
using DaltaLio.Models.Common;
using DaltaLio.Models.Common.Query;
using DaltaLio.Models.Dtos;
using DaltaLio.Models.General.Messages;
using DaltaLio.Repository.General;
using DaltaLio.RestApiClient;
using DaltaLio.ViewModels.Common;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace DaltaLio.ViewModels.General.Messages
{
    public class MessagesViewModel : BaseViewModel
    {
        private ObservableCollection<MessagesModel> _messages;

        private bool _isSelectionShown;
        private bool _selectAll;

        private readonly MessagesRepository messageRepository;
        public ICommand SelectAllCommand { get; }
        public ICommand ActivateSelectionCommand { get; }
        public ICommand LoadItemsCommand { get; }
        public ICommand LoadMoreItemsCommand { get; }
        public ICommand ArchiveMessageCommand { get; }
        public ICommand SetMessageReadMessageCommand { get; }

        /// <summary>
        /// Invoked without a null check by the bulk actions and FinishSelection, so the page must
        /// set it first.
        /// </summary>
        public Action<ResourceClient<object>> SubmitActions;

        /// <summary>
        /// Raises a change notification on every set, with no check for equality.
        /// </summary>
        public ObservableCollection<MessagesModel> Messages
        {
            get => _messages;
            set
            {
                _messages = value;
                OnPropertyChanged("Messages");
            }
        }

        public bool IsSelectionShown
        {
            get => _isSelectionShown;
            set
            {
                _isSelectionShown = value;
                OnPropertyChanged("IsSelectionShown");
            }
        }
        public bool SelectAll
        {
            get => _selectAll;
            set
            {
                _selectAll = value;
                OnPropertyChanged("SelectAll");
            }
        }

        public MessagesViewModel()
        {
            messageRepository = new MessagesRepository();
            SelectAllCommand = new Command(ToggleSelecAll);
            ActivateSelectionCommand = new Command(ToggleSelection);
            LoadItemsCommand = new Command(OnLoadItems);
            LoadMoreItemsCommand = new Command(OnLoadMoreItems);

            // The command's parameter is the collection to act on. A null parameter makes
            // GetSelectedIds fall back to the IsSelected flags in Messages.
            ArchiveMessageCommand = new Command<ObservableCollection<MessagesModel>>((selectedMessages) =>
            {
                SetMultipleMessageArchive(selectedMessages);
            });

            SetMessageReadMessageCommand = new Command<ObservableCollection<MessagesModel>>((selectedMessages) =>
            {
                SetMultipleMessageAsRead(selectedMessages);
            });

            Messages = new ObservableCollection<MessagesModel>();
            IsRefreshing = true;
        }

        public void ToggleSelecAll()
        {
            // Flips SelectAll and copies the new value onto every loaded message. For example,
            // turning it on with 40 messages loaded marks all 40.
            SelectAll = !SelectAll;
            Messages.ForEach(m => m.IsSelected = SelectAll);
        }

        public void ToggleSelection()
        {
            IsSelectionShown = !IsSelectionShown;
            // Checkbox visibility on each loaded row follows selection mode.
            Messages.ForEach(m => m.IsCheckboxVisible = IsSelectionShown);
        }

        public void ToggleItemSelection(MessagesModel messageModel)
        {
            messageModel.IsSelected = !messageModel.IsSelected;
            // Deselecting any one message clears SelectAll, so the next bulk action goes by id.
            // Selecting the last unselected message does not turn SelectAll back on.
            if (!messageModel.IsSelected) SelectAll = false;
        }

        public async void SetMultipleMessageAsRead(ObservableCollection<MessagesModel> selectedMessages, bool showConfirmation = true)
        {
            try
            {
                List<int> ids = GetSelectedIds(selectedMessages);
                // With no ids nothing happens, and nothing is reported to SubmitActions.
                if (ids.Count > 0)
                {

                    // With showConfirmation false there is no prompt, no Loading report and no
                    // Success report from FinishSelection. Only errors reach SubmitActions.
                    if (showConfirmation)
                    {
                        // The title depends on the count. With 1 id it reads "Read Message", and
                        // with 3 it reads "Read Multiple Message".
                        bool answer = await Application.Current.MainPage.DisplayAlert($"Read{(ids.Count > 1 ? " Multiple " : " ")}Message", "Do you want to set these messages as read?", "OK", "Cancel");
                        if (!answer) return;
                        SubmitActions(ResourceClient<object>.Loading());
                    }

                    // SelectAll picks the endpoint, and the id list is then not sent. It still had
                    // to be non-empty to get here.
                    BaseResponse<string> result = SelectAll ? await messageRepository
                        .SetAllMessageAsRead() : await messageRepository
                        .SetMultipleMessageAsRead(ids);

                    // false selects the read path in FinishSelection rather than removal.
                    FinishSelection(result, false, showConfirmation);

                }
            }
            catch (Exception ex)
            {
                SubmitActions(ResourceClient<object>.Error(ex.Message));
            }
        }
        public async void SetMultipleMessageArchive(ObservableCollection<MessagesModel> selectedMessages)
        {
            try
            {
                List<int> ids = GetSelectedIds(selectedMessages);
                if (ids.Count > 0)
                {
                    // The title follows the same pattern as the read action. With 2 ids it reads
                    // "Delete Multiple Message".
                    bool answer = await Application.Current.MainPage.DisplayAlert($"Delete{(ids.Count > 1 ? " Multiple " : " ")}Message", "Do you want to delete these messages?", "OK", "Cancel");
                    if (!answer) return;

                    SubmitActions(ResourceClient<object>.Loading());

                    BaseResponse<string> result = SelectAll ? await messageRepository.SetAllMessageAsArchive()
                        : await messageRepository.SetMultipleMessageAsArchive(ids);
                    // true removes the rows locally and always reports Success.
                    FinishSelection(result, true, true);
                }
            }
            catch (Exception ex)
            {
                SubmitActions(ResourceClient<object>.Error(ex.Message));
            }
        }

        private List<int> GetSelectedIds(ObservableCollection<MessagesModel> selectedMessages)
        {
            List<int> ids = new List<int>();
            // A null collection means the selection is read from the IsSelected flags in Messages.
            // Otherwise every passed message counts, whatever its flag.
            if (selectedMessages == null) ids = Messages.Where(p => p.IsSelected == true).Select(p => p.Id).ToList();
            else ids = selectedMessages.Select(p => p.Id).ToList();
            return ids;
        }

        private void FinishSelection(BaseResponse<string> messageResponse, bool isForArchive, bool showConfirmation)
        {
            // On failure only Error is reported, and selection mode and flags stay as they were.
            if (messageResponse.Success)
            {
                IsSelectionShown = false;
                // Without SelectAll, local changes apply to rows whose IsSelected is set in
                // Messages, not to the collection passed to the command.
                if (!SelectAll)
                {
                    Messages.ForEach(m => m.IsCheckboxVisible = false);
                    // Copied with ToList so that rows can be removed from Messages inside the loop
                    // without enumerating the collection being changed.
                    List<MessagesModel> selectedMessages = Messages.Where(p => p.IsSelected == true).ToList();
                    foreach (MessagesModel msg in selectedMessages)
                    {
                        if (isForArchive) Messages.Remove(msg);
                        else
                        {
                            // Read rows stay in the list but are unselected, so a later action
                            // does not include them again.
                            msg.IsRead = true;
                            msg.IsSelected = false;
                        }
                    }
                }
                else
                {
                    // After a select-all action the rows are not edited one by one. SelectAll is
                    // reset and IsRefreshing is set instead.
                    SelectAll = false;
                    IsRefreshing = true;
                }
                if (showConfirmation) SubmitActions(ResourceClient<object>.Success(messageResponse.Data, messageResponse.Message));
            }
            else SubmitActions(ResourceClient<object>.Error(messageResponse.Message));
        }

        #region Load Items

        private void OnLoadItems()
        {
            // A refresh is dropped while a fetch runs, so page is not reset in the middle of a
            // fetch.
            if (IsFetching) return;
            page = 1;
            OnLoadMoreItems();
        }

        private async void OnLoadMoreItems()
        {
            if (IsFetching) return;

            IsFetching = true;
            try
            {
                // Past page 1, stops once page exceeds the server's page count. For example, with
                // 5 pages, page 6 makes no request.
                if (page != 1 && page > totalPageCount)
                {
                    IsFetching = false;
                    return;
                }

                PaginatedListResponse<MessagesModel> messageListResponse = await messageRepository.GetMessagesList(GetQueryParams());

                // Rows are cleared only after the first page arrives, so old rows stay visible
                // while it loads.
                if (page == 1) Messages.Clear();

                messageListResponse.Results.ForEach(m =>
                {
                    // New rows take the current mode. They are selected only when selection is
                    // shown and SelectAll is on, so rows loaded after choosing select-all arrive
                    // already selected.
                    m.IsSelected = IsSelectionShown && SelectAll;
                    m.IsCheckboxVisible = IsSelectionShown;
                });

                Messages.AddRange(messageListResponse.Results);

                totalPageCount = messageListResponse.PageCount;
                IsEmpty = Messages.Count == 0;
                // Page advances only on success, so a failed page is requested again next time.
                page++;
            }
            catch (Exception)
            {
                IsEmpty = Messages.Count == 0;
            }
            finally
            {
                IsFetching = false;
                // Both flags are cleared whatever the outcome, including after the early return
                // for a page past the end.
                IsRefreshing = false;
            }
        }

        /// <summary>
        /// The query carries only page size and the current page number.
        /// </summary>
        private string GetQueryParams()
        {
            QueryModel queryModel = new QueryModel
            {
                PageSize = RestClient.PAGE_SIZE,
                PageNumber = page,
            };
            return queryModel.GetQueryString();
        }

        #endregion
    }
}
