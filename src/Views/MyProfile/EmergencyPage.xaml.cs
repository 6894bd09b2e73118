/*
 * A XAML-compiled Frame that binds its controls to a profile view model supplied by a parent,
 * sharing that model instead of creating its own.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using DaltaLio.ViewModels.General.MyProfile;
using Xamarin.Essentials;

namespace DaltaLio.Views.MyProfile
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EmergencyPage : Frame
    {
        public MyProfilePageViewModel vm;

        bool isForDismissLoading;
        
        public EmergencyPage()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Keeps the model in vm and sets it as BindingContext, so code-behind and XAML bindings
        /// use the same instance.
        /// </summary>
        public void SetBindingFromParent(MyProfilePageViewModel viewModel)
        {
            vm = viewModel;

            this.BindingContext = vm;
        }
        void OnPickerSelectedIndexChanged(object sender, EventArgs e)
        {
           
        }

    }
}
