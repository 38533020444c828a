/*
 * Checks the zone turns that the server gives for the phone's position, and the reset of a zone's
 * turns.
 */
using LantaNia.AppData;
using LantaNia.AppModel;
using LantaNia.Host;

namespace LantaNia.Tests;

public class TurnTests
{
    [Fact]
    public async Task GetZoneTurnsGivesTheZonesDriversNearestFirst()
    {
        await TestApp.LogInRider();
        Phone.Position = new Location(4.6000, -74.0800);

        var turns = await AppTurnData.GetZoneTurns();

        // From this position, drivers 102, 103 and 101 come nearest first.
        Assert.Equal(new[] { "102", "103", "101" }, turns.Select(t => t.DriverId));
        Assert.All(turns, t => Assert.Equal(("CENTRO", 1), (t.Name, t.Id)));
    }

    [Fact]
    public async Task ResetZoneTurnsAnswersTheCountOrFails()
    {
        await TestApp.LogInRider();

        Gbl.CurZoneTurns = 1;
        // The 3 is the count of turns in zone 1, which holds the three drivers above. An unknown
        // zone answers "Fail...".
        Assert.Equal("OK 3 🏢", await AppTurnData.ResetZoneTurns());
        Gbl.CurZoneTurns = 99;
        Assert.Equal("Fail...", await AppTurnData.ResetZoneTurns());
    }
}
