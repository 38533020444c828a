// Stand-in for the CommunityToolkit.Maui package, which is not served here: only the members that
// the app calls. A popup is shown as a modal page on the showing page's Navigation.
using Microsoft.Maui.Controls;

[assembly: XmlnsDefinition("http://schemas.microsoft.com/dotnet/2022/maui/toolkit", "CommunityToolkit.Maui.Views")]

namespace CommunityToolkit.Maui.Views
{
    public class Popup : ContentView
    {
        public bool CanBeDismissedByTappingOutsideOfPopup { get; set; } = true;

        internal Task Shown = Task.CompletedTask;
        internal INavigation? Host;
        internal TaskCompletionSource<object?> Closed = new();

        public Task CloseAsync(CancellationToken token = default) => Close(null);

        /// <summary>
        /// Pops the popup's own page: a page pushed from a page not yet in a window reaches the
        /// window's modal stack a little later, and pages shown after it close first.
        /// </summary>
        protected async Task Close(object? result)
        {
            await Shown;
            for (int i = 0; i < 40 && Host != null && !Host.ModalStack.Contains(Parent); i++)
                await Task.Delay(50);
            while (Host != null && Host.ModalStack.Contains(Parent) && Host.ModalStack[^1] != Parent)
                await Task.Delay(50);
            if (Host != null && Host.ModalStack.Contains(Parent))
                await Host.PopModalAsync();
            Closed.TrySetResult(result);
        }
    }

    public class Popup<T> : Popup
    {
        public Task CloseAsync(T result, CancellationToken token = default) => Close(result);
    }
}

namespace CommunityToolkit.Maui
{
    using CommunityToolkit.Maui.Views;
    using Microsoft.Maui.Hosting;

    public class PopupOptions
    {
        public object? Shape { get; set; }
    }

    public static class AppBuilderExtensions
    {
        /// <summary>
        /// This stub returns the builder unchanged, whereas the real UseMauiCommunityToolkit
        /// registers the toolkit's handlers and services.
        /// </summary>
        public static MauiAppBuilder UseMauiCommunityToolkit(this MauiAppBuilder builder) => builder;
    }
}

namespace CommunityToolkit.Maui.Extensions
{
    using CommunityToolkit.Maui.Views;

    public class PopupResult<T>
    {
        public T? Result { get; set; }
    }

    public static class PopupExtensions
    {
        public static void ShowPopup(this Page page, Popup popup, PopupOptions? options = null) =>
            _ = page.ShowPopupAsync(popup, options);

        public static Task<PopupResult<object>> ShowPopupAsync(this Page page, Popup popup, PopupOptions? options = null) =>
            page.ShowPopupAsync<object>(popup, options);

        public static async Task<PopupResult<T>> ShowPopupAsync<T>(this Page page, Popup popup, PopupOptions? options = null)
        {
            popup.Closed = new TaskCompletionSource<object?>();
            popup.Host = page.Navigation;
            popup.Shown = page.Navigation.PushModalAsync(new ContentPage { Content = popup });
            await popup.Shown;
            object? result = await popup.Closed.Task;
            return new PopupResult<T> { Result = result is T value ? value : default };
        }
    }
}

namespace CommunityToolkit.Maui.Core
{
    public enum ToastDuration
    {
        Short,
        Long
    }
}

namespace CommunityToolkit.Maui.Alerts
{
    using CommunityToolkit.Maui.Core;

    public class Toast
    {
        public string Text { get; private set; } = "";

        /// <summary>
        /// This stub drops the duration and textSize, whereas the real Toast uses them for how long
        /// and how large it shows.
        /// </summary>
        public static Toast Make(string message, ToastDuration duration = ToastDuration.Short, double textSize = 14) =>
            new Toast { Text = message };

        public Task Show(CancellationToken token = default)
        {
            // This stub writes the text to standard output, where the real Toast shows a native
            // toast.
            Console.WriteLine(Text);
            return Task.CompletedTask;
        }
    }
}
