/*
 * Defines two coordinate holders. One adds administrative area, locality and address text to a
 * latitude and longitude pair. The other is a bare pair that renders itself as JSON.
 */
using LantaNia.AppLibs;

namespace LantaNia.AppModel
{

    [Serializable]
    public class AppLatLonAddModel
    {
        public double Lat { get; set; } = 0;
        public double Lng { get; set; } = 0;
        public string AdminArea { get; set; } = "";
        public string Locality { get; set; } = "";
        public string Address { get; set; } = "";
    }

    [Serializable]
    public class AppLatLonModel
    {
        public double Lat { get; set; } = 0;
        public double Lng { get; set; } = 0;

        public AppLatLonModel()
        {
        }

        public AppLatLonModel(double pLat, double pLng)
        {
            Lat = pLat;
            Lng = pLng;
        }

        /// <summary>
        /// Copies the coordinates into a new AppLatLonModel before serializing, so the JSON is
        /// built from a plain instance that holds only Lat and Lng.
        /// </summary>
        public override string ToString()
        {
            AppLatLonModel r = new AppLatLonModel
            {
                Lat = Lat,
                Lng = Lng,
            };
            return AppMod.JsonFromClass(r);
        }
    }
}
