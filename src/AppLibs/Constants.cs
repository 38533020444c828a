/*
 * Holds an app-wide constant string for the maps API key.
 */
namespace LantaNia.AppLibs
{
    public class Constants
    {
        public const string GoogleMapsApiKey = "YOUR_GOOGLE_MAPS_API_KEY";
    }
}
