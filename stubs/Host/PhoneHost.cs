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
using System.Threading;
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
        /// Kept in the Essentials stand-in's list of requests, so the log holds the device's
        /// answers and requests in the order they happened.
        /// </summary>
        public static void Record(string entry)
        {
            lock (Xamarin.Essentials.StandIn.Requests)
            {
                Xamarin.Essentials.StandIn.Requests.Add(entry);
            }
            Console.Error.WriteLine("[device] " + entry);
        }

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

        static readonly ConditionalWeakTable<NavigationPage, object> stacks = new ConditionalWeakTable<NavigationPage, object>();

        static void Enable(Element element)
        {
            if (element is VisualElement visual)
                visual.IsPlatformEnabled = true;
            // A platform finishes a pop on its main thread after the work at hand, so the code that
            // popped a page still navigates its stack (e.g. removes itself, then pushes the next page).
            if (element is NavigationPage navigation && stacks.TryAdd(navigation, null))
                ((INavigationPageController)navigation).PopRequested += (sender, args) =>
                {
                    var popped = new System.Threading.Tasks.TaskCompletionSource<bool>();
                    MainThread.Post(() => popped.SetResult(true));
                    args.Task = popped.Task;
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
                    Collect(Realize(items.ItemTemplate, item, items), views);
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
                text.Append($"  [toolbar] {item.Text}\n");
            foreach (var element in Views())
            {
                switch (element)
                {
                    case Label label when !string.IsNullOrWhiteSpace(label.Text ?? label.FormattedText?.ToString()):
                        text.Append($"  {label.Text ?? label.FormattedText.ToString()}\n");
                        break;
                    case Button button:
                        text.Append($"  [button] {button.Text}\n");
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
                }
            }
            return text.ToString();
        }

        /// <summary>
        /// Taps what shows the text: a toolbar item (by text or icon file), a button, the nearest
        /// tappable view around a label, an image showing that file, or a view of that x:Name or
        /// ClassId. False when nothing on the screen shows it.
        /// </summary>
        public bool Tap(string text)
        {
            if (!MainThread.IsCurrent)
                return MainThread.Invoke(() => Tap(text));
            var page = Shown;
            var toolbar = page?.ToolbarItems.FirstOrDefault(item => item.Text == text || (item.IconImageSource as FileImageSource)?.File == text);
            if (toolbar != null)
            {
                ((IMenuItemController)toolbar).Activate();
                return true;
            }
            var views = Views();
            foreach (var element in views)
            {
                if (element is Button button && (button.Text == text || (button.ImageSource as FileImageSource)?.File == text))
                {
                    ((IButtonController)button).SendClicked();
                    return true;
                }
                if (element is ImageButton imageButton && (imageButton.Source as FileImageSource)?.File == text)
                {
                    ((IButtonController)imageButton).SendClicked();
                    return true;
                }
                if (element is Label label && label.Text == text && TapAround(label))
                    return true;
            }
            foreach (var element in views)
            {
                var named = element is VisualElement visual && (visual.ClassId == text || (visual as Image)?.Source is FileImageSource file && file.File == text);
                if ((named || (page.FindByName(text) == element && element != null)) && TapAround(element))
                    return true;
            }
            return false;
        }

        static bool TapAround(Element element)
        {
            for (var current = element; current != null; current = current.Parent)
            {
                if (current is View view)
                {
                    var tap = view.GestureRecognizers.OfType<TapGestureRecognizer>().FirstOrDefault();
                    if (tap != null)
                    {
                        tap.SendTapped(view);
                        return true;
                    }
                }
                if (current is Page)
                    break;
            }
            return false;
        }

        /// <summary>
        /// Taps the item at the index of the first list on the screen, as a finger on its row does.
        /// </summary>
        public bool TapItem(int index)
        {
            if (!MainThread.IsCurrent)
                return MainThread.Invoke(() => TapItem(index));
            foreach (var element in Views())
            {
                if (element is ListView list)
                {
                    var items = Items(list.ItemsSource, list.IsGroupingEnabled).ToList();
                    if (index >= items.Count)
                        return false;
                    var cell = list.ItemTemplate?.CreateContent() as Cell ?? new TextCell();
                    cell.BindingContext = items[index];
                    list.NotifyRowTapped(index, cell);
                    return true;
                }
                if (element is SelectableItemsView selectable)
                {
                    var items = Items(selectable.ItemsSource, false).ToList();
                    if (index >= items.Count)
                        return false;
                    if (selectable.SelectionMode != SelectionMode.None)
                    {
                        selectable.SelectedItem = items[index];
                        return true;
                    }
                    var view = Realize(selectable.ItemTemplate, items[index], selectable);
                    return TapAround(view) || ((IElementController)view).LogicalChildren.Any(TapAround);
                }
            }
            return false;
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
        /// Picks the item showing the text in the nth picker of the screen.
        /// </summary>
        public bool Pick(int pickerIndex, string itemText)
        {
            if (!MainThread.IsCurrent)
                return MainThread.Invoke(() => Pick(pickerIndex, itemText));
            var picker = Visible<Picker>().ElementAtOrDefault(pickerIndex);
            var index = picker?.Items.IndexOf(itemText) ?? -1;
            if (index < 0)
                return false;
            picker.SelectedIndex = index;
            return true;
        }

        public bool SetDate(int datePickerIndex, DateTime date)
        {
            if (!MainThread.IsCurrent)
                return MainThread.Invoke(() => SetDate(datePickerIndex, date));
            var picker = Visible<DatePicker>().ElementAtOrDefault(datePickerIndex);
            if (picker == null)
                return false;
            picker.Date = date;
            return true;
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
