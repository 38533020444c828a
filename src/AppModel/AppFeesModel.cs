/*
 * Stores one office's fee settings as a row of the SQLite Fees table. The row holds
 * percentage-style fees, fixed dispatch and service charges, per-minute, per-km and base prices
 * for two service kinds, a surcharge time window, a holiday flag and display format switches.
 */
namespace LantaNia.AppModel
{

    [Serializable]
    [SQLite.Table("Fees")]
    public class AppFeesModel
    {
        public short OfficeId { get; set; } = 0;
        /// <summary>
        /// The id defaults to 1 and is the primary key, so every new instance carries key 1 until
        /// it is set.
        /// </summary>
        [SQLite.PrimaryKey]
        public int id { get; set; } = 1;
        public int Version { get; set; } = 0;

        public decimal FeeCompanyX100 { get; set; } = 0;
        public decimal FeeOthersX100 { get; set; } = 0;
        public decimal FeeDiscountX100 { get; set; } = 0;
        public decimal FeeBankX100 { get; set; } = 0;

        public decimal FeeDispatchPrice { get; set; } = 0;
        public decimal FeeServiceTax { get; set; } = 0;
        public decimal FeeServiceFQ { get; set; } = 0;
        public decimal FeeServiceBaseKm { get; set; } = 0;
        public decimal FeePriceSurcharge { get; set; } = 0;

        public decimal FeeAppServPriceMin { get; set; } = 0;
        public decimal FeeAppServPriceKm { get; set; } = 0;
        public decimal FeeAppServPriceBase { get; set; } = 0;

        public decimal FeeStServPriceMin { get; set; } = 0;
        public decimal FeeStServPriceKm { get; set; } = 0;
        public decimal FeeStServPriceBase { get; set; } = 0;

        /// <summary>
        /// This factor defaults to 1 while every other fee defaults to 0, which makes an untouched
        /// instance neutral if the factor is used as a multiplier.
        /// </summary>
        public decimal FeeCompanyFactor { get; set; } = 1;
        public bool HoliDayToday { get; set; } = false;
        /// <summary>
        /// The window bounds are kept as "HH:mm" text, and both default to "00:00".
        /// </summary>
        public string FeeSurchargeBegin { get; set; } = "00:00";
        public string FeeSurchargeEnd { get; set; } = "00:00";

        public bool FmtMileKm { get; set; } = false;
        public bool FmtCents { get; set; } = false;

        public string GrlToken { get; set; } = "";
        public string CCPhoneNum { get; set; } = "3000000000";
    }

}
