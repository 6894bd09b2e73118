/*
 * A framed detail row that shows a title and value pair and can act on an email address or phone
 * number. The constructor makes the control itself the binding context of its content, so inner
 * bindings read the bindable properties declared here. The tap handlers take the target from the
 * tapped ImageButton's CommandParameter rather than from EmailValue or PhoneValue. They then pass
 * it to SchemeUtilities to place a call or start an email.
 */
using DaltaLio.Helpers;
using DaltaLio.Helpers.Utilities;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DaltaLio.Controls.Sales
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SalesDetailsItemView : Frame
    {
        /// <summary>
        /// Each bindable property backs the same-named CLR property below. The string properties
        /// default to null, and IsEmail and IsPhoneNum default to false.
        /// </summary>
        public static readonly BindableProperty DetailTitleProperty =
            BindableProperty.Create(nameof(DetailTitle), typeof(string), typeof(SalesDetailsItemView));

        public static readonly BindableProperty DetailValueProperty =
            BindableProperty.Create(nameof(DetailValue), typeof(string), typeof(SalesDetailsItemView));

        public static readonly BindableProperty IsEmailProperty =
            BindableProperty.Create(nameof(IsEmail), typeof(bool), typeof(SalesDetailsItemView), false);

        public static readonly BindableProperty EmailValueProperty =
            BindableProperty.Create(nameof(EmailValue), typeof(string), typeof(SalesDetailsItemView));

        public static readonly BindableProperty IsPhoneNumProperty =
            BindableProperty.Create(nameof(IsPhoneNum), typeof(bool), typeof(SalesDetailsItemView), false);

        public static readonly BindableProperty PhoneValueProperty =
            BindableProperty.Create(nameof(PhoneValue), typeof(string), typeof(SalesDetailsItemView));

        public SalesDetailsItemView()
        {
            InitializeComponent();
            // Only Content gets this context, so the Frame itself keeps whatever context its
            // parent supplies.
            this.Content.BindingContext = this;
        }

        public void OnCallTapped(object sender, EventArgs e)
        {
            // The cast assumes the handler is attached to an ImageButton; any other sender throws
            // InvalidCastException.
            var senderButton = (Xamarin.Forms.ImageButton)sender;
            // A null parameter becomes an empty string, but a non-string parameter makes the cast
            // throw.
            string number = (string)(senderButton.CommandParameter ?? "");
            SchemeUtilities.PlacePhoneCall(number);
        }

        public void OnEmailTapped(object sender, EventArgs e)
        {
            var senderButton = (Xamarin.Forms.ImageButton)sender;
            // The same null and cast rules as in OnCallTapped apply here.
            string email = (string)(senderButton.CommandParameter ?? "");
            string app_name = "SelsaVik";
            SchemeUtilities.SendEmail(email, app_name, "");
        }

        public string DetailTitle
        {
            get => (string)GetValue(DetailTitleProperty);
            set => SetValue(DetailTitleProperty, value);
        }

        public string DetailValue
        {
            get => (string)GetValue(DetailValueProperty);
            set => SetValue(DetailValueProperty, value);
        }

        public bool IsEmail
        {
            get
            {
                return (bool)GetValue(IsEmailProperty);
            }
            set => SetValue(IsEmailProperty, value);
        }

        public string EmailValue
        {
            get => (string)GetValue(EmailValueProperty);
            set => SetValue(EmailValueProperty, value);
        }

        public bool IsPhoneNum
        {
            get
            {
                return (bool)GetValue(IsPhoneNumProperty); 
            }
            set => SetValue(IsPhoneNumProperty, value);
        }

        public string PhoneValue
        {
            get => (string)GetValue(PhoneValueProperty);
            set => SetValue(PhoneValueProperty, value);
        }
    }
}
