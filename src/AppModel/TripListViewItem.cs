/*
 * Display items for trip lists. One is a trip summary row with every value preformatted as a
 * string; the other is a route stop with start and end locations.
 */
namespace LantaNia.AppModel
{

    public class TripListViewItem 
    {

        /// <summary>
        /// The default is the literal text "dd-MM-yy HH:mm", not a date. The other text members
        /// likewise start with fixed words until they are set.
        /// </summary>
        public string BookingDateTime { get; set; } = "dd-MM-yy HH:mm";
        public long Id { get; set; } = 0;
        public string AddressToPickup { get; set; } = "HOME";
        public string AddressToDropOff { get; set; } = "DESTINATION";
        public string ContactName { get; set; } = "ME";
        public string Status { get; set; } = "NONE";
        public string PriceTotal { get; set; } = "0.00";
        public bool SwBtnDispatch { get; set; } = false;
    }

    public class TripStopListViewItem
    {
        public string IconUrl { get; set; } = "";
        /// <summary>
        /// Both locations start as empty instances, never null, so a caller can set fields on them
        /// directly.
        /// </summary>
        public AppModel.AppLatLonAddModel StartLocation { get; set; } = new AppModel.AppLatLonAddModel();
        public AppModel.AppLatLonAddModel EndLocation { get; set; } = new AppModel.AppLatLonAddModel();
        public string Details { get; set; } = "";

    }
}
