/*
 * Builds a floating action button whose main button opens and closes a menu of option buttons,
 * each of which pushes an HR request page. The open state lives in isRevealed, while raised
 * records whether Expand has moved MainButton to the end of Children. That flag changes which
 * child indexes Collapse animates. The main button's command, each option button's command and
 * OnMenuTapped all close or toggle the menu the same way: rotate the icon, update isRevealed, call
 * OpenFabMenu, then set MenuOptions visibility. Bindable properties feed MainButton through
 * OnPropertyChanged.
 */
using DaltaLio.Helpers.Enums;
using DaltaLio.Views.HR.Attendance.Create;
using DaltaLio.Views.HR.Attendance.Create.OvertimeRequest;
using DaltaLio.Views.HR.Claim.Create.BatchClaim;
using DaltaLio.Views.HR.Leave.Create;
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DaltaLio.CustomRenderer.Fab
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FloatingMenu : Grid
    {

        /// <summary>
        /// BGColor is copied onto MainButton whenever it changes; see OnPropertyChanged.
        /// </summary>
        public static readonly BindableProperty BGColorProperty = BindableProperty.Create("BGColor", typeof(Color), typeof(FloatingMenu));

        public Color BGColor
        {
            get { return (Color)GetValue(BGColorProperty); }
            set { SetValue(BGColorProperty, value); }
        }



        /// <summary>
        /// OpenIcon is the main button's icon while the menu is closed.
        /// </summary>
        public static readonly BindableProperty OpenIconProperty = BindableProperty.Create("OpenIcon", typeof(string), typeof(FloatingMenu));

        public string OpenIcon
        {
            get { return (string)GetValue(OpenIconProperty); }
            set { SetValue(OpenIconProperty, value); }
        }



        /// <summary>
        /// CloseIcon is applied to the main button only while the menu is open, and falls back to
        /// OpenIcon when set to null.
        /// </summary>
        public static readonly BindableProperty CloseIconProperty = BindableProperty.Create("CloseIcon", typeof(string), typeof(FloatingMenu));

        public string CloseIcon
        {
            get { return (string)GetValue(CloseIconProperty); }
            set { SetValue(CloseIconProperty, value); }
        }



        /// <summary>
        /// AnimationTime is in milliseconds, defaults to 100, and is the time handed to
        /// FadeOutAsync when an option button closes the menu.
        /// </summary>
        public static readonly BindableProperty AnimationTimeProperty = BindableProperty.Create("AnimationTime", typeof(int), typeof(FloatingMenu), 100);

        public int AnimationTime
        {
            get { return (int)GetValue(AnimationTimeProperty); }
            set { SetValue(AnimationTimeProperty, value); }
        }



        /// <summary>
        /// ExtraCommand runs with a null parameter after every main-button toggle.
        /// </summary>
        public static readonly BindableProperty ExtraCommandProperty = BindableProperty.Create("ExtraCommand", typeof(System.Windows.Input.ICommand), typeof(FloatingButton));
        public System.Windows.Input.ICommand ExtraCommand
        {
            get { return (System.Windows.Input.ICommand)GetValue(ExtraCommandProperty); }
            set { SetValue(ExtraCommandProperty, value); }
        }



        /// <summary>
        /// OpenFabMenu receives the new open state each time the main button, an option button or a
        /// menu tap changes it.
        /// </summary>
        public Action<bool> OpenFabMenu;



        /// <summary>
        /// isRevealed is true while the menu is open; raised is set by Expand and cleared by
        /// FadeOutAsync.
        /// </summary>
        bool isRevealed, raised;


        public FloatingMenu()
        {
            InitializeComponent();

            MainButton.OnClickCommand = new Command(async () =>
            {

                // The target angle comes from the state before toggling: closed rotates to 45,
                // open rotates back to 0. The await means isRevealed flips only after the 400 ms
                // rotation ends.
                await MainButton.RotateTo(isRevealed ? 0 : 45, 400, Easing.CubicIn); // Rotate button 45 degree
                isRevealed = !isRevealed;
                OpenFabMenu(isRevealed);
                MenuOptions.IsVisible = isRevealed;

                // extra clicked command
                if (ExtraCommand != null)
                    ExtraCommand.Execute(null);
            });
        }

        /// <summary>
        /// The loop starts at 1 because child 0 is treated as the main button. Every later child
        /// must be a FloatingButton or the cast throws. Each one gets a command that fades the
        /// options, rotates the main button back and closes the menu.
        /// </summary>
        void ArrangeChildren(object sender, EventArgs evt)
        {
            for (int i = 1; i < Children.Count; i++)
            {
                Children[i].Rotation = 180;

                // to alter the action command
                ((FloatingButton)Children[i]).ExtraCommand = new Command(async () =>
                {
                    await FadeOutAsync(AnimationTime);
                    await MainButton.RotateTo(0, 400, Easing.CubicIn);

                    isRevealed = false;
                    OpenFabMenu(isRevealed);
                    MenuOptions.IsVisible = isRevealed;
                    MainButton.IconSrc = OpenIcon;
                });
            }   
        }



        public async Task Collapse(int time)
        {
            // raisInd shifts the range when MainButton has been moved last. With 4 children and
            // raised true, children 0 to 2 move to -60, -120 and -180. When raised is false,
            // children 1 to 3 get those same offsets.
            var raisInd = raised ? 1 : 0;
            for (int i = 1 - raisInd; i < Children.Count - raisInd; i++)
                await Children[i].TranslateTo(0, -60 * (i + raisInd), (uint)time);

            // This waits one extra period after the slides before the children are hidden and made
            // input-transparent.
            await Task.Delay(time);

            for (int i = 1 - raisInd; i < Children.Count - raisInd; i++)
            {
                Children[i].IsVisible = false;
                Children[i].InputTransparent = true;
            }

            isRevealed = false;
            MainButton.IconSrc = OpenIcon;

        }

        /// <param name="time">In Milliseconds</param>
        public async Task FadeOutAsync(int time)
        {
            
            // Children.Count - 1 is skipped because Expand puts MainButton last, so only option
            // buttons are faded.
            for (int i = Children.Count - 2; i >= 0; i--)
            {  
                var btn = Children[i];

                await btn.TranslateTo(0, 0, 15);

                // The fade is not awaited, so each button fades while the next one slides to the
                // origin.
                _ = btn.FadeTo(0, 15);
            }

            raised = false;
        }


        public async Task Expand(int time)
        {
            // Raise the FloatingButton
            RaiseChild(MainButton);
            raised = true;

            for (int i = 0; i < Children.Count - 1; i++)
            {
                // for existing btn
                Children[i].Opacity = 1;
                
                // for new one
                Children[i].IsVisible = true;    
                await Children[i].TranslateTo(0, 0, 15);

                Children[i].InputTransparent = false;
            }
        }

        protected override void OnPropertyChanged(string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);

            // Icon updates depend on isRevealed, so a new icon only shows if it matches the
            // current state.
            if (propertyName == BGColorProperty.PropertyName)
                MainButton.BGColor = BGColor;
            else if (propertyName == OpenIconProperty.PropertyName)
            {
                if (!isRevealed)
                    MainButton.IconSrc = OpenIcon;
            }
            else if (propertyName == CloseIconProperty.PropertyName)
            {
                if (CloseIcon == null)
                    CloseIcon = OpenIcon;

                if (isRevealed)
                    MainButton.IconSrc = CloseIcon;
            }
        }




        /// <summary>
        /// Hide relavant fab component with permission restriction
        /// </summary>
        public void UpdateMenu(ObservableCollection<ModuleEnum> modules)
        {
            // Options are only ever hidden here, never re-shown, so a later call with more modules
            // leaves earlier hides in place.
            if (!modules.Contains(ModuleEnum.Absence))
            {
                applyLeaveFab.IsVisible = false;
                applyLieuFab.IsVisible = false;
            }

            if (!modules.Contains(ModuleEnum.Attendance))
            {
                applyShiftFab.IsVisible = false;
                applyOtFab.IsVisible = false;
            }

            if (!modules.Contains(ModuleEnum.Reimbursement))
            {
                applyClaimFab.IsVisible = false;
            }

            // The lieu option is hidden whatever modules contains.
            applyLieuFab.IsVisible = false;
        }



        private async void OnMenuTapped(object sender, EventArgs args)
        {
            await MainButton.RotateTo(0, 800, Easing.CubicIn);
            isRevealed = false;
            OpenFabMenu(isRevealed);
            MenuOptions.IsVisible = isRevealed;

            // The tapped StackLayout's ClassId picks the page to push. Any other id just closes
            // the menu.
            switch (((StackLayout)sender).ClassId)
            {
                case "Apply": // Apply leave
                    await Navigation.PushAsync(new ApplyLeavePage(null, false));
                    break;
                case "Lieu": // Apply lieu
                    await Navigation.PushAsync(new ApplyLeaveLieuPage(null, false));
                    break;
                case "Claim":
                    await Navigation.PushAsync(new SelectBatchPage(false));
                    break;
                case "Shift":
                    await Navigation.PushAsync(new ApplyChangeShiftPage(null, false));
                    break;
                case "OT":
                    await Navigation.PushAsync(new ApplyOvertimeRequestPage(null, false));
                    break;
                default:
                    break;
            }
        }
    }
}
