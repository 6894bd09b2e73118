/*
 * Shows and hides a modal loading page over the main page. A static flag makes repeated show calls
 * push only one page and lets dismiss pop only while a page is marked as shown.
 */
using DaltaLio.Views;
using System;
using Xamarin.Forms;

namespace DaltaLio.Helpers.Utilities
{
    public class LoadingHelper
    {

        /// <summary>
        /// The flag is static, so all instances share it. It is set before the push is awaited, so
        /// a second show call during the push returns at once.
        /// </summary>
        static bool isForDismissLoading = false;
        static LoadingHelper loadingHelper;
        public LoadingHelper()
        {//do nothing
        }

        public static LoadingHelper Instance
        {
            get
            {
                if (loadingHelper == null)
                {
                    loadingHelper = new LoadingHelper();
                }
                return loadingHelper;
            }
        }

        public async void OnShowLoadingAsync()
        {
            if (isForDismissLoading) return;

            isForDismissLoading = true;

            await Application.Current.MainPage.Navigation.PushModalAsync(new LoadingIndicatorPage(), false);
            
            return;
        }

        public async void OnDismissLoadingAsync()
        {
            if (!isForDismissLoading) return;

            try
            {
                // The flag is cleared before popping; if the pop throws, the error is swallowed
                // and the flag stays cleared.
                isForDismissLoading = false;

                await Application.Current.MainPage.Navigation.PopModalAsync(false);

                return;
            }
            catch (Exception ex)
            {
                return;
            }
        }
    } // End of class
}
