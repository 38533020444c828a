/*
 * Defines the trip record stored in the SQLite Turns table, an API variant that adds lists of
 * stops, route steps and extra fees, and the row types for those lists. The record carries
 * identity, client, driver and vehicle data, addresses with GPS text, timestamps, notes,
 * cancellation and status codes, fee rates copied onto the trip, a Guest-prefixed set of amounts
 * and a parallel unprefixed set. Each child row points to its trip through TripId.
 */
namespace LantaNia.AppModel
{
    [Serializable]
    [SQLite.Table("Turns")]
    public class AppTripModel
    {
        /// <summary>
        /// The autoid is the local SQLite key, assigned on insert. It is separate from id, which
        /// holds the trip number, stays 0 until set and carries no uniqueness rule, so several
        /// local rows can share one id.
        /// </summary>
        [SQLite.PrimaryKey, SQLite.AutoIncrement]
        public long autoid { get; set; }
        public long id { get; set; } = 0;
        public string idInDriver { get; set; } = "";
        public short OfficeId { get; set; } = 0;
        public long ClientId { get; set; } = 0;
        /// <summary>
        /// MaxLength attributes set column sizes in the SQLite mapping only. The setters don't
        /// enforce them.
        /// </summary>
        [SQLite.MaxLength(200)]
        public string ClientName { get; set; } = "";
        [SQLite.MaxLength(200)]
        public string ContactName { get; set; } = "";
        public long DriverId { get; set; } = 0;
        public double DriverDistance { get; set; } = 0;
        [SQLite.MaxLength(100)]
        public string DriverName { get; set; } = "";
        public string DriverLoc { get; set; } = "";
        public long VehicleId { get; set; } = 0;
        public int VehicleTypeId { get; set; } = 0;
        public double VehicleTypePassTon { get; set; } = 0;
        public string VehiclePlate { get; set; } = "";
        public string VehicleBrand { get; set; } = "";
        public string VehicleModel { get; set; } = "";
        public string VehicleColor { get; set; } = "";
        [SQLite.MaxLength(25)]
        public string VehicleTypeName { get; set; } = "";
        public int ServiceTypeId { get; set; } = 0;
        [SQLite.MaxLength(25)]
        public string ServiceTypeName { get; set; } = "";
        public bool IsFreeDropoff { get; set; } = false;
        public bool PriceFrozen { get; set; } = false;
        public bool MultiStop { get; set; } = false;
        public bool IsBooking { get; set; } = false;
        public bool AppNotify { get; set; } = false;

        [SQLite.MaxLength(10)]
        public string EditSource { get; set; } = "";
        [SQLite.MaxLength(100)]
        public string GPSBegin { get; set; } = "";
        [SQLite.MaxLength(100)]
        public string GPSEnd { get; set; } = "";
        [SQLite.MaxLength(100)]
        public string GPSAddressBegin { get; set; } = "";
        [SQLite.MaxLength(100)]
        public string GPSAddressEnd { get; set; } = "";
        [SQLite.MaxLength(300)]
        public string AddressToPickup { get; set; } = "";
        public string AddressPickAdminArea { get; set; } = "";
        public string AddressPickLocality { get; set; } = "";
        [SQLite.MaxLength(300)]
        public string AddressToDropOff { get; set; } = "";
        public string AddressDropAdminArea { get; set; } = "";
        public string AddressDropLocality { get; set; } = "";
        /// <summary>
        /// All three timestamps default to the moment the object is built, so a booking time that
        /// was never set still looks like a real time.
        /// </summary>
        public DateTime DateTimeStart { get; set; } = DateTime.Now;
        public DateTime DateTimeDone { get; set; } = DateTime.Now;
        public DateTime BookingDateTime { get; set; } = DateTime.Now;
        [SQLite.MaxLength(200)]
        public string ClientNotes { get; set; } = "";
        [SQLite.MaxLength(200)]
        public string DriverNotes { get; set; } = "";
        [SQLite.MaxLength(200)]
        public string Notes { get; set; } = "";

        [SQLite.MaxLength(500)]
        public string CancelType { get; set; } = "";
        [SQLite.MaxLength(200)]
        public string CancelReason { get; set; } = "";

        /// <summary>
        /// Status is limited to 10 characters. Gbl.StatusFinding, StatusCancel and StatusFinish
        /// group codes such as PENDING, BOOKED and FINISH into comma-separated lists.
        /// </summary>
        [SQLite.MaxLength(10)]
        public string Status { get; set; } = "";
        public string AppStatus { get; set; } = "";
        public string ServiceDetailsNote { get; set; } = "";

        /// <summary>
        /// These rates are per-trip columns that share names with AppFeesModel members. Because
        /// they are stored on the trip itself, they keep their values whatever later happens to the
        /// Fees row.
        /// </summary>
        public decimal FeeKmPrice { get; set; } = 0;
        public decimal FeeMinPrice { get; set; } = 0;
        public decimal FeeDispatchPrice { get; set; } = 0;
        public decimal FeeServiceFQ { get; set; } = 0;
        public decimal FeeTaxVehiceX100 { get; set; } = 0;

        public decimal FeeCompanyX100 { get; set; } = 0;
        public decimal FeeOthersX100 { get; set; } = 0;
        public decimal FeeDiscountX100 { get; set; } = 0;
        /// <summary>
        /// This defaults to 0 here, unlike the default of 1 in AppFeesModel, so a trip built
        /// without copying fees has a zero factor.
        /// </summary>
        public decimal FeeCompanyFactor { get; set; } = 0;
        public decimal FeeBankX100 { get; set; } = 0;

        /// <summary>
        /// The Guest-prefixed amounts mirror the unprefixed set below. That set also has tip,
        /// bonus, surcharge, inter-city, tolls, others and total entries, which this set lacks.
        /// </summary>
        public decimal GuestKm { get; set; } = 0;
        public decimal GuestMin { get; set; } = 0;
        public decimal GuestPriceKm { get; set; } = 0;
        public decimal GuestPriceTime { get; set; } = 0;
        public decimal GuestPriceDriver { get; set; } = 0;
        public decimal GuestPriceDrivNet { get; set; } = 0;
        public decimal GuestPriceCompany { get; set; } = 0;
        public decimal GuestPriceCompNet { get; set; } = 0;
        public decimal GuestPriceTax { get; set; } = 0;
        public decimal GuestPriceService { get; set; } = 0;
        public decimal GuestPriceBank { get; set; } = 0;
        public decimal GuestPriceClient { get; set; } = 0;
        public decimal GuestPriceClientDiscount { get; set; } = 0;
        public decimal GuestPriceClientNet { get; set; } = 0;

        public decimal FactKm { get; set; } = 0;
        public decimal FactMin { get; set; } = 0;
        public decimal PriceKm { get; set; } = 0;
        public decimal PriceTime { get; set; } = 0;
        public decimal PriceDriver { get; set; } = 0;
        public decimal PriceDrivTip { get; set; } = 0;
        public decimal PriceDrivBonus { get; set; } = 0;
        public decimal PriceDrivNet { get; set; } = 0;
        public decimal PriceCompany { get; set; } = 0;
        public decimal PriceCompNet { get; set; } = 0;
        public decimal PriceTax { get; set; } = 0;
        public decimal PriceService { get; set; } = 0;
        public decimal PriceBank { get; set; } = 0;
        public decimal PriceSurcharge { get; set; } = 0;
        public decimal PriceInterCity { get; set; } = 0;
        public decimal PriceTolls { get; set; } = 0;
        public decimal PriceOthers { get; set; } = 0;
        public decimal PriceClient { get; set; } = 0;
        public decimal PriceClientDiscount { get; set; } = 0;
        public decimal PriceClientNet { get; set; } = 0;
        public decimal PriceTotal { get; set; } = 0;

        public bool ClientIsPartner_ { get; set; } = false;
        public bool Sync { get; set; } = false;

    }

    /// <summary>
    /// Extends the trip record with lists of stops, route steps and extra fees. Each list starts
    /// empty rather than null, so callers can add items without a null check.
    /// </summary>
    [Serializable]
    public class AppTripModelApi : AppTripModel
    {
        public List<AppTripStopModel> Stops_ { get; set; } = new List<AppTripStopModel>();
        public List<AppTripStepModel> Steps_ { get; set; } = new List<AppTripStepModel>();
        public List<AppTripPriceOtherModel> FeeOthers_ { get; set; } = new List<AppTripPriceOtherModel>();
    }


    /// <summary>
    /// One extra fee line on a trip, linked by TripId and FeeId, with a name and a price.
    /// IsInSource defaults to false.
    /// </summary>
    [Serializable]
    public class AppTripPriceOtherModel
    {
        public int id { get; set; } = 0;
        public long TripId { get; set; } = 0;
        public int FeeId { get; set; } = 0;
        public string FeeName { get; set; } = "";
        public decimal FeePrice { get; set; } = 0;
        public bool IsInSource { get; set; } = false;
    }

    /// <summary>
    /// One route segment, given as start and end coordinates and linked to its trip by TripId.
    /// </summary>
    [Serializable]
    public class AppTripStepModel
    {
        public long id { get; set; } = 0;
        public long TripId { get; set; } = 0;
        public double StartLat { get; set; } = 0;
        public double StartLng { get; set; } = 0;
        public double EndLat { get; set; } = 0;
        public double EndLng { get; set; } = 0;
    }

    /// <summary>
    /// One stop on a trip, with its address text, its coordinates and free-text details.
    /// </summary>
    [Serializable]
    public class AppTripStopModel
    {
        public long id { get; set; } = 0;
        public long TripId { get; set; } = 0;
        public string Address { get; set; } = "";
        public double Lat { get; set; } = 0;
        public double Lng { get; set; } = 0;
        public string Details { get; set; } = "";
    }



}
