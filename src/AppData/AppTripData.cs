/*
 * Keeps trips in the local Turns table and sends trip actions to the server. Read and Save locate
 * a row by either the server id or idInDriver. Save then inserts or updates and copies the row's
 * autoid back onto the object passed in. Each Http method posts a form holding the current token
 * plus its own fields to a Trip endpoint and returns the raw reply text, leaving parsing to the
 * caller; any exception is logged and an empty string is returned.
 */
using LantaNia.AppModel;
using System.Net.Http.Json;
using Newtonsoft.Json;
using System.Text.Json.Serialization;

namespace LantaNia.AppData
{
    public class AppTripData
    {
        SQLiteHelper sqlite = new SQLiteHelper();

        public AppTripData()
        {
        }

        /// <summary>
        /// The same string is bound to both placeholders, so it matches a row whose id or
        /// idInDriver equals it; when nothing matches, the blank trip is returned.
        /// </summary>
        public async Task<AppTripModel> Read(string id)
        {
            AppTripModel trip = new AppTripModel();
            try
            {
                string sql = "SELECT * FROM Turns WHERE id=? OR idInDriver=?";
                List<AppTripModel> list = await sqlite.db.QueryAsync<AppTripModel>(sql, id, id);
                if (list.Count > 0)
                    trip = list[0];
            }
            catch (Exception ex)
            {
                Gbl.FileLogError("AppTripData.Read:" + ex.Message);
            }
            return trip;
        }

        public async Task<string> Save(AppTripModel obj)
        {
            string resp;
            try
            {
                string sql = "";
                object[] args = Array.Empty<object>();
                // A positive id makes the server id the lookup key; otherwise the trip is found by
                // idInDriver, bound as text.
                if (obj.id > 0)
                    sql = $"SELECT * FROM Turns WHERE id='{obj.id}'";
                else
                {
                    sql = "SELECT * FROM Turns WHERE idInDriver=?";
                    args = new object[] { Convert.ToString(obj.idInDriver) };
                }
                int rows = 0;
                List<AppTripModel> list = new List<AppTripModel>();
                list = await sqlite.db.QueryAsync<AppTripModel>(sql, args);
                if (list.Count <= 0)
                {
                    rows = await sqlite.db.InsertAsync(obj);
                    // The same query is run again after the insert to read the autoid the database
                    // assigned, which is then written onto obj so the caller holds it.
                    list = await sqlite.db.QueryAsync<AppTripModel>(sql, args);
                    obj.autoid = list[0].autoid;
                }
                else
                {
                    // Copying the stored autoid onto obj before UpdateAsync makes the update carry
                    // the existing row's autoid rather than whatever obj held.
                    obj.autoid = list[0].autoid;
                    rows = await sqlite.db.UpdateAsync(obj);
                }
                // The response is the affected row count as text, or the exception message on
                // failure.
                resp = rows.ToString();
            }
            catch (Exception ex)
            {
                resp = ex.Message;
                Gbl.FileLogError("AppTripData.Save:" + ex.Message);
            }
            return resp;
        }

        public async Task<string> HttpAskTrip()
        {
            string resp = "";
            try
            {
                // The trip sent is Gbl.Trip.Model, not a parameter, so it must hold the trip
                // before this call; it is serialized with Newtonsoft.Json.
                string JsonTrip = JsonConvert.SerializeObject(Gbl.Trip.Model);
                string Token = await Gbl.GetCurToken();
                HttpContent lvPostData = new FormUrlEncodedContent(new[]
                {
                    new KeyValuePair<string, string>("Token", Token),
                    new KeyValuePair<string, string>("Trip", JsonTrip),
                });
                resp = await AppServices.HttpHelper.HttpPostRequest("Trip/AskTrip", lvPostData);
            }
            catch (Exception ex)
            {
                Gbl.FileLogError("AppTripData.HttpAskTrip:" + ex.Message);
            }
            return resp;
        }

        /// <summary>
        /// Posts the trip id to Trip/FinishTrip and returns the reply text, or an empty string if
        /// the call throws.
        /// </summary>
        public async Task<string> HttpFinishTrip(long pTripId)
        {
            string resp = "";
            try
            {
                string Token = await Gbl.GetCurToken();
                HttpContent lvPostData = new FormUrlEncodedContent(new[]
                {
                    new KeyValuePair<string, string>("Token", Token),
                    new KeyValuePair<string, string>("TripId", pTripId.ToString()),
                });
                resp = await AppServices.HttpHelper.HttpPostRequest("Trip/FinishTrip", lvPostData);
            }
            catch (Exception ex)
            {
                Gbl.FileLogError("AppTripData.HttpCancelTrip:" + ex.Message);
            }
            return resp;
        }

        /// <summary>
        /// Both ids are posted exactly as given, as strings, with no trimming or checks.
        /// </summary>
        public async Task<string> HttpDispatchTrip(string pTripId, string pDriverId)
        {
            string resp = "";
            try
            {
                string Token = await Gbl.GetCurToken();
                HttpContent lvPostData = new FormUrlEncodedContent(new[]
                {
                    new KeyValuePair<string, string>("Token", Token),
                    new KeyValuePair<string, string>("TripId", pTripId),
                    new KeyValuePair<string, string>("DriverId", pDriverId),
                });
                resp = await AppServices.HttpHelper.HttpPostRequest("Trip/DispatchTrip", lvPostData);
            }
            catch (Exception ex)
            {
                Gbl.FileLogError("AppTripData.HttpDispatchTrip:" + ex.Message);
            }
            return resp;
        }

        public async Task<string> HttpCancelTrip(long pTripId)
        {
            string resp = "";
            try
            {
                string Token = await Gbl.GetCurToken();
                HttpContent lvPostData = new FormUrlEncodedContent(new[]
                {
                    new KeyValuePair<string, string>("Token", Token),
                    new KeyValuePair<string, string>("TripId", pTripId.ToString()),
                });
                resp = await AppServices.HttpHelper.HttpPostRequest("Trip/CancelTrip", lvPostData);
            }
            catch (Exception ex)
            {
                Gbl.FileLogError("AppTripData.HttpCancelTrip:" + ex.Message);
            }
            return resp;
        }

        public async Task<string> HttpGetTrip(string TripId)
        {
            string resp = "";
            try
            {
                // Trim runs inside the try, so a null TripId throws, is logged, and yields an
                // empty string.
                TripId = TripId.Trim();
                string Token = await Gbl.GetCurToken();
                HttpContent lvPostData = new FormUrlEncodedContent(new[]
                {
                    new KeyValuePair<string, string>("Token", Token),
                    new KeyValuePair<string, string>("TripId", TripId),
                });
                resp = await AppServices.HttpHelper.HttpPostRequest("Trip/GetTrip", lvPostData);
            }
            catch (Exception ex)
            {
                Gbl.FileLogError("AppTripData.HttpGetTrip:" + ex.Message);
            }
            return resp;
        }

        public async Task<string> HttpGetTripsList()
        {
            string resp = "";
            try
            {
                string Token = await Gbl.GetCurToken();
                HttpContent lvPostData = new FormUrlEncodedContent(new[]
                {
                    new KeyValuePair<string, string>("Token", Token),
                });
                resp = await AppServices.HttpHelper.HttpPostRequest("Trip/GetTripsList", lvPostData);
            }
            catch (Exception ex)
            {
                Gbl.FileLogError("AppTripData.HttpGetTripsList:" + ex.Message);
            }
            return resp;
        }
    }
}
