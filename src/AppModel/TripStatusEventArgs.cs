/*
 * Carries a trip status as event data. Syncer fills it from the data member of a Trip/GetStatus
 * reply and raises GotSync with it.
 */
namespace LantaNia.AppModel
{
    [Serializable]
    public class TripStatusEventArgs : EventArgs
    {
        public long TripId { get; set; } = 0;
        public int DriverId { get; set; } = 0;
        public string Status { get; set; } = "";
        public double DriverDistance { get; set; } = 0;
        public string DriverName { get; set; } = "";
        public string DriverLoc { get; set; } = "";
    }
}
