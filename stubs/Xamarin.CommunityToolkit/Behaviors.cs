// Stand-in for Xamarin.CommunityToolkit's behaviours: EventToCommandBehavior runs Command when the
// named event of its element fires; UserStoppedTypingBehavior runs Command once the text of its
// input view has not changed for StoppedTypingTimeThreshold milliseconds. Both take the binding
// context of the element they are attached to, so their bindings resolve against it.
using System;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace Xamarin.CommunityToolkit.Behaviors
{
    public abstract class BaseBehavior<TView> : Behavior<TView> where TView : VisualElement
    {
        public static readonly BindableProperty CommandProperty =
            BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(BaseBehavior<TView>));

        protected TView View { get; private set; }

        public ICommand Command
        {
            get => (ICommand)GetValue(CommandProperty);
            set => SetValue(CommandProperty, value);
        }

        protected void RunCommand(object parameter)
        {
            if (Command?.CanExecute(parameter) == true)
            {
                Command.Execute(parameter);
            }
        }

        protected override void OnAttachedTo(TView bindable)
        {
            base.OnAttachedTo(bindable);
            View = bindable;
            BindingContext = bindable.BindingContext;
            bindable.BindingContextChanged += OnViewBindingContextChanged;
        }

        protected override void OnDetachingFrom(TView bindable)
        {
            bindable.BindingContextChanged -= OnViewBindingContextChanged;
            BindingContext = null;
            View = null;
            base.OnDetachingFrom(bindable);
        }

        private void OnViewBindingContextChanged(object sender, EventArgs e)
        {
            BindingContext = View?.BindingContext;
        }
    }

    public class EventToCommandBehavior : BaseBehavior<VisualElement>
    {
        public static readonly BindableProperty EventNameProperty =
            BindableProperty.Create(nameof(EventName), typeof(string), typeof(EventToCommandBehavior),
                propertyChanged: (bindable, oldValue, newValue) => ((EventToCommandBehavior)bindable).Subscribe());

        private EventInfo _event;
        private Delegate _handler;

        public string EventName
        {
            get => (string)GetValue(EventNameProperty);
            set => SetValue(EventNameProperty, value);
        }

        protected override void OnAttachedTo(VisualElement bindable)
        {
            base.OnAttachedTo(bindable);
            Subscribe();
        }

        protected override void OnDetachingFrom(VisualElement bindable)
        {
            Unsubscribe();
            base.OnDetachingFrom(bindable);
        }

        private void Subscribe()
        {
            Unsubscribe();
            if (View == null || string.IsNullOrEmpty(EventName))
            {
                return;
            }
            _event = View.GetType().GetRuntimeEvent(EventName)
                ?? throw new ArgumentException($"{View.GetType().Name} has no event {EventName}.");
            var method = typeof(EventToCommandBehavior).GetTypeInfo().GetDeclaredMethod(nameof(OnEvent));
            _handler = method.CreateDelegate(_event.EventHandlerType, this);
            _event.AddEventHandler(View, _handler);
        }

        private void Unsubscribe()
        {
            if (_event != null && View != null)
            {
                _event.RemoveEventHandler(View, _handler);
            }
            _event = null;
            _handler = null;
        }

        private void OnEvent(object sender, EventArgs e)
        {
            // The event args are always passed as the command parameter. The toolkit's behaviour
            // also has CommandParameter and EventArgsConverter properties and passes those first
            // when they are set.
            RunCommand(e);
        }
    }

    public class UserStoppedTypingBehavior : BaseBehavior<InputView>
    {
        public static readonly BindableProperty StoppedTypingTimeThresholdProperty =
            BindableProperty.Create(nameof(StoppedTypingTimeThreshold), typeof(int), typeof(UserStoppedTypingBehavior), 1000);

        private CancellationTokenSource _typing;

        public int StoppedTypingTimeThreshold
        {
            get => (int)GetValue(StoppedTypingTimeThresholdProperty);
            set => SetValue(StoppedTypingTimeThresholdProperty, value);
        }

        protected override void OnAttachedTo(InputView bindable)
        {
            base.OnAttachedTo(bindable);
            bindable.TextChanged += OnTextChanged;
        }

        protected override void OnDetachingFrom(InputView bindable)
        {
            bindable.TextChanged -= OnTextChanged;
            _typing?.Cancel();
            base.OnDetachingFrom(bindable);
        }

        private async void OnTextChanged(object sender, TextChangedEventArgs e)
        {
            _typing?.Cancel();
            var typing = _typing = new CancellationTokenSource();
            try
            {
                await Task.Delay(StoppedTypingTimeThreshold, typing.Token);
            }
            catch (TaskCanceledException)
            {
                return;
            }
            Device.BeginInvokeOnMainThread(() =>
            {
                if (!typing.IsCancellationRequested)
                {
                    // The command always receives the new text, however short. The toolkit's
                    // behaviour also offers CommandParameter, MinimumLengthThreshold and keyboard
                    // dismissal, none of which this stub has.
                    RunCommand(e.NewTextValue);
                }
            });
        }
    }
}
