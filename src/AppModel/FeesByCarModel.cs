/*
 * Stores per-vehicle-type pricing in the SQLite FeesByCar table, one row per VehicleType. Each row
 * has a display name, a description, an image URL, per-minute and per-km prices, a tax figure and
 * a capacity value.
 */
namespace LantaNia.AppModel
{

    [Serializable]
    [SQLite.Table("FeesByCar")]
    public class FeesByCarModel
    {
        [SQLite.PrimaryKey]
        public int VehicleType { get; set; } = 0;

        public string Name { get; set; } = "";
        public string Description { get; set; } = "";
        public string ImageUrl { get; set; } = "";
        public decimal PriceMin { get; set; } = 0;
        public decimal PriceKm { get; set; } = 0;
        public decimal Tax { get; set; } = 0;
        public decimal PassengersTons { get; set; } = 0;
    }
}
