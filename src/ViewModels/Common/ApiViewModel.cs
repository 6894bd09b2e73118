/*
 * Wraps server calls so that loading, success and error states reach the page through two
 * callbacks: GetDataActions for reads and SubmitActions for writes. Each runner sets a busy flag
 * and awaits the task it is handed. It then reports the outcome as a ResourceClient value and
 * clears the flag, turning any exception into an error state that carries the exception's message.
 */
using static DaltaLio.Helpers.Extensions;
using DaltaLio.RestApiClient;
using System;
using System.Threading.Tasks;

namespace DaltaLio.ViewModels.Common
{
    public class ApiViewModel : BaseViewModel
    {
        public Action<ResourceClient<object>>? SubmitActions;
        public Action<ResourceClient<object>>? GetDataActions;

        public ApiViewModel() { }

        /// <summary>
        /// Returns operations that is GET crud operation
        /// </summary>
        public async Task FetchingRunner(Task action, bool isWithLoadingDlg = false)
        {
            
            // Returns early only when a fetch and a pull-to-refresh are both marked active; either
            // flag alone still lets the fetch run.
            if (IsFetching && IsRefreshing) return;
            IsFetching = true;
            if (isWithLoadingDlg)
            {
                GetDataActions?.Invoke(ResourceClient<object>.Loading());
            }
            try
            {
                await action;
                GetDataActions?.Invoke(ResourceClient<object>.Success(null, ""));
            }
            catch (Exception e)
            {
                GetDataActions?.Invoke(ResourceClient<object>.Error(e.Message));
            }

            IsFetching = false;
            IsRefreshing = false;
        }


        /// <summary>
        /// Returns operations that is PUT, POST, DELETE crud operation
        /// </summary>
        /// <param name="action">server action</param>
        public async Task SubmitRunner(Task<string> action, bool isDefaultSuccess = true)
        {
            if (IsBusy) return;
            IsBusy = true;
            SubmitActions.Invoke(ResourceClient<object>.Loading());
            try
            {
                var response = await action;
                // When isDefaultSuccess is false, no success state is sent, so the caller must
                // report the outcome itself after the Loading state.
                if (isDefaultSuccess) SubmitActions.Invoke(ResourceClient<object>.Success(null, response));
            }
            catch (Exception e)
            {
                SubmitActions.Invoke(ResourceClient<object>.Error(e.Message));
            }
            IsBusy = false;
        }
    }
}
