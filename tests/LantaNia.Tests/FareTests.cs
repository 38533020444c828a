/*
 * Checks the fares that Gbl.Trip works out from the API server's fees, the km or mile display, and
 * a save and read of a trip. NewTrip runs the steps that must come before CalcPriceAsync, in this
 * order: log in, sync the fees, read them, clear the trip, then fill it in. All of this state sits
 * in static Gbl members that the whole run shares.
 */
using LantaNia.AppModel;

namespace LantaNia.Tests;

public class FareTests
{
    static async Task NewTrip(DateTime booking, decimal km, decimal min)
    {
        await TestApp.LogInRider();
        await Gbl.FeeParams.CheckSvrVer();
        await Gbl.FeeParams.Read();
        // Gbl.Trip is shared, so it must be cleared before the fields are set. Without the clear,
        // the previous test's values would carry into the price.
        Gbl.Trip.Clear();
        Gbl.Trip.Model.IsBooking = true;
        Gbl.Trip.Model.BookingDateTime = booking;
        Gbl.Trip.Model.GuestKm = km;
        Gbl.Trip.Model.GuestMin = min;
        // The 1200 equals the PriceKm that the server gives vehicle type 1, as FeesTests asserts.
        Gbl.Trip.SetCarFee(300, 1200);
    }

    [Fact]
    public async Task CalcPriceAsyncPricesATripWithTheOfficesFees()
    {
        await NewTrip(new DateTime(2027, 3, 10, 12, 0, 0), 5, 10);

        await Gbl.Trip.CalcPriceAsync();

        var m = Gbl.Trip.Model;
        Assert.Equal(1, m.ClientId);
        Assert.Equal(0, m.PriceSurcharge);
        // The expected values chain together: 990 is 10 % of 9900, the tax of 188.10 is 19 % of
        // 990, and 11078.10 is the sum of the three. 553.90 is 5 % of that sum. 11078.10 − 553.90
        // = 10524.20, which rounds up to 10600, and with 500 more it rounds up to 11100.
        Assert.Equal(9900M, m.GuestPriceDriver);
        Assert.Equal(990M, m.GuestPriceCompany);
        Assert.Equal(188.10M, m.GuestPriceTax);
        Assert.Equal(11078.10M, m.GuestPriceService);
        Assert.Equal(553.90M, m.GuestPriceClientDiscount);
        Assert.Equal(436.10M, m.GuestPriceCompNet);
        Assert.Equal(10600M, m.GuestPriceClientNet);
        Assert.Equal(11100M, m.PriceTotal);
    }

    [Theory]
    [InlineData(2026, 12, 25, 12, 2000)]
    [InlineData(2027, 3, 10, 22, 2000)]
    [InlineData(2027, 3, 10, 5, 2000)]
    public async Task TheSurchargeAppliesOnAHolidayAndInAWindowThatCrossesMidnight(int y, int mo, int d, int h, int surcharge)
    {
        // At noon on an ordinary day the surcharge is 0. Dec 25 is one of the server's holidays,
        // and 22:00 and 05:00 fall on either side of midnight. With the 2000 surcharge: 10524.20 +
        // 2000 + 500 = 13024.20, which rounds up to 13100.
        await NewTrip(new DateTime(y, mo, d, h, 0, 0), 5, 10);

        await Gbl.Trip.CalcPriceAsync();

        Assert.Equal(surcharge, Gbl.Trip.Model.PriceSurcharge);
        Assert.Equal(Gbl.RoundCeiling(10524.20M + surcharge + 500, 100), Gbl.Trip.Model.PriceTotal);
    }

    [Fact]
    public async Task TheBasePriceTheBankFeeAndTheOtherFeesInSourceWithCents()
    {
        await NewTrip(new DateTime(2027, 3, 10, 12, 0, 0), 1, 1);
        // DecPre is set after the fee read, because Read resets it (see FeesTests).
        Gbl.DecPre = 2;
        Gbl.Trip.Model.GuestPriceBank = 1;
        Gbl.Trip.Model.FeeOthersX100 = 0.2M;
        Gbl.Trip.Model.FeeOthers_.Add(new AppTripPriceOtherModel { FeePrice = 1000, IsInSource = true });
        Gbl.Trip.Model.FeeOthers_.Add(new AppTripPriceOtherModel { FeePrice = 500, IsInSource = false });

        await Gbl.Trip.CalcPriceAsync();

        var m = Gbl.Trip.Model;
        Assert.Equal(6000M, m.GuestPriceDriver);
        Assert.Equal(6800M, m.GuestPriceDrivNet);
        // 6000 + 600 + 114 = 6714, less 5 % = 6378.30, plus 3 % bank fee = 191.349
        Assert.Equal(191.349M, m.GuestPriceBank);
        // 6378.30 plus the 191.349 bank fee is 6569.649, kept as 6569.65 at two decimals and not
        // rounded up to the hundred. The total is 500 more.
        Assert.Equal(6569.65M, m.GuestPriceClientNet);
        Assert.Equal(464.30M, m.GuestPriceCompNet);
        Assert.Equal(7069.65M, m.PriceTotal);
    }

    [Fact]
    public async Task SetFmtValsGivesKmOrMiles()
    {
        await NewTrip(DateTime.Now, 16.09M, 10);
        Gbl.Trip.Model.FactKm = 16.09M;

        // A true FmtMileKm gives km with the distance unchanged, and false gives miles. In miles,
        // 16.09 km at about 1.609 km per mile comes to about 10.
        Gbl.FeeParams.Model.FmtMileKm = true;
        await Gbl.Trip.SetFmtVals();
        Assert.Equal(("Km", 16.09M), (Gbl.Trip.MileKm, Gbl.Trip.GuestDistance));

        Gbl.FeeParams.Model.FmtMileKm = false;
        await Gbl.Trip.SetFmtVals();
        Assert.Equal("Mi", Gbl.Trip.MileKm);
        Assert.Equal(10M, Math.Round(Gbl.Trip.FactDistance, 2));
    }

    [Fact]
    public async Task ASavedTripReadsBack()
    {
        await NewTrip(new DateTime(2027, 3, 10, 12, 0, 0), 5, 10);
        Gbl.Trip.Model.id = 777;
        Gbl.Trip.Model.AddressToPickup = "CALLE 1";

        // Save answers "1". After Clear, Read with the same id as a string must bring back the
        // saved fields.
        Assert.Equal("1", await Gbl.Trip.Save());
        Gbl.Trip.Clear();
        await Gbl.Trip.Read("777");

        Assert.Equal("CALLE 1", Gbl.Trip.Model.AddressToPickup);
        Assert.Equal(5M, Gbl.Trip.Model.GuestKm);
    }
}
