/*
 * Describes a route between an origin and a destination. Distance and duration are each kept as
 * display text plus a numeric value, and the route is split into step items.
 */
namespace LantaNia.AppModel
{


    [Serializable]
    public class AppDirectionsModel
    {
        public AppLatLonAddModel Origin { get; set; } = new ();
        public AppLatLonAddModel Destination { get; set; } = new ();

        public string DistanceText { get; set; } = "";
        public long DistanceValue { get; set; } = 0;

        public string DurationText { get; set; } = "";
        public long DurationValue { get; set; } = 0;

        public List<TripStopListViewItem> Steps { get; set; } = new List<TripStopListViewItem>();

        /// <summary>
        /// Returns the default object text, which is the type name, and none of the route data.
        /// </summary>
        public override string ToString()
        {
            return base.ToString();
        }
    }

}
