/*
 * Drives the app's pages and popups through the Phone host. Each test finds or builds a page,
 * fires its lifecycle or presses a button, then polls until the expected texts, modal stack,
 * notifications or opened links appear. TestApp.Popup finds a popup as the content of the top
 * modal page on the Shell.
 */
using CommunityToolkit.Maui.Extensions;
using LantaNia.AppData;
using LantaNia.AppLogic;
using LantaNia.AppModel;
using LantaNia.AppViews;
using LantaNia.Host;

namespace LantaNia.Tests;

public class PageTests
{
    [Fact]
    public async Task TheMessagesPageListsTheStoredMessagesOrAGreeting()
    {
        _ = TestApp.Window;
        // Emptying the Messages table and the notification list gives a known starting point.
        await new SQLiteHelper().db.ExecuteAsync("DELETE FROM Messages");
        Phone.Notifications.Clear();
        ShellContent content = TestApp.Shell.Items.SelectMany(i => i.Items).SelectMany(s => s.Items).First(c => c.Title == "Mensajes");
        Page page = Phone.ShowPage(content);
        // Firing Disappearing and then Appearing makes the page load its messages again.
        page.SendDisappearing();
        page.SendAppearing();
        await TestApp.Until(() => Phone.Texts(page).Any(r => r.StartsWith("Hola Cabbier, No tienes mensajes...!")));

        AppMessageLogic msg = new AppMessageLogic();
        msg.Props = new AppMessageModel { id = 1, Message = "SU TAXI LLEGO", DateTime = "2026-12-13" };
        await msg.Save();
        page.SendDisappearing();
        page.SendAppearing();

        // A row joins the message and its date with " | ". A notification is also expected.
        await TestApp.Until(() => Phone.Texts(page).SequenceEqual(new[] { "SU TAXI LLEGO | 2026-12-13" }));
        await TestApp.Until(() => Phone.Notifications.Contains("LANTANIA: MENSAJE"));
    }

    [Fact]
    public async Task TheAboutPageShowsTheVersionAndYearAndOpensTheIconsSite()
    {
        _ = TestApp.Window;
        var page = new AboutPage();

        Assert.Equal(new[] { "LANTANIA RIDER.", "V.2025.07.26.1" }, Phone.Texts(page));
        // The year comes from the current date, so this text changes every year.
        Assert.Equal($"© {DateTime.Now.Year}, Icons by Icons8", page.FindByName<Button>("btnTime").Text);
        TestApp.Press(page, "btnTime");
        await TestApp.Until(() => Phone.OpenedUris.Contains(new Uri("https://iconos8.es/")));
    }

    [Fact]
    public async Task ShowTurnAndShowAddressOpenTheirTexts()
    {
        _ = TestApp.Window;
        new TurnsListViewModel().ShowTurn.Execute(new TurnListViewItem { Turn = "2", DriverId = "102", DriverName = "LUIS GOMEZ", Name = "CENTRO", updated_at = "10:00" });
        var turn = await TestApp.Popup<TextViewPopup>();
        // Turn and driver id share the first line. Driver name, Name and updated_at each follow on
        // their own line, and every line ends in a newline.
        Assert.Equal($"2 102{Environment.NewLine}LUIS GOMEZ{Environment.NewLine}CENTRO{Environment.NewLine}10:00{Environment.NewLine}", turn.LblMsg.Text);
        TestApp.Press(turn, "btnOk");
        await TestApp.Until(() => TestApp.Shell.Navigation.ModalStack.Count == 0);

        var stop = new TripStopListViewItem { IconUrl = "taxiyellow.png" };
        stop.StartLocation.Address = "CALLE 100 # 15-20";
        new TripStopsViewModel().ShowAddress.Execute(stop);
        Assert.Equal("CALLE 100 # 15-20", (await TestApp.Popup<TextViewPopup>()).LblMsg.Text);
        // Popup returns the same top popup again, so Ok is pressed on the one just checked.
        TestApp.Press(await TestApp.Popup<TextViewPopup>(), "btnOk");
        await TestApp.Until(() => TestApp.Shell.Navigation.ModalStack.Count == 0);
    }

    [Fact]
    public async Task InfoServicePopupClosesOnOk()
    {
        // The task from ShowPopupAsync ends only when the popup closes. Awaiting it with a
        // ten-second bound shows that Ok closed it.
        var shown = TestApp.Shell.ShowPopupAsync(new InfoServicePopup());

        TestApp.Press(await TestApp.Popup<InfoServicePopup>(), "btnOk");

        await shown.WaitAsync(TimeSpan.FromSeconds(10));
        Assert.Empty(TestApp.Shell.Navigation.ModalStack);
    }
}
