/*
 * Keeps the local fee settings in SQLite and fetches their server copies over HTTP. Three tables
 * are handled the same way. Each has a read and an upsert that first queries for an existing row,
 * then inserts or updates. The by-car and holiday tables also have a delete that keeps only the
 * keys passed as a comma-separated list, which ToInParams turns into bound parameters. The server
 * methods post a form with the current token, check that the reply is JSON with success true, and
 * map its data field onto the result. Every method catches its own exceptions, logs them, and
 * returns a default: a blank model, an empty list, zero, or the exception message.
 */
using System.Globalization;
using System.Net.Http.Json;
using System.Text.Json.Serialization;
using LantaNia.AppModel;

namespace LantaNia.AppData
{
    public class AppFeesData
    {
        /// <summary>
        /// Each instance creates its own helper, and every query below goes through its db member.
        /// </summary>
        SQLiteHelper sqlite = new SQLiteHelper();

        public AppFeesData()
        {
        }

        // Base Data of Fees - AppFeesModel
        public async Task<AppFeesModel> Read()
        {
            AppFeesModel model = new AppFeesModel();
            // If Fees has no rows, list[0] throws, the catch logs it, and the caller gets the
            // blank model created above.
            try
            {
                string sql = "SELECT * FROM Fees Limit 1;";
                List<AppFeesModel> list = new List<AppFeesModel>();
                list = await sqlite.db.QueryAsync<AppFeesModel>(sql);
                model = list[0];
                if (model == null)
                    model = new AppFeesModel();
                else
                {
                    // Stored values come back scaled down by 100, so a stored 1250 is returned as
                    // 12.50; FeeServiceTax is scaled the same way even though its name lacks X100.
                    model.FeeCompanyX100 /= 100M;
                    model.FeeDiscountX100 /= 100M;
                    model.FeeOthersX100 /= 100M;
                    model.FeeBankX100 /= 100M;
                    model.FeeServiceTax /= 100M;
                }
            }
            catch (Exception ex)
            {
                Gbl.FileLogError("AppFeesData.Read:" + ex.Message);
            }
            return model;
        }

        /// <summary>
        /// Upserts the fee row and returns the affected row count as text, an empty string when id
        /// is zero or negative, or the exception message.
        /// </summary>
        public async Task<string> Save(AppFeesModel obj)
        {
            string resp;
            try
            {
                if (obj.id <= 0)
                    return "";
                string sql = $"SELECT * FROM Fees WHERE id='{obj.id}'";
                int rows = 0;
                List<AppFeesModel> list = new List<AppFeesModel>();
                list = await sqlite.db.QueryAsync<AppFeesModel>(sql);
                // When no row has this id, the table is emptied before the insert, so Fees ends up
                // holding only the new row, which Read's LIMIT 1 then finds.
                if (list.Count <= 0)
                {
                    rows = await sqlite.db.ExecuteAsync("DELETE FROM Fees;");
                    rows = await sqlite.db.InsertAsync(obj);
                }
                else
                {
                    rows = await sqlite.db.UpdateAsync(obj);
                }
                resp = rows.ToString();
            }
            catch (Exception ex)
            {
                Gbl.FileLogError("AppFeesData.Save:" + ex.Message);
                resp = ex.Message;
            }
            return resp;
        }

        // FeesByCar Data - FeesByCarModel
        public async Task<List<FeesByCarModel>> ReadByCar()
        {
            List<FeesByCarModel> model = new List<FeesByCarModel>();
            try
            {
                string sql = "SELECT * FROM FeesByCar;";
                model = await sqlite.db.QueryAsync<FeesByCarModel>(sql);
            }
            catch (Exception ex)
            {
                Gbl.FileLogError("AppFeesData.ReadByCar:" + ex.Message);
            }
            return model;
        }

        /// <summary>
        /// Upserts one vehicle type's fees keyed by VehicleType; a VehicleType of zero or less
        /// returns an empty string without touching the table.
        /// </summary>
        public async Task<string> SaveByCar(FeesByCarModel obj)
        {
            string resp;
            try
            {
                if (obj.VehicleType <= 0)
                    return "";
                string sql = $"SELECT * FROM FeesByCar WHERE VehicleType='{obj.VehicleType}'";
                int rows = 0;
                List<AppFeesModel> list = new List<AppFeesModel>();
                list = await sqlite.db.QueryAsync<AppFeesModel>(sql);
                if (list.Count <= 0)
                {
                    rows = await sqlite.db.InsertAsync(obj);
                }
                else
                {
                    rows = await sqlite.db.UpdateAsync(obj);
                }
                resp = rows.ToString();
            }
            catch (Exception ex)
            {
                Gbl.FileLogError("AppFeesData.SaveByCar:" + ex.Message);
                resp = ex.Message;
            }
            return resp;
        }

        /// <summary>
        /// Removes every FeesByCar row whose VehicleType is not among the comma-separated values in
        /// pIn, so passing the current set of keys keeps only those rows; returns the deleted count
        /// as text or the exception message.
        /// </summary>
        public async Task<string> DeleteByCar(string pIn)
        {
            string resp = "";
            try
            {
                List<object> args = new List<object>();
                // ToInParams fills args in the same order as the placeholders it returns, so the
                // array handed to ExecuteAsync lines up with each question mark.
                string sql = "DELETE FROM FeesByCar WHERE VehicleType NOT IN (" + ToInParams(pIn, args) + ")";
                resp = (await sqlite.db.ExecuteAsync(sql, args.ToArray())).ToString();
            }
            catch (Exception ex)
            {
                Gbl.FileLogError("AppFeesData.DeleteByCar:" + ex.Message);
                resp = ex.Message;
            }
            return resp;
        }

        // Fees Holydays - AppFeesHolydayModel
        public async Task<List<AppFeesHolydayModel>> ReadHolydays()
        {
            List<AppFeesHolydayModel> model = new List<AppFeesHolydayModel>();
            try
            {
                string sql = "SELECT * FROM FeesHolydays;";
                model = await sqlite.db.QueryAsync<AppFeesHolydayModel>(sql);
            }
            catch (Exception ex)
            {
                Gbl.FileLogError("AppFeesData.ReadHolydays:" + ex.Message);
            }
            return model;
        }

        /// <summary>
        /// Upserts a holiday keyed by its Holiday value, which Convert.ToString turns into text and
        /// binds as a parameter for the lookup.
        /// </summary>
        public async Task<string> SaveHolyday(AppFeesHolydayModel obj)
        {
            string resp;
            try
            {
                string sql = "SELECT * FROM FeesHolydays WHERE Holiday=?";
                int rows = 0;
                List<AppFeesHolydayModel> list = new List<AppFeesHolydayModel>();
                list = await sqlite.db.QueryAsync<AppFeesHolydayModel>(sql, Convert.ToString(obj.Holiday));
                if (list.Count <= 0)
                {
                    rows = await sqlite.db.InsertAsync(obj);
                }
                else
                {
                    rows = await sqlite.db.UpdateAsync(obj);
                }
                resp = rows.ToString();
            }
            catch (Exception ex)
            {
                Gbl.FileLogError("AppFeesData.SaveHolyday:" + ex.Message);
                resp = ex.Message;
            }
            return resp;
        }

        /// <summary>
        /// The same keep-only-listed delete as DeleteByCar, applied to the Holiday column of
        /// FeesHolydays.
        /// </summary>
        public async Task<string> DeleteHolyday(string pIn)
        {
            string resp = "";
            try
            {
                List<object> args = new List<object>();
                string sql = "DELETE FROM FeesHolydays WHERE Holiday NOT IN (" + ToInParams(pIn, args) + ")";
                resp = (await sqlite.db.ExecuteAsync(sql, args.ToArray())).ToString();
            }
            catch (Exception ex)
            {
                Gbl.FileLogError("AppFeesData.DeleteHolyday:" + ex.Message);
                resp = ex.Message;
            }
            return resp;
        }

        // Turns a comma separated list of values into bound parameters for an IN clause
        private static string ToInParams(string pIn, List<object> args)
        {
            // A null list is treated as empty, which adds no arguments and returns an empty
            // placeholder string.
            string text = pIn ?? "";
            int i = 0;
            // Each pass skips separators (commas and whitespace), then reads exactly one value,
            // either quoted or bare.
            while (i < text.Length)
            {
                while (i < text.Length && (char.IsWhiteSpace(text[i]) || text[i] == ',')) i++;
                if (i >= text.Length) break;
                var sb = new System.Text.StringBuilder();
                // A quoted value runs to the next lone quote. A doubled quote inside it stands for
                // one quote character, commas inside it are kept, and an unclosed quote takes the
                // rest of the text.
                if (text[i] == '\'')
                {
                    i++;
                    while (i < text.Length)
                    {
                        if (text[i] == '\'')
                        {
                            if (i + 1 < text.Length && text[i + 1] == '\'') { sb.Append('\''); i += 2; continue; }
                            i++;
                            break;
                        }
                        sb.Append(text[i++]);
                    }
                    args.Add(sb.ToString());
                }
                else
                {
                    while (i < text.Length && text[i] != ',') sb.Append(text[i++]);
                    // A bare value runs to the next comma and is trimmed. It is then bound as a
                    // long if it parses as an integer, else as a double, else as text, all parsed
                    // with the invariant culture.
                    string token = sb.ToString().Trim();
                    if (long.TryParse(token, NumberStyles.Integer, CultureInfo.InvariantCulture, out long n)) args.Add(n);
                    else if (double.TryParse(token, NumberStyles.Float, CultureInfo.InvariantCulture, out double d)) args.Add(d);
                    else args.Add(token);
                }
            }
            // Example: " 1, 'a''b',2.5 ,x" adds 1 as a long, a'b as text, 2.5 as a double and x as
            // text, and returns "?,?,?,?".
            return string.Join(",", Enumerable.Repeat("?", args.Count));
        }

        // Http Methods
        public async Task<int> GetSvrVer()
        {
            // Stays 0 when the request fails, the reply is not a success, or data is not a valid
            // int, since Convert.ToInt32 then throws and the catch leaves 0.
            int version = 0;
            try
            {
                string Token = await Gbl.GetCurToken();
                // The office id is read from Gbl.FeeParams.Model; if that is null the access
                // throws inside the try and the method returns 0.
                HttpContent lvPostData = new FormUrlEncodedContent(new[]
                {
                    new KeyValuePair<string, string>("Token", Token),
                    new KeyValuePair<string, string>("pOfficeId", Gbl.FeeParams.Model.OfficeId.ToString()),
                });
                string httpRetorn = await AppServices.HttpHelper.HttpPostRequest("Fees/GetFeesVer", lvPostData);
                if (AppServices.JsonHelper.IsJsonResponse(httpRetorn) && AppServices.JsonHelper.IsSuccessTrue(httpRetorn) == true)
                {
                    string pVar = await AppServices.JsonHelper.GetKeyValue(httpRetorn, "data");
                    version = Convert.ToInt32(pVar);
                }
            }
            catch (Exception ex)
            {
                Gbl.FileLogError("AppFeesData.GetSvrVer:" + ex.Message);
            }
            return version;
        }

        public async Task<AppFeesModel> GetSvrFeesGrl()
        {
            // Returned as a blank model when the request throws or the reply is not JSON with
            // success true.
            AppFeesModel model = new AppFeesModel();
            try
            {
                string Token = await Gbl.GetCurToken();
                HttpContent lvPostData = new FormUrlEncodedContent(new[]
                {
                    new KeyValuePair<string, string>("Token", Token),
                    new KeyValuePair<string, string>("pOfficeId", Gbl.FeeParams.Model.OfficeId.ToString()),
                });
                string httpRetorn = await AppServices.HttpHelper.HttpPostRequest("Fees/GetFeesGrl", lvPostData);
                if (AppServices.JsonHelper.IsJsonResponse(httpRetorn) && AppServices.JsonHelper.IsSuccessTrue(httpRetorn) == true)
                {
                    model = (AppFeesModel)AppServices.JsonHelper.GetObjectByPath(model, httpRetorn, "data");
                }
            }
            catch (Exception ex)
            {
                Gbl.FileLogError("AppFeesData.GetSvrFeesGrl:" + ex.Message);
            }
            return model;
        }

        public async Task<List<FeesByCarModel>> GetSvrFeesByCar()
        {
            List<FeesByCarModel> model = new List<FeesByCarModel>();
            try
            {
                string Token = await Gbl.GetCurToken();
                // Unlike the two calls above, only the token is posted here and in
                // GetSvrFeesHolydays, with no office id.
                HttpContent lvPostData = new FormUrlEncodedContent(new[]
                {
                    new KeyValuePair<string, string>("Token", Token),
                });
                string httpRetorn = await AppServices.HttpHelper.HttpPostRequest("Fees/GetFeesByCarType", lvPostData);
                if (AppServices.JsonHelper.IsJsonResponse(httpRetorn) && AppServices.JsonHelper.IsSuccessTrue(httpRetorn) == true)
                {
                    model = (List<FeesByCarModel>)AppServices.JsonHelper.GetObjectByPath(model, httpRetorn, "data");
                }
            }
            catch (Exception ex)
            {
                Gbl.FileLogError("AppFeesData.GetSvrFeesByCar:" + ex.Message);
            }
            return model;
        }

        public async Task<List<AppFeesHolydayModel>> GetSvrFeesHolydays()
        {
            List<AppFeesHolydayModel> model = new List<AppFeesHolydayModel>();
            try
            {
                string Token = await Gbl.GetCurToken();
                HttpContent lvPostData = new FormUrlEncodedContent(new[]
                {
                    new KeyValuePair<string, string>("Token", Token),
                });
                string httpRetorn = await AppServices.HttpHelper.HttpPostRequest("Fees/GetFeesHolydays", lvPostData);
                if (AppServices.JsonHelper.IsJsonResponse(httpRetorn) && AppServices.JsonHelper.IsSuccessTrue(httpRetorn) == true)
                {
                    model = (List<AppFeesHolydayModel>)AppServices.JsonHelper.GetObjectByPath(model, httpRetorn, "data");
                }
            }
            catch (Exception ex)
            {
                Gbl.FileLogError("AppFeesData.GetFeesHolydays:" + ex.Message);
            }
            return model;
        }
    }
}
