/*
 * Holds a trip's status together with the driver's id, name and location text. It has the same
 * members as TripStatusEventArgs except DriverDistance.
 */
namespace LantaNia.Models
{
    [Serializable]
    public class AppTripStatusModel
    {
        public long TripId { get; set; } = 0;
        public int DriverId { get; set; } = 0;
        public string Status { get; set; } = "";
        public string DriverName { get; set; } = "";
        public string DriverLoc { get; set; } = "";
    }
}
