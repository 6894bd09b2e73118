/*
 * Generic base for pages driven by a view model. The constructor stores the view model and makes
 * it the binding context unless a subclass overrides IsBindViewOnLoad to return false.
 * GetDataResult and SubmitResult turn a request status into the shared loading indicator and an
 * error alert. On error, GetDataResult also pops the page, while SubmitResult calls a success
 * callback. Navigate ignores new pushes while one is still awaited.
 */
using System;
using DaltaLio.Helpers.Utilities;
using Xamarin.Forms;
using DaltaLio.ViewModels.Common;
using DaltaLio.RestApiClient;

namespace DaltaLio.Views.Common
{
    public class BaseViewPage<T> : ContentPage where T : BaseViewModel
    {
        protected T ViewModel { get; private set; }

        protected string Title
        {
            get;
            private set;
        }

        protected bool canNavigate = true;

        public BaseViewPage(in T viewModel) : base()
        {
            ViewModel = viewModel;
            // This virtual call runs from the base constructor, so an override executes before the
            // subclass constructor body has set its own fields.
            if (IsBindViewOnLoad())
            {
                this.BindingContext = ViewModel;
            }
        }

        public virtual bool IsBindViewOnLoad()
        {
            return true;
        }

        protected void OnShowLoadingAsync()
        {
            LoadingHelper.Instance.OnShowLoadingAsync();
        }

        protected void OnDismissLoadingAsync()
        {
            LoadingHelper.Instance.OnDismissLoadingAsync();
        }

        protected async void GetDataResult(ResourceClient<object> result)
        {
            // Every non-Loading status hides the indicator first, and a Loading status shows it
            // again below.
            if(result.RequestStatus != RequestStatus.Loading)
            {
                LoadingHelper.Instance.OnDismissLoadingAsync();
            }

            if (result.RequestStatus == RequestStatus.Error )
            {
               // The alert is awaited, so the page is popped only after the user dismisses it.
               await DisplayAlert("Error", result.Message, "OK");
                await Navigation.PopAsync();
            } else if (result.RequestStatus == RequestStatus.Loading)
            {
                LoadingHelper.Instance.OnShowLoadingAsync();
            }
        }

        /// <summary>
        /// Like GetDataResult but stays on the page after an error; runner is invoked only for
        /// Success, and any other status shows the indicator.
        /// </summary>
        protected void SubmitResult(ResourceClient<object> result, Action<ResourceClient<object>> runner)
        {
            if (result.RequestStatus != RequestStatus.Loading)
            {
                LoadingHelper.Instance.OnDismissLoadingAsync();
            }

            if (result.RequestStatus == RequestStatus.Error)
            {
                // The alert is not awaited, so this method returns while it is still showing and
                // the page stays open.
                DisplayAlert("Error", result.Message, "OK");
            } else if(result.RequestStatus == RequestStatus.Success)
            {
                runner.Invoke(result);
            } else
            {
                LoadingHelper.Instance.OnShowLoadingAsync();
            }
        }

       public async void Navigate(ContentPage page)
        {
            if (!canNavigate)
            {
                return;
            }
            // The flag is cleared before the await and restored after it, so a second call made
            // during the push returns early.
            canNavigate = false;
             await Navigation.PushAsync(page);
            canNavigate = true;
        }
    }
}
