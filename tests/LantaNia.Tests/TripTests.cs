/*
 * Sends Gbl.Trip's trip requests to the API server and checks both the answers and the trip's
 * Status in the server's in-memory state. Each test logs in first as rider or partner. Who asks
 * changes the outcome: a rider's new trip id lands in Gbl.Trip.Model, but a partner's does not.
 */
using LantaNia.AppModel;
using LantaNia.Server;

namespace LantaNia.Tests;

public class TripTests
{
    static async Task<long> AskTrip(string contactName = "")
    {
        Gbl.Trip.Clear();
        // A free drop-off, a price and a pickup are enough to send the trip. An answer such as
        // "SERVICIO # 123 ..." split on spaces gives the id at index 2.
        Gbl.Trip.Model.IsFreeDropoff = true;
        Gbl.Trip.Model.PriceTotal = 11100;
        Gbl.Trip.Model.ContactName = contactName;
        Gbl.Trip.Model.AddressToPickup = "CALLE 10";
        string resp = await Gbl.Trip.HttpAskTrip();
        Assert.StartsWith("SERVICIO # ", resp);
        return long.Parse(resp.Split(' ')[2]);
    }

    static string ServerStatus(long id) =>
        (string)ApiServer.State["Trips"]!.AsArray().First(t => (long)t!["id"]! == id)!["Status"]!;

    [Fact]
    public async Task AskTripRegistersTheTripOnTheServer()
    {
        await TestApp.LogInRider();

        long id = await AskTrip();

        Assert.Equal(id, Gbl.Trip.Model.id);
        Assert.Equal("PENDING", ServerStatus(id));
        await Gbl.Trip.HttpGetTrip();
        Assert.Equal(("CALLE 10", "PENDING"), (Gbl.Trip.Model.AddressToPickup, Gbl.Trip.Model.Status));
        await Gbl.Trip.HttpGetTripsList();
        Assert.Contains(Gbl.Trip.ModelList, t => t.id == id);
        // Every listed trip belongs to the rider, who is client 1.
        Assert.All(Gbl.Trip.ModelList, t => Assert.Equal(1, t.ClientId));
    }

    [Fact]
    public async Task AskTripSendsNothingWithoutARouteAPriceOrAPartnersPassengerName()
    {
        await TestApp.LogInPartner();
        int count = ApiServer.State["Trips"]!.AsArray().Count;
        Gbl.Trip.Clear();

        // A cleared trip has no stops, no price and no contact name, so all three messages come
        // back at once. The unchanged trip count shows that nothing reached the server.
        string resp = await Gbl.Trip.HttpAskTrip();

        Assert.Contains("Debe enrutar su servicio", resp);
        Assert.Contains("No hay precio estimado", resp);
        Assert.Contains("Debe digitar nombre del pasajero", resp);
        Assert.Equal(count, ApiServer.State["Trips"]!.AsArray().Count);
    }

    [Fact]
    public async Task APartnerDispatchesAndFinishesAndACancelPastTheCancelStatusesIsRefused()
    {
        await TestApp.LogInRider();
        long id = await AskTrip();
        await TestApp.LogInPartner();
        await Gbl.Trip.HttpGetTripsList();
        Assert.Contains(Gbl.Trip.ModelList, t => t.id == id);

        Assert.Equal($"SERVICIO # {id} EN DESPACHO, ESPERE CONFIRMACIÓN.", await Gbl.Trip.HttpDispatchTrip(id.ToString(), "102"));
        Assert.Equal("DISPATCHED", ServerStatus(id));
        // A dispatched trip is past the statuses that can be cancelled, so the server refuses and
        // keeps DISPATCHED.
        Assert.Contains("can't be cancelled", await Gbl.Trip.HttpCancelTrip(id));
        Assert.Equal("DISPATCHED", ServerStatus(id));

        Assert.Equal($"SERVICIO # {id} FINALIZADO.", await Gbl.Trip.HttpFinishTrip(id));
        Assert.Equal("FINISH", ServerStatus(id));
    }

    [Fact]
    public async Task APendingTripIsCancelled()
    {
        await TestApp.LogInPartner();
        long id = await AskTrip("PEDRO");

        // A partner's trip leaves Gbl.Trip.Model.id at 0, so the id comes only from the answer
        // text.
        Assert.Equal(0, Gbl.Trip.Model.id);
        Assert.Equal($"SERVICIO # {id} EN CANCELACIÓN, ESPERE CONFIRMACIÓN.", await Gbl.Trip.HttpCancelTrip(id));
        Assert.Equal("CANCELED", ServerStatus(id));
    }
}
