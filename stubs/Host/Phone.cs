// Stand-in for the phone: sets the platform services that a phone gives the app (dispatcher, file
// system, location, browser, named font sizes, notifications, the window's and its page's
// handlers), starts the app as the phone does and reads its pages' texts.
using System.Reflection;
using LantaNia.AppModel;
using Microsoft.Maui.Controls.Internals;
using Microsoft.Maui.Dispatching;

namespace LantaNia.Host;

public static class Phone
{
    public static string AppDataDirectory { get; private set; } = "";
    public static Location Position { get; set; } = new Location(0, 0);
    public static List<Uri> OpenedUris { get; } = new();
    public static List<string> Notifications { get; } = new();

    public static void Setup(string? appDataDirectory = null)
    {
        AppDataDirectory = string.IsNullOrEmpty(appDataDirectory) ? Directory.CreateTempSubdirectory("lantania").FullName : appDataDirectory;
        Directory.CreateDirectory(AppDataDirectory);
        DispatcherProvider.SetCurrent(new HostDispatcherProvider());
        SetPlatform(typeof(FileSystem), typeof(IFileSystem), new HostFileSystem());
        SetPlatform(typeof(Geolocation), typeof(IGeolocation), new HostGeolocation());
        SetPlatform(typeof(Browser), typeof(IBrowser), new HostBrowser());
        DependencyService.Register<IFontNamedSizeService, HostFontNamedSizeService>();
    }

    static void SetPlatform(Type type, Type service, object implementation)
    {
        MethodInfo set = type.GetMethod("SetCurrent", BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public, new[] { service })
            ?? type.GetMethod("SetDefault", BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public, new[] { service })!;
        set.Invoke(null, new[] { implementation });
    }

    /// <summary>
    /// Builds the app with MauiProgram and opens its window, as the phone's activity does.
    /// </summary>
    public static Window Start()
    {
        MauiApp mauiApp = MauiProgram.CreateMauiApp();
        IApplication app = mauiApp.Services.GetRequiredService<IApplication>();
        MauiContext context = new MauiContext(new HostServices(mauiApp.Services));
        Window window = (Window)app.CreateWindow(new ActivationState(context));
        window.Handler = new HostWindowHandler(context);
        window.Page!.Handler = new HostPageHandler(context);
        return window;
    }

    /// <summary>
    /// Makes the page of a ShellContent and sends it Appearing, as a tab that is shown.
    /// </summary>
    public static Page ShowPage(ShellContent content)
    {
        Page page = ((IShellContentController)content).GetOrCreateContent();
        page.SendAppearing();
        return page;
    }

    /// <summary>
    /// The texts of the labels under an element; a ListView gives each row, its ItemTemplate bound
    /// to the item, as one line.
    /// </summary>
    public static List<string> Texts(Element? element)
    {
        List<string> texts = new();
        if (element == null)
            return texts;
        if (element is Label label)
            texts.Add(label.Text ?? "");
        if (element is ListView list)
        {
            foreach (object item in list.ItemsSource ?? Array.Empty<object>())
            {
                ViewCell cell = (ViewCell)list.ItemTemplate.CreateContent();
                cell.BindingContext = item;
                texts.Add(string.Join(" | ", Texts(cell.View)));
            }
        }
        foreach (var child in ((IVisualTreeElement)element).GetVisualChildren())
            if (child is Element e && element is not ListView)
                texts.AddRange(Texts(e));
        return texts;
    }

    public static void Main(string[] args)
    {
        Setup(args.Length > 0 ? args[0] : null);
        Window window = Start();
        if (args.Length > 2)
        {
            // The phone's signed-in user: logged in and stored as the app does.
            Gbl.User.Model = new AppUserModel { Email = args[1], Password = args[2] };
            Console.WriteLine("Log in: " + Gbl.User.ReadFromServer().Result);
            Gbl.User.Save().Wait();
        }
        Shell shell = (Shell)window.Page!;
        foreach (ShellContent content in shell.Items.SelectMany(i => i.Items).SelectMany(s => s.Items))
        {
            Page page = ShowPage(content);
            Thread.Sleep(2000);
            Console.WriteLine("== " + (string.IsNullOrEmpty(page.Title) ? content.Title : page.Title));
            foreach (string text in Texts(page))
                Console.WriteLine(text);
        }
    }
}

/// <summary>
/// The window's handler: it draws nothing and only hands the app its MauiContext.
/// </summary>
class HostWindowHandler : Microsoft.Maui.Handlers.ElementHandler<IWindow, object>
{
    public HostWindowHandler(IMauiContext context) : base(new PropertyMapper<IWindow, HostWindowHandler>())
    {
        SetMauiContext(context);
    }

    protected override object CreatePlatformElement() => new object();
}

/// <summary>
/// The window's page's handler: it draws nothing and only hands the page the same MauiContext.
/// </summary>
class HostPageHandler : Microsoft.Maui.Handlers.ViewHandler<IView, object>
{
    public HostPageHandler(IMauiContext context) : base(new PropertyMapper<IView, HostPageHandler>())
    {
        SetMauiContext(context);
    }

    protected override object CreatePlatformView() => new object();
}

/// <summary>
/// The phone's services on top of the app's own: its notifications.
/// </summary>
class HostServices : IServiceProvider
{
    readonly IServiceProvider app;
    readonly HostNotificationManagerService notifications = new();

    public HostServices(IServiceProvider app) => this.app = app;

    public object? GetService(Type serviceType) =>
        serviceType == typeof(INotificationManagerService) ? notifications : app.GetService(serviceType);
}

/// <summary>
/// Notifications are written to standard output; there is no screen to post them on.
/// </summary>
class HostNotificationManagerService : INotificationManagerService
{
    public void SendNotification(string title, string message, DateTime? notifyTime = null)
    {
        Phone.Notifications.Add(title + ": " + message);
        Console.WriteLine("Notification: " + title + ": " + message);
    }
}

class HostDispatcherProvider : IDispatcherProvider
{
    readonly HostDispatcher dispatcher = new();

    public IDispatcher GetForCurrentThread() => dispatcher;
}

/// <summary>
/// One "main thread" for the whole process: every action runs at once on the caller's thread.
/// </summary>
class HostDispatcher : IDispatcher
{
    public bool IsDispatchRequired => false;

    public bool Dispatch(Action action)
    {
        action();
        return true;
    }

    public bool DispatchDelayed(TimeSpan delay, Action action)
    {
        Task.Delay(delay).ContinueWith(_ => action());
        return true;
    }

    public IDispatcherTimer CreateTimer() => throw new NotSupportedException();
}

class HostFontNamedSizeService : IFontNamedSizeService
{
    public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes) =>
        size switch { NamedSize.Micro => 10, NamedSize.Small => 12, NamedSize.Large => 22, _ => 16 };
}

class HostFileSystem : IFileSystem
{
    public string CacheDirectory => Path.GetTempPath();

    public string AppDataDirectory => Phone.AppDataDirectory;

    public Task<Stream> OpenAppPackageFileAsync(string filename) =>
        Task.FromResult<Stream>(File.OpenRead(Path.Combine(AppContext.BaseDirectory, "Resources", "Raw", filename)));

    public Task<bool> AppPackageFileExistsAsync(string filename) =>
        Task.FromResult(File.Exists(Path.Combine(AppContext.BaseDirectory, "Resources", "Raw", filename)));
}

class HostGeolocation : IGeolocation
{
    public bool IsListeningForeground => false;
    public bool IsEnabled => true;

    public event EventHandler<GeolocationLocationChangedEventArgs>? LocationChanged;
    public event EventHandler<GeolocationListeningFailedEventArgs>? ListeningFailed;

    public Task<Location?> GetLastKnownLocationAsync() => Task.FromResult<Location?>(Phone.Position);

    public Task<Location?> GetLocationAsync(GeolocationRequest request, CancellationToken cancelToken) =>
        Task.FromResult<Location?>(Phone.Position);

    public Task<bool> StartListeningForegroundAsync(GeolocationListeningRequest request) => Task.FromResult(false);

    public void StopListeningForeground()
    {
    }
}

class HostBrowser : IBrowser
{
    public Task<bool> OpenAsync(Uri uri, BrowserLaunchOptions options)
    {
        Phone.OpenedUris.Add(uri);
        Console.WriteLine("Browser: " + uri);
        return Task.FromResult(true);
    }
}
