/*
 * Holds app-wide connection and office settings as static properties that any code can read or
 * replace at run time. The defaults point at a local database, a local API and web base, and photo
 * folders for drivers and passengers.
 */
namespace LantaNia.AppModel
{
    public static class AppConfigModel
    {
        public static short Index { get; set; } = 0;
        public static string AppDir { get; set; } = "*";
        public static string ConnString { get; set; } = "Data Source=127.0.0.1,2866;Initial Catalog=mep;";
        public static string OfficeName { get; set; } = "NO OFFICE/SIN SUCURSAL";
        public static string OfficeFlag { get; set; } = "flag_usa1";
        public static string UrlApi { get; set; } = "http://127.0.0.1:8882/api/";
        public static string UrlWeb { get; set; } = "http://127.0.0.1:8443/driver-home/";
        public static string UrlPhotosDrivers { get; set; } = "http://127.0.0.1:8882/clientes-photos/drivers/";
        public static string UrlPhotosPassengers { get; set; } = "http://127.0.0.1:8882/clientes-photos/passengers/";
    }
}
