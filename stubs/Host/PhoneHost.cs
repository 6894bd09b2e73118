// Stand-in for the phone: the part of a platform head that starts the app (Forms.Init, the platform
// services, LoadApplication(new App(...))) and the person at the screen, who reads the page, taps,
// types and answers dialogs. Tests drive the app through this class exactly as Program does.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using DaltaLio.Controls.Buttons;
using DaltaLio.CustomRenderer;
using DaltaLio.Helpers.Constants;
using DaltaLio.Repository.General;
using Plugin.LocalNotification;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using static DaltaLio.Helpers.Enums.CustomerEnum;

namespace DaltaLio.Host
{
    public class HostOptions
    {
        public CustomerEnumType Customer { get; set; } = CustomerEnumType.DaltaLio;
        public string Server { get; set; }
        public string DataFolder { get; set; }
    }

    public class PhoneHost
    {
        static bool platformReady;

        public static string DataFolder { get; private set; }

        /// <summary>
        /// Answers for the next dialogs, in order: an alert takes its accept or cancel text (or
        /// yes/no), an action sheet a button's text, a prompt the text typed. With none queued an
        /// alert is accepted, an action sheet takes its first button and a prompt is confirmed empty.
        /// </summary>
        public Queue<string> Answers { get; } = new Queue<string>();

        public App App { get; private set; }

        Page _shown;

        /// <summary>
        /// The picker whose dialog is up: a Focus on a picker opens it, as a phone does, until a
        /// value is chosen or the back button closes it.
        /// </summary>
        static VisualElement open;

        static int pushes = 1000;

        /// <summary>
        /// Kept in the Essentials stand-in's list of requests, so the log holds the device's
        /// answers and requests in the order they happened.
        /// </summary>
        public static void Record(string entry) => Xamarin.Essentials.StandIn.Record(entry);

        public static List<string> Log
        {
            get
            {
                lock (Xamarin.Essentials.StandIn.Requests)
                {
                    return Xamarin.Essentials.StandIn.Requests.ToList();
                }
            }
        }

        public static PhoneHost Start(HostOptions options)
        {
            DataFolder = Path.GetFullPath(options.DataFolder ?? Path.Combine(Path.GetTempPath(), "daltalio-host"));
            Directory.CreateDirectory(DataFolder);
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", DataFolder);
            Xamarin.Essentials.StandIn.DataFolder = DataFolder;
            Constants.APP_CUSTOMER = options.Customer;
            if (options.Server != null)
                Constants.BASE_URL = options.Server;

            if (!platformReady)
            {
                // Loaded before the first DependencyService lookup, which registers the XAML
                // resource loader only from the assemblies loaded by then.
                _ = typeof(Xamarin.Forms.Xaml.Extensions).Assembly;
                Device.PlatformServices = new HostPlatformServices();
                Device.Info = new HostDeviceInfo();
                Device.SetIdiom(TargetIdiom.Phone);
                Device.SetFlags(new string[0]);
                DependencyService.Register<ISystemResourcesProvider, HostSystemResources>();
                DependencyService.Register<IFileDownloader, HostFileDownloader>();
                DependencyService.Register<ILocationService, HostLocationService>();
                DependencyService.Register<IToolbarItemBadgeService, HostToolbarItemBadgeService>();
                DependencyService.Register<IAttachmentService, HostAttachmentService>();
                DependencyService.Register<IPermissionService, HostPermissionService>();
                DependencyService.Register<IOpenFile, HostOpenFile>();
                DependencyService.Register<IOrientationService, HostOrientationService>();
                DependencyService.Register<AppVersionGetter, HostAppVersionGetter>();
                DependencyService.Register<ILocalWebBaseUrl, HostLocalWebBaseUrl>();
                platformReady = true;
            }

            var host = new PhoneHost();
            open = null;
            MessagingCenter.Subscribe<Page, AlertArguments>(host, Page.AlertSignalName, (page, args) => host.Answer(args));
            MessagingCenter.Subscribe<Page, ActionSheetArguments>(host, Page.ActionSheetSignalName, (page, args) => host.Answer(args));
            MessagingCenter.Subscribe<Page, PromptArguments>(host, Page.PromptSignalName, (page, args) => host.Answer(args));

            App.ScreenWidth = Device.Info.ScaledScreenSize.Width;
            App.ScreenHeight = Device.Info.ScaledScreenSize.Height;
            host.App = MainThread.Invoke(() => new App(new HostDeviceOrientation()));
            return host;
        }

        /// <summary>
        /// Switches the phone off: the app's process ends, and with it every subscription it made to
        /// messages and notification taps, which would otherwise answer the next app's.
        /// </summary>
        public void Stop()
        {
            MessagingCenter.Unsubscribe<Page, AlertArguments>(this, Page.AlertSignalName);
            MessagingCenter.Unsubscribe<Page, ActionSheetArguments>(this, Page.ActionSheetSignalName);
            MessagingCenter.Unsubscribe<Page, PromptArguments>(this, Page.PromptSignalName);
            typeof(MessagingCenter).GetMethod("ClearSubscribers", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);
            foreach (var handler in new[] { "NotificationReceived", "NotificationTapped" })
                typeof(NotificationCenter).GetField(handler, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(NotificationCenter.Current, null);
        }

        string NextAnswer()
        {
            lock (Answers)
            {
                return Answers.Count > 0 ? Answers.Dequeue() : null;
            }
        }

        void Answer(AlertArguments args)
        {
            var answer = NextAnswer();
            var accepted = answer == null || answer == args.Accept || answer.Equals("yes", StringComparison.OrdinalIgnoreCase) || args.Cancel == null;
            Record($"alert {args.Title}: {args.Message} -> {(accepted ? args.Accept ?? args.Cancel : args.Cancel)}");
            args.SetResult(accepted);
        }

        void Answer(ActionSheetArguments args)
        {
            var answer = NextAnswer() ?? args.Buttons?.FirstOrDefault() ?? args.Destruction ?? args.Cancel;
            Record($"action sheet {args.Title}: {string.Join(" | ", args.Buttons ?? new string[0])} -> {answer}");
            args.SetResult(answer);
        }

        void Answer(PromptArguments args)
        {
            var answer = NextAnswer() ?? "";
            Record($"prompt {args.Title}: {args.Message} -> {answer}");
            args.SetResult(answer);
        }

        /// <summary>
        /// The page on the screen: the top modal page, else what the main page shows through its
        /// flyout, navigation and tabs. A newly shown page gets its Appearing, as a platform does.
        /// </summary>
        public Page Shown
        {
            get
            {
                if (!MainThread.IsCurrent)
                    return MainThread.Invoke(() => Shown);
                var root = Application.Current?.MainPage;
                if (root == null)
                    return null;
                var modal = Application.Current.NavigationProxy.ModalStack.LastOrDefault();
                var shown = Resolve(modal ?? root);
                Enable(root);
                if (modal != null)
                    Enable(modal);
                if (shown != _shown)
                {
                    Close();
                    _shown?.SendDisappearing();
                    _shown = shown;
                    shown.SendAppearing();
                }
                return shown;
            }
        }

        static Page Resolve(Page page)
        {
            switch (page)
            {
                case FlyoutPage flyout:
                    return flyout.IsPresented ? flyout.Flyout : Resolve(flyout.Detail);
                case NavigationPage navigation:
                    return navigation.CurrentPage == null ? navigation : Resolve(navigation.CurrentPage);
                case TabbedPage tabbed:
                    return tabbed.CurrentPage == null ? tabbed : Resolve(tabbed.CurrentPage);
                default:
                    return page;
            }
        }

        static readonly ConditionalWeakTable<Element, object> hooked = new ConditionalWeakTable<Element, object>();

        static void Enable(Element element)
        {
            if (element is VisualElement visual)
                visual.IsPlatformEnabled = true;
            // A platform finishes a pop on its main thread after the work at hand, so the code that
            // popped a page still navigates its stack (e.g. removes itself, then pushes the next page).
            if (element is NavigationPage navigation && hooked.TryAdd(navigation, null))
                ((INavigationPageController)navigation).PopRequested += (sender, args) =>
                {
                    var popped = new System.Threading.Tasks.TaskCompletionSource<bool>();
                    MainThread.Post(() => popped.SetResult(true));
                    args.Task = popped.Task;
                };
            if ((element is Picker || element is DatePicker || element is TimePicker) && hooked.TryAdd(element, null))
                ((VisualElement)element).FocusChangeRequested += (sender, args) =>
                {
                    args.Result = true;
                    if (args.Focus)
                        Open((VisualElement)sender);
                    else if (sender == open)
                        Close();
                };
            foreach (var child in ((IElementController)element).LogicalChildren.ToList())
                Enable(child);
        }

        /// <summary>
        /// Waits until the condition holds, looking at the screen as it goes; false after the timeout.
        /// </summary>
        public bool WaitFor(Func<bool> condition, int timeoutMs = 10000)
        {
            var until = DateTime.UtcNow.AddMilliseconds(timeoutMs);
            while (DateTime.UtcNow < until)
            {
                try
                {
                    // The condition runs on the caller's thread: it may wait for the server, whose
                    // answers the app's awaits bring back to the main thread.
                    _ = Shown;
                    if (condition())
                        return true;
                }
                catch (InvalidOperationException)
                {
                }
                Thread.Sleep(50);
            }
            return false;
        }

        public T WaitForPage<T>(int timeoutMs = 10000) where T : Page
        {
            return WaitFor(() => Shown is T, timeoutMs) ? (T)Shown : null;
        }

        /// <summary>
        /// Waits until no loading page is up and the screen has stayed the same for a moment.
        /// </summary>
        public void Settle(int quietMs = 300, int timeoutMs = 15000)
        {
            var until = DateTime.UtcNow.AddMilliseconds(timeoutMs);
            string last = null;
            var since = DateTime.UtcNow;
            while (DateTime.UtcNow < until)
            {
                string now;
                try
                {
                    now = Describe();
                }
                catch (InvalidOperationException)
                {
                    now = null;
                }
                if (now != last || (Shown is Views.LoadingIndicatorPage))
                {
                    last = now;
                    since = DateTime.UtcNow;
                }
                else if ((DateTime.UtcNow - since).TotalMilliseconds >= quietMs)
                {
                    return;
                }
                Thread.Sleep(50);
            }
        }

        /// <summary>
        /// The visible views of the shown page, in tree order, with list items realized from their
        /// templates (those carry their item in BindingContext).
        /// </summary>
        public List<Element> Views()
        {
            if (!MainThread.IsCurrent)
                return MainThread.Invoke(() => Views());
            var views = new List<Element>();
            var page = Shown;
            if (page != null)
                Collect(page, views);
            return views;
        }

        static void Collect(Element element, List<Element> views)
        {
            if (element is VisualElement visual && !visual.IsVisible)
                return;
            views.Add(element);
            if (element is ListView list)
            {
                foreach (var item in Items(list.ItemsSource, list.IsGroupingEnabled))
                    Collect(Realize(list.ItemTemplate, item, list), views);
                return;
            }
            if (element is ItemsView items)
            {
                foreach (var item in Items(items.ItemsSource, false))
                {
                    var row = Realize(items.ItemTemplate, item, items);
                    row.SetValue(SelectedRowProperty, items is SelectableItemsView selectable && (Equals(selectable.SelectedItem, item) || selectable.SelectedItems?.Contains(item) == true));
                    Collect(row, views);
                }
                return;
            }
            foreach (var child in ((IElementController)element).LogicalChildren.ToList())
                Collect(child, views);
        }

        static IEnumerable<object> Items(IEnumerable source, bool grouped)
        {
            if (source == null)
                return new object[0];
            var items = source.Cast<object>().ToList();
            return grouped ? items.SelectMany(group => ((IEnumerable)group).Cast<object>()).ToList() : items;
        }

        static Element Realize(DataTemplate template, object item, BindableObject container)
        {
            if (template is DataTemplateSelector selector)
                template = selector.SelectTemplate(item, container);
            var content = template?.CreateContent() as Element ?? new Label { Text = item?.ToString() };
            if (content is ViewCell cell)
                content = cell.View;
            if (content is TextCell textCell)
                content = new Label { Text = textCell.Text };
            // Parented to the list as a platform's item views are, so they reach the page's navigation.
            content.Parent = container as Element;
            content.BindingContext = item;
            return content;
        }

        public string Describe()
        {
            if (!MainThread.IsCurrent)
                return MainThread.Invoke(() => Describe());
            var page = Shown;
            if (page == null)
                return "(no page)";
            var text = new StringBuilder($"== {page.GetType().Name} \"{page.Title}\"\n");
            foreach (var item in page.ToolbarItems)
                text.Append($"  [toolbar] {(string.IsNullOrEmpty(item.Text) ? File(item.IconImageSource) : item.Text)}\n");
            foreach (var element in Views())
            {
                if ((bool)element.GetValue(SelectedRowProperty))
                    text.Append("  [selected]\n");
                switch (element)
                {
                    case Label label when !string.IsNullOrWhiteSpace(Text(label)):
                        text.Append($"  {Text(label)}\n");
                        break;
                    case Button button:
                        text.Append($"  [button] {(string.IsNullOrEmpty(button.Text) ? File(button.ImageSource) : Flat(button.Text))}\n");
                        break;
                    case Entry entry:
                        text.Append($"  [entry {entry.Placeholder}] {entry.Text}\n");
                        break;
                    case Editor editor:
                        text.Append($"  [editor {editor.Placeholder}] {editor.Text}\n");
                        break;
                    case Picker picker:
                        text.Append($"  [picker {picker.Title}] {(picker.SelectedIndex >= 0 && picker.SelectedIndex < picker.Items.Count ? picker.Items[picker.SelectedIndex] : "")}\n");
                        break;
                    case DatePicker date:
                        text.Append($"  [date] {date.Date:yyyy-MM-dd}\n");
                        break;
                    case TimePicker time:
                        text.Append($"  [time] {time.Time:hh\\:mm}\n");
                        break;
                    case ImageButton _:
                    case Image _ when Untitled(element):
                        var name = Names(element).Take(2).FirstOrDefault(n => !string.IsNullOrEmpty(n));
                        text.Append($"  [image{(name == null ? "" : " " + name)}] {Names(element)[2]}\n");
                        break;
                    case Image image when isBound(image, VisualElement.IsVisibleProperty):
                        text.Append($"  [mark] {Names(image)[2]}\n");
                        break;
                    case CustomCheckboxView box:
                        text.Append($"  [check {Names(box).First(name => !string.IsNullOrEmpty(name))}] {(box.IsSelected ? "on" : "off")}\n");
                        break;
                }
            }
            switch (open)
            {
                case Picker picker:
                    text.Append($"  [open picker {picker.Title}] {string.Join(" | ", picker.Items)}\n");
                    break;
                case DatePicker date:
                    text.Append($"  [open date] {date.Date:yyyy-MM-dd}\n");
                    break;
                case TimePicker time:
                    text.Append($"  [open time] {time.Time:hh\\:mm}\n");
                    break;
            }
            return text.ToString();
        }

        /// <summary>
        /// A text as the screen shows it on one line: line breaks read as spaces.
        /// </summary>
        static string Flat(string text) => text?.Replace("\r\n", " ").Replace('\n', ' ').Trim();

        static string Text(Label label) => Flat(label.Text ?? label.FormattedText?.ToString());

        /// <summary>
        /// A list row that its CollectionView holds as selected, as a phone shows by its Selected state.
        /// </summary>
        static readonly BindableProperty SelectedRowProperty = BindableProperty.CreateAttached("SelectedRow", typeof(bool), typeof(PhoneHost), false);

        /// <summary>
        /// Whether a property follows a binding: an image shown by its row's state is a mark, not decoration.
        /// </summary>
        static readonly Func<BindableObject, BindableProperty, bool> isBound = (Func<BindableObject, BindableProperty, bool>)typeof(BindableObject)
            .GetMethod("GetIsBound", BindingFlags.NonPublic | BindingFlags.Instance).CreateDelegate(typeof(Func<BindableObject, BindableProperty, bool>));

        static string File(ImageSource source) => (source as FileImageSource)?.File;

        /// <summary>
        /// The names a view with no text of its own goes by: its ClassId, its x:Name, the file it shows
        /// (or "checkbox").
        /// </summary>
        static string[] Names(Element element) => new[] { element.ClassId, element.StyleId, element is CustomCheckboxView ? "checkbox" : File((element as Image)?.Source ?? (element as ImageButton)?.Source ?? (element as Button)?.ImageSource) };

        /// <summary>
        /// An image a finger can tap whose tap covers no text that would name it.
        /// </summary>
        static bool Untitled(Element element)
        {
            for (var current = element; current != null && !(current is Page) && !(current is ItemsView) && !(current is ListView); current = current.Parent)
            {
                if (current is View view && view.GestureRecognizers.OfType<TapGestureRecognizer>().Any())
                    return !HasText(view);
            }
            return false;
        }

        static bool HasText(Element element)
        {
            if (element is VisualElement visual && !visual.IsVisible)
                return false;
            return element is Label label && !string.IsNullOrWhiteSpace(Text(label)) || ((IElementController)element).LogicalChildren.Any(HasText);
        }

        /// <summary>
        /// Taps what shows the text: a toolbar item (by text or icon file), a button, the nearest
        /// tappable view or list row around a label, an image showing that file, or a view of that
        /// x:Name or ClassId; "name#2" takes the second of that name. False when nothing on the
        /// screen shows it.
        /// </summary>
        public bool Tap(string text)
        {
            if (!MainThread.IsCurrent)
                return MainThread.Invoke(() => Tap(text));
            var page = Shown;
            var toolbar = page?.ToolbarItems.FirstOrDefault(item => item.Text == text || File(item.IconImageSource) == text);
            if (toolbar != null)
            {
                ((IMenuItemController)toolbar).Activate();
                return true;
            }
            var views = Views();
            text = Flat(text);
            var nth = Regex.Match(text, @"^(.+)#(\d+)$");
            var target = (nth.Success ? Targets(views, nth.Groups[1].Value, page).ElementAtOrDefault(int.Parse(nth.Groups[2].Value) - 1) : null) ?? Targets(views, text, page).FirstOrDefault();
            target?.Invoke();
            return target != null;
        }

        /// <summary>
        /// What a finger reaches on the views that show the text: those showing it as their text
        /// first, then those of that name.
        /// </summary>
        static List<Action> Targets(List<Element> views, string text, Page page)
        {
            var shown = new List<Action>();
            var named = new List<Action>();
            foreach (var element in views)
            {
                switch (element)
                {
                    case Button button when Flat(button.Text) == text || File(button.ImageSource) == text:
                        shown.Add(() => ((IButtonController)button).SendClicked());
                        break;
                    case ImageButton imageButton when Names(imageButton).Contains(text):
                        shown.Add(() => ((IButtonController)imageButton).SendClicked());
                        break;
                    case Label label when Text(label) == text:
                        shown.Add(TapAround(label));
                        break;
                    default:
                        if (Names(element).Contains(text) || (page?.FindByName(text) == element && element != null))
                            named.Add(TapAround(element));
                        break;
                }
            }
            return shown.Concat(named).Where(target => target != null).ToList();
        }

        /// <summary>
        /// The tap that a finger on the element makes: the nearest tap around it, or the list row it
        /// stands in; null where nothing answers.
        /// </summary>
        static Action TapAround(Element element)
        {
            for (var current = element; current != null && !(current is Page); current = current.Parent)
            {
                var view = current as View;
                var item = current.BindingContext;
                var tap = view?.GestureRecognizers.OfType<TapGestureRecognizer>().FirstOrDefault();
                if (tap != null)
                    return () => tap.SendTapped(view);
                if (current.Parent is ListView list)
                    return () => TapRow(list, item);
                if (current.Parent is SelectableItemsView selectable)
                    return selectable.SelectionMode == SelectionMode.None ? null : (Action)(() => Select(selectable, item));
            }
            return null;
        }

        /// <summary>
        /// A tap on a row of a selecting list selects it; in a multiple selection it toggles.
        /// </summary>
        static void Select(SelectableItemsView list, object item)
        {
            if (list.SelectionMode == SelectionMode.Single)
                list.SelectedItem = item;
            else if (!list.SelectedItems.Remove(item))
                list.SelectedItems.Add(item);
        }

        static void TapRow(ListView list, object item)
        {
            var cell = list.ItemTemplate?.CreateContent() as Cell ?? new TextCell();
            cell.BindingContext = item;
            list.NotifyRowTapped(Items(list.ItemsSource, list.IsGroupingEnabled).ToList().IndexOf(item), cell);
        }

        /// <summary>
        /// Taps the item at the index of the first list on the screen, as a finger on its row does;
        /// with a name, the button or icon of that name inside the row.
        /// </summary>
        public bool TapItem(int index, string name = null)
        {
            if (!MainThread.IsCurrent)
                return MainThread.Invoke(() => TapItem(index, name));
            var list = Views().FirstOrDefault(element => element is ListView || element is SelectableItemsView);
            var items = list is ListView listView ? Items(listView.ItemsSource, listView.IsGroupingEnabled).ToList() : Items((list as ItemsView)?.ItemsSource, false).ToList();
            if (index >= items.Count)
                return false;
            var row = Realize((list as ListView)?.ItemTemplate ?? ((ItemsView)list).ItemTemplate, items[index], list);
            if (name != null)
            {
                var views = new List<Element>();
                Collect(row, views);
                var target = Targets(views, name, null).FirstOrDefault();
                target?.Invoke();
                return target != null;
            }
            if (list is ListView rows)
            {
                TapRow(rows, items[index]);
                return true;
            }
            if (((SelectableItemsView)list).SelectionMode != SelectionMode.None)
            {
                Select((SelectableItemsView)list, items[index]);
                return true;
            }
            var tap = TapAround(row) ?? ((IElementController)row).LogicalChildren.Select(TapAround).FirstOrDefault(target => target != null);
            tap?.Invoke();
            return tap != null;
        }

        IEnumerable<T> Visible<T>() => Views().OfType<T>();

        /// <summary>
        /// Types into the entry or editor whose placeholder is the key, or the nth one when the key
        /// is a number.
        /// </summary>
        public bool Type(string key, string text)
        {
            if (!MainThread.IsCurrent)
                return MainThread.Invoke(() => Type(key, text));
            var fields = Views().Where(view => view is Entry || view is Editor).Cast<InputView>().ToList();
            var field = int.TryParse(key, out var index) ? fields.ElementAtOrDefault(index) : fields.FirstOrDefault(f => f.Placeholder == key);
            if (field == null)
                return false;
            field.Text = text;
            (field as Entry)?.SendCompleted();
            return true;
        }

        /// <summary>
        /// Picks the item showing the text in the open picker, else in the nth picker of the screen.
        /// </summary>
        public bool Pick(int pickerIndex, string itemText) => Choose<Picker>(pickerIndex, picker =>
        {
            var index = picker.Items.IndexOf(itemText);
            if (index >= 0)
                picker.SelectedIndex = index;
            return index >= 0;
        });

        public bool SetDate(int datePickerIndex, DateTime date) => Choose<DatePicker>(datePickerIndex, picker =>
        {
            picker.Date = date;
            return true;
        });

        public bool SetTime(int timePickerIndex, TimeSpan time) => Choose<TimePicker>(timePickerIndex, picker =>
        {
            picker.Time = time;
            return true;
        });

        /// <summary>
        /// A finger on a picker: its dialog opens (or is open already), the value is chosen and the
        /// dialog closes; a value the dialog does not offer leaves it open.
        /// </summary>
        bool Choose<T>(int index, Func<T, bool> choose) where T : VisualElement
        {
            if (!MainThread.IsCurrent)
                return MainThread.Invoke(() => Choose(index, choose));
            var picker = open as T ?? Visible<T>().ElementAtOrDefault(index);
            if (picker == null)
                return false;
            if (picker != open)
                Open(picker);
            if (!choose(picker))
                return false;
            Close();
            return true;
        }

        static void Open(VisualElement picker)
        {
            Close();
            open = picker;
            picker.SetValue(VisualElement.IsFocusedPropertyKey, true);
        }

        static void Close()
        {
            var picker = open;
            open = null;
            picker?.SetValue(VisualElement.IsFocusedPropertyKey, false);
        }

        /// <summary>
        /// The back button: the page may handle it itself, otherwise the top modal or pushed page
        /// goes.
        /// </summary>
        public void Back()
        {
            if (!MainThread.IsCurrent)
            {
                MainThread.Invoke(() => Back());
                return;
            }
            var page = Shown;
            if (open != null)
            {
                Close();
                return;
            }
            if (page == null || page.SendBackButtonPressed())
                return;
            var navigation = Application.Current.NavigationProxy;
            if (navigation.ModalStack.Count > 0)
                navigation.PopModalAsync();
            else if (page.Parent is NavigationPage stack && stack.StackDepth > 1)
                stack.PopAsync();
        }

        /// <summary>
        /// The camera's part of a QR scan: hands the scanned text to the scanning page on the screen.
        /// </summary>
        public bool Scan(string text)
        {
            if (!MainThread.IsCurrent)
                return MainThread.Invoke(() => Scan(text));
            if (!(Shown is Views.HR.Attendance.Clockin.QrCheckInPage scanner))
                return false;
            scanner.OnScanResult(text);
            return true;
        }

        /// <summary>
        /// The platform's push service issued a token: the platform head hands it to the app, which
        /// keeps it and sends it to the server while signed in.
        /// </summary>
        public void PushToken(string token) => MainThread.Invoke(() => new WorkforceRepository().SaveFcmToken(token));

        /// <summary>
        /// Scrolls the first list on the screen to its end: its last row appears, or the remaining
        /// items reach the list's threshold.
        /// </summary>
        public bool More()
        {
            if (!MainThread.IsCurrent)
                return MainThread.Invoke(() => More());
            switch (Views().FirstOrDefault(element => element is ListView || element is ItemsView))
            {
                case ListView list:
                    var last = Items(list.ItemsSource, list.IsGroupingEnabled).LastOrDefault();
                    if (last != null)
                        list.SendCellAppearing(new TextCell { BindingContext = last });
                    return last != null;
                case ItemsView items when items.RemainingItemsThreshold >= 0:
                    items.SendRemainingItemsThresholdReached();
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Pulls the page's refresh view, or its first list that can be pulled, as a finger does.
        /// </summary>
        public bool Refresh()
        {
            if (!MainThread.IsCurrent)
                return MainThread.Invoke(() => Refresh());
            switch (Views().FirstOrDefault(element => element is RefreshView || element is ListView list && list.IsPullToRefreshEnabled))
            {
                case RefreshView refresh when refresh.IsEnabled:
                    refresh.IsRefreshing = true;
                    return true;
                case ListView list:
                    list.BeginRefresh();
                    return true;
            }
            return false;
        }

        /// <summary>
        /// The platform's push receiver got a message: it shows it as a notification whose data the
        /// app reads when it is tapped.
        /// </summary>
        public void Push(string title, string data) => MainThread.Invoke(() =>
        {
            NotificationCenter.Current.Show(new NotificationRequest { NotificationId = ++pushes, Title = title, Description = title, ReturningData = data });
            Record($"notification {NotificationCenter.Current.Shown.Count - 1}: {title}");
        });

        /// <summary>
        /// Opens or closes the side menu of the main page.
        /// </summary>
        public bool Menu(bool open = true)
        {
            if (!MainThread.IsCurrent)
                return MainThread.Invoke(() => Menu(open));
            if (Application.Current.MainPage is FlyoutPage flyout)
            {
                flyout.IsPresented = open;
                return true;
            }
            return false;
        }
    }
}
