/*
 * A Frame-based control, laid out by its compiled XAML, that exposes one bindable string named
 * Progress for bindings and styles to set.
 */
using System;
using Xamarin.Forms.Xaml;
using Xamarin.Forms;

namespace DaltaLio.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CustomProgressView : Frame
    {

        public CustomProgressView()
        {
            InitializeComponent();
            
        }

        /// <summary>
        /// Registered with an empty-string default, and the Progress wrapper below reads and writes
        /// only through it.
        /// </summary>
        public static readonly BindableProperty ProgressProperty =
            BindableProperty.Create("Progress", typeof(string), typeof(CustomProgressView), "");

        public string Progress
        {
            get { return (string)GetValue(ProgressProperty); }
            set { SetValue(ProgressProperty, value); }
        }
    }
}
