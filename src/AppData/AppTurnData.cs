/*
 * Fetches and resets zone turn lists through the server. Both static methods post the current
 * token plus one more field, and accept the reply only when it is JSON with success true.
 * GetZoneTurns maps the data field into a collection of list items, while ResetZoneTurns turns it
 * into a status text.
 */
using LantaNia.AppModel;
using System.Net.Http.Json;
using Newtonsoft.Json;
using System.Text.Json.Serialization;
using LantaNia.AppViews;
using System.Collections.ObjectModel;
using LantaNia.AppLibs;

namespace LantaNia.AppData
{
    public class AppTurnData
    {
        public AppTurnData()
        {
        }

        public static async Task<ObservableCollection<TurnListViewItem>> GetZoneTurns()
        {
            // The location is read before the try, so an exception from AppMod.GetLocation reaches
            // the caller instead of being logged here.
            AppLatLonAddModel loc = await AppMod.GetLocation();
            AppLatLonModel gpsLoc = new AppLatLonModel(loc.Lat, loc.Lng);
            string jsonLoc = JsonConvert.SerializeObject(gpsLoc);
            ObservableCollection<TurnListViewItem> model = new ObservableCollection<TurnListViewItem>();
            try
            {
                string Token = await Gbl.GetCurToken();
                HttpContent lvPostData = new FormUrlEncodedContent(new[]
                {
                    new KeyValuePair<string, string>("Token", Token),
                    new KeyValuePair<string, string>("GpsLoc", jsonLoc),
                });
                string httpRetorn = await AppServices.HttpHelper.HttpPostRequest("Turns/GetZoneTurns", lvPostData);
                if (AppServices.JsonHelper.IsJsonResponse(httpRetorn) && AppServices.JsonHelper.IsSuccessTrue(httpRetorn) == true)
                {
                    // When the request throws or the reply is not a success, the empty collection
                    // created above is returned.
                    model = (ObservableCollection<TurnListViewItem>)AppServices.JsonHelper.GetObjectByPath(model, httpRetorn, "data");
                }
            }
            catch (Exception ex)
            {
                Gbl.FileLogError("AppFeesData.GetSvrFeesByCar:" + ex.Message);
            }
            return model;
        }

        public static async Task<string> ResetZoneTurns()
        {
            // Starts as the failure text and is replaced only on success, so a call that throws or
            // is rejected returns it unchanged.
            string model = "Fail...";
            try
            {
                string Token = await Gbl.GetCurToken();
                HttpContent lvPostData = new FormUrlEncodedContent(new[]
                {
                    new KeyValuePair<string, string>("Token", Token),
                    new KeyValuePair<string, string>("ZoneId", Gbl.CurZoneTurns.ToString()),
                });
                string httpRetorn = await AppServices.HttpHelper.HttpPostRequest("Turns/ResetZoneTurns", lvPostData);
                if (AppServices.JsonHelper.IsJsonResponse(httpRetorn) && AppServices.JsonHelper.IsSuccessTrue(httpRetorn) == true)
                {
                    model = await AppServices.JsonHelper.GetKeyValue(httpRetorn, "data");
                    // Example: a data value of 3 gives the text OK 3 🏢.
                    model = "OK " + model + " 🏢";
                }
            }
            catch (Exception ex)
            {
                Gbl.FileLogError("AppFeesData.GetSvrFeesByCar:" + ex.Message);
            }
            return model;
        }
    }
}
