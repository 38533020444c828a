/*
 * Checks that Syncer, once started, raises GotSync with the trip's status until it is stopped, and
 * that restarting it does not double the polling.
 */
using LantaNia.AppModel;
using LantaNia.AppServices;

namespace LantaNia.Tests;

public class SyncerTests
{
    [Fact]
    public async Task SyncerPollsTheTripsStatusUntilStopped()
    {
        await TestApp.LogInRider();
        Gbl.Trip.Clear();
        Gbl.Trip.Model.IsFreeDropoff = true;
        Gbl.Trip.Model.PriceTotal = 100;
        Gbl.Trip.Model.Stops_.Add(new AppTripStopModel { Lat = 4.6000, Lng = -74.0800 });
        // The rider asks for a trip and the partner dispatches it to driver 102. The rider then
        // logs back in, so the polls read that dispatched trip.
        await Gbl.Trip.HttpAskTrip();
        await TestApp.LogInPartner();
        await Gbl.Trip.HttpDispatchTrip(Gbl.Trip.Model.id.ToString(), "102");
        await TestApp.LogInRider();
        List<TripStatusEventArgs> got = new();
        EventHandler onSync = (s, e) => got.Add((TripStatusEventArgs)e);
        Syncer.GotSync += onSync;

        Syncer.Start();
        await TestApp.Until(() => got.Count >= 2, 15);
        Syncer.Stop();
        await TestApp.Until(() => !Syncer.IsRunning);
        // Started again before the stopped loop wakes: one loop polls, once in 10 s.
        Syncer.Start();
        int count = got.Count;
        // 10.5 s spans one 10 s interval, so a second loop would show up as two events instead of
        // one.
        await Task.Delay(10500);
        Assert.Equal(count + 1, got.Count);
        Syncer.Stop();
        count = got.Count;
        // With no new event in 11 s after Stop, the loop has ended.
        await Task.Delay(11000);
        Syncer.GotSync -= onSync;

        Assert.Equal(count, got.Count);
        Assert.Equal(("DISPATCHED", 102, "LUIS GOMEZ"), (got[0].Status, got[0].DriverId, got[0].DriverName));
        Assert.Equal(0.11, got[0].DriverDistance);
    }
}
