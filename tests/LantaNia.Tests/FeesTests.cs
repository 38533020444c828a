/*
 * Checks that fee parameters sync from the API server into SQLite and then read back into
 * Gbl.FeeParams and the global price format. CheckSvrVer copies only when the server's Fees
 * Version has changed. So each test that edits the server's fees bumps Version before it syncs.
 */
using LantaNia.AppData;
using LantaNia.AppModel;
using LantaNia.Server;

namespace LantaNia.Tests;

public class FeesTests
{
    [Fact]
    public async Task CheckSvrVerBringsTheServersFeesIntoSqliteAndDropsWhatTheServerDropped()
    {
        await TestApp.LogInRider();
        var fees = ApiServer.State["Fees"]![0]!;
        // After the version bump, the next CheckSvrVer copies the fees. Car type 9 and the 2020
        // holiday exist only locally, so that sync must drop them.
        fees["Version"] = (int)fees["Version"]! + 1;
        await Gbl.FeeParams.SaveByCar(new FeesByCarModel { VehicleType = 9, Name = "OLD" });
        await Gbl.FeeParams.SaveHolyday(new AppFeesHolydayModel { Holiday = "2020-01-01" });

        Assert.Equal("Has been updated.", await Gbl.FeeParams.CheckSvrVer());
        // A second call with no new version answers that all is up to date.
        Assert.Equal("Is up to date.", await Gbl.FeeParams.CheckSvrVer());

        await Gbl.FeeParams.ReadByCar();
        Assert.Equal(new[] { 1, 2 }, Gbl.FeeParams.ModelCars.Select(c => c.VehicleType).OrderBy(t => t));
        Assert.Equal(1200, Gbl.FeeParams.ModelCars.First(c => c.VehicleType == 1).PriceKm);
        var holidays = await new AppFeesData().ReadHolydays();
        Assert.Equal(new[] { "2026-12-25", "2027-01-01" }, holidays.Select(h => h.Holiday).OrderBy(h => h));
    }

    [Fact]
    public async Task ReadDividesTheX100FieldsAndSetsThePriceFormat()
    {
        await TestApp.LogInRider();
        await Gbl.FeeParams.CheckSvrVer();
        // DecPre starts at 2 to show that Read sets it back to 0 when the server's FmtCents is
        // off.
        Gbl.DecPre = 2;

        await Gbl.FeeParams.Read();

        Assert.Equal(0.10M, Gbl.FeeParams.Model.FeeCompanyX100);
        Assert.Equal(0.20M, Gbl.FeeParams.Model.FeeOthersX100);
        Assert.Equal(0.05M, Gbl.FeeParams.Model.FeeDiscountX100);
        Assert.Equal(0.03M, Gbl.FeeParams.Model.FeeBankX100);
        Assert.Equal(0.19M, Gbl.FeeParams.Model.FeeServiceTax);
        Assert.Equal(0, Gbl.DecPre);
        Assert.Equal("###,##0", Gbl.FmtPrice);

        var fees = ApiServer.State["Fees"]![0]!;
        fees["FmtCents"] = true;
        fees["Version"] = (int)fees["Version"]! + 1;
        await Gbl.FeeParams.CheckSvrVer();
        await Gbl.FeeParams.Read();
        Assert.Equal((2, "###,##0.#0"), (Gbl.DecPre, Gbl.FmtPrice));

        // FmtCents is turned off again and synced, because later tests share this server and
        // expect whole-unit prices.
        fees["FmtCents"] = false;
        fees["Version"] = (int)fees["Version"]! + 1;
        await Gbl.FeeParams.CheckSvrVer();
    }
}
