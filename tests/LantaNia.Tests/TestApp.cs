using LantaNia.AppModel;
using LantaNia.Host;
using LantaNia.Server;
using Microsoft.AspNetCore.Builder;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace LantaNia.Tests;

/// <summary>
/// One phone, one API server and one started app for the whole test run, as Gbl and
/// Application.Current are static.
/// </summary>
public static class TestApp
{
    static Window? window;

    public static Window Window
    {
        get
        {
            if (window == null)
            {
                WebApplication server = ApiServer.Build(new[] { "--urls", "http://127.0.0.1:0" });
                server.StartAsync().Wait();
                AppConfigModel.UrlApi = server.Urls.First() + "/api/";
                Phone.Setup();
                window = Phone.Start();
            }
            return window;
        }
    }

    public static Shell Shell => (Shell)Window.Page!;

    /// <summary>
    /// Logs in as the app does: the server's client becomes the one stored user.
    /// </summary>
    public static async Task LogIn(string email, string password)
    {
        _ = Window;
        Gbl.User.Model = new AppUserModel { Email = email, Password = password };
        Assert.Equal("", await Gbl.User.ReadFromServer());
        await Gbl.User.Save();
    }

    /// <summary>
    /// Registers a new client on the server and logs in as it.
    /// </summary>
    public static async Task<string> Register()
    {
        _ = Window;
        string email = $"u{Guid.NewGuid():N}@example.com";
        Gbl.User.Model = new AppUserModel { Email = email, Name = "NEW RIDER" };
        Assert.True(AppServices.JsonHelper.IsSuccessTrue(await Gbl.User.SaveToServer()));
        await LogIn(email, Gbl.User.Model.Password);
        return email;
    }

    public static Task LogInRider() => LogIn("ana@example.com", "ana-pass-1");

    public static Task LogInPartner() => LogIn("hotel@example.com", "hotel-pass-2");

    /// <summary>
    /// The popup of type T once it is the top modal page on the Shell.
    /// </summary>
    public static async Task<T> Popup<T>() where T : CommunityToolkit.Maui.Views.Popup
    {
        await Until(() => Shell.Navigation.ModalStack.LastOrDefault() is ContentPage { Content: T });
        return (T)((ContentPage)Shell.Navigation.ModalStack.Last()).Content;
    }

    public static void Press(Element root, string name) => ((IButtonController)root.FindByName<VisualElement>(name)).SendClicked();

    public static async Task Until(Func<bool> condition, int seconds = 10)
    {
        bool Holds()
        {
            try
            {
                return condition();
            }
            catch (InvalidOperationException)
            {
                return false;
            }
        }
        for (int i = 0; i < seconds * 20 && !Holds(); i++)
            await Task.Delay(50);
        Assert.True(condition());
    }
}
