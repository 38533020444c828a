using LantaNia.AppModel;
using Newtonsoft.Json;

namespace LantaNia.AppLibs
{
    /// <summary>
    /// Shared helpers for JSON, time, object copies and the device location.
    /// </summary>
    public static class AppMod
    {
        public static string JsonFromClass(object obj)
        {
            return JsonConvert.SerializeObject(obj);
        }

        /// <summary>
        /// Ticks of the given seconds, for the TimeSpan(long) constructor.
        /// </summary>
        public static long SecondsToTicks(long seconds)
        {
            return TimeSpan.FromSeconds(seconds).Ticks;
        }

        /// <summary>
        /// Copies each readable property of source to the writable one of the same name on target.
        /// </summary>
        public static void CopyObjectProperties(object source, object target)
        {
            foreach (var p in source.GetType().GetProperties())
            {
                var t = target.GetType().GetProperty(p.Name);
                if (p.CanRead && t != null && t.CanWrite && t.PropertyType.IsAssignableFrom(p.PropertyType))
                    t.SetValue(target, p.GetValue(source));
            }
        }

        public static async Task<AppLatLonAddModel> GetLocation()
        {
            Location? loc = await Geolocation.Default.GetLocationAsync(new GeolocationRequest());
            return new AppLatLonAddModel { Lat = loc?.Latitude ?? 0, Lng = loc?.Longitude ?? 0 };
        }
    }
}
