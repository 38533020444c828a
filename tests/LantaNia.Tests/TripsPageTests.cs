/*
 * Drives TripsPage, the client's list of trips, through the Phone host. AskTrip puts a trip on the
 * server. Loaded then waits, on a new or existing page, until no modal is open and the row texts
 * match. Row buttons are pressed on a cell built from the list's ItemTemplate and bound to that
 * trip's item. Reload hooks the list's change event before it acts, so it waits for the new load
 * instead of passing on rows that were already there.
 */
using LantaNia.AppModel;
using LantaNia.AppViews;
using LantaNia.Host;
using LantaNia.Server;

namespace LantaNia.Tests;

public class TripsPageTests
{
    static async Task<long> AskTrip(string pickup)
    {
        await TestApp.LogInRider();
        Gbl.Trip.Clear();
        Gbl.Trip.Model.IsFreeDropoff = true;
        Gbl.Trip.Model.IsBooking = true;
        Gbl.Trip.Model.BookingDateTime = new DateTime(2027, 3, 5, 14, 30, 0);
        Gbl.Trip.Model.PriceTotal = 11100;
        Gbl.Trip.Model.AddressToPickup = pickup;
        Gbl.Trip.Model.AddressToDropOff = "AEROPUERTO";
        // FmtPrice is fixed here because other tests change it, and the row text expects 11,100.
        Gbl.FmtPrice = "###,##0";
        await Gbl.Trip.HttpAskTrip();
        return Gbl.Trip.Model.id;
    }

    static string ServerStatus(long id) =>
        (string)ApiServer.State["Trips"]!.AsArray().First(t => (long)t!["id"]! == id)!["Status"]!;

    static ListView List(TripsPage page) => page.FindByName<ListView>("listTrips");

    /// <summary>
    /// A button of the row of that trip, its ItemTemplate bound to the row's item.
    /// </summary>
    static Button RowButton(TripsPage page, long id, string text)
    {
        var item = List(page).ItemsSource.Cast<TripListViewItem>().First(i => i.Id == id);
        // A new cell from the template, bound to the item, carries the same bindings as the shown
        // row. Its button's text, visibility and command therefore belong to that trip.
        var cell = (ViewCell)List(page).ItemTemplate.CreateContent();
        cell.BindingContext = item;
        return cell.View.GetVisualTreeDescendants().OfType<Button>().First(b => b.Text == text);
    }

    /// <summary>
    /// Presses a row's button, as a user can only when it shows.
    /// </summary>
    static void PressRow(TripsPage page, long id, string text)
    {
        var button = RowButton(page, id, text);
        // A hidden button must not be pressed, since a user could not press it.
        Assert.True(button.IsVisible);
        ((IButtonController)button).SendClicked();
    }

    static async Task<TripsPage> Loaded(Func<List<string>, bool> rows, TripsPage? page = null)
    {
        // A new TripsPage loads by itself. Passing in an existing page waits on it again after an
        // action.
        page ??= new TripsPage();
        // Both modal stacks must be empty, so a popup that is still closing does not count as
        // loaded.
        await TestApp.Until(() => TestApp.Shell.Navigation.ModalStack.Count == 0 && page.Navigation.ModalStack.Count == 0 && rows(Phone.Texts(page)));
        return page;
    }

    /// <summary>
    /// Does what makes the page reload, and waits for that load to end.
    /// </summary>
    static async Task Reload(TripsPage page, Action action, Func<List<string>, bool> rows)
    {
        bool cleared = false;
        var trips = (System.Collections.Specialized.INotifyCollectionChanged)List(page).ItemsSource;
        System.Collections.Specialized.NotifyCollectionChangedEventHandler onChange = (s, e) => cleared = true;
        trips.CollectionChanged += onChange;
        action();
        // Without waiting for this change, Loaded could pass at once on the old rows before the
        // reload begins.
        await TestApp.Until(() => cleared);
        trips.CollectionChanged -= onChange;
        await Loaded(rows, page);
    }

    [Fact]
    public async Task TheTripsPageListsTheClientsTripsAndReloads()
    {
        long id = await AskTrip("CALLE 5");

        var page = await Loaded(t => t.Any(r => r.Contains("CALLE 5")));
        string row = Phone.Texts(page).First(r => r.Contains("CALLE 5"));

        // The row shows the booking time, RESERVA, client name and status, pickup, drop-off, and
        // the price with a thousands comma.
        Assert.Equal($"📅{new DateTime(2027, 3, 5, 14, 30, 0):dd-MMM HH:mm} | 🕖RESERVA | 👤Ana Rider 🚥PENDING | 🏠CALLE 5 | 📍AEROPUERTO | 💲11,100", row);
        // A rider's row hides DESPACHAR.
        Assert.False(RowButton(page, id, "DESPACHAR").IsVisible);
        long next = await AskTrip("CALLE 6");
        // The page's first ImageButton reloads the list, which must then show the newer trip.
        await Reload(page, () => ((IButtonController)page.GetVisualTreeDescendants().OfType<ImageButton>().First()).SendClicked(),
            t => t.Any(r => r.Contains("CALLE 6")));
    }

    [Fact]
    public async Task WithNoTripsTheListSaysSinServicios()
    {
        await TestApp.Register();

        var page = await Loaded(t => t.Any(r => r.Contains("SIN SERVICIOS")));

        // With no trips, the list holds a single placeholder row.
        Assert.Single(List(page).ItemsSource.Cast<object>());
    }

    [Fact]
    public async Task ShowTripOpensTheTripsLinesAndOkClosesThem()
    {
        long id = await AskTrip("CALLE 7");
        var page = await Loaded(t => t.Any(r => r.Contains("CALLE 7")));

        PressRow(page, id, "VER");
        var popup = await TestApp.Popup<TextViewPopup>();

        Assert.Contains($"#️⃣{id} 💲11,100 👤Ana Rider 🚥PENDING", popup.LblMsg.Text);
        Assert.Contains("🏠CALLE 7", popup.LblMsg.Text);
        TestApp.Press(popup, "btnOk");
        await TestApp.Until(() => TestApp.Shell.Navigation.ModalStack.Count == 0);
    }

    [Fact]
    public async Task APartnerDispatchesATripToTheVehicleItNames()
    {
        long id = await AskTrip("CALLE 8");
        await TestApp.LogInPartner();
        var page = await Loaded(t => t.Any(r => r.Contains("CALLE 8")));

        PressRow(page, id, "DESPACHAR");
        var popup = await TestApp.Popup<TextInputPopup>();
        bool reloaded = false;
        ((System.Collections.Specialized.INotifyCollectionChanged)List(page).ItemsSource).CollectionChanged += (s, e) => reloaded = true;
        TestApp.Press(popup, "btnCancel");
        await Loaded(t => t.Any(r => r.Contains("CALLE 8")), page);
        await Task.Delay(1000);
        Assert.False(reloaded);
        PressRow(page, id, "DESPACHAR");
        // Ok with no vehicle typed leaves the trip pending.
        TestApp.Press(await TestApp.Popup<TextInputPopup>(), "btnOk");
        await Loaded(t => t.Any(r => r.Contains("CALLE 8")), page);
        Assert.Equal("PENDING", ServerStatus(id));

        PressRow(page, id, "DESPACHAR");
        popup = await TestApp.Popup<TextInputPopup>();
        popup.FindByName<Entry>("txtInput").Text = "101";
        // With 101 typed in, Ok dispatches the trip and the page reloads to show DISPATCHED.
        await Reload(page, () => TestApp.Press(popup, "btnOk"), t => t.Any(r => r.Contains("DISPATCHED") && r.Contains("CALLE 8")));
        Assert.Equal("DISPATCHED", ServerStatus(id));
    }

    [Fact]
    public async Task CancelAsksFirstAndCancelsOnlyOnOk()
    {
        long id = await AskTrip("CALLE 9");
        var page = await Loaded(t => t.Any(r => r.Contains("CALLE 9")));

        PressRow(page, id, "CANCELAR");
        // Cancel on the confirm popup leaves the trip pending.
        TestApp.Press(await TestApp.Popup<ConfirmPopup>(), "btnCancel");
        await Loaded(t => t.Any(r => r.Contains("CALLE 9")), page);
        Assert.Equal("PENDING", ServerStatus(id));

        PressRow(page, id, "CANCELAR");
        var popup = await TestApp.Popup<ConfirmPopup>();
        await Reload(page, () => TestApp.Press(popup, "btnOk"), t => t.Any(r => r.Contains("CANCELED") && r.Contains("CALLE 9")));
        Assert.Equal("CANCELED", ServerStatus(id));
    }
}
