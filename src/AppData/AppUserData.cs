/*
 * Reads and writes the one stored user through SQLiteHelper and posts that user's data to the
 * server's Client actions. Read and Save work on the local table. Each server call posts form
 * fields and keeps the raw reply, and all but the password reset also send the current token from
 * Gbl.GetCurToken. Every method catches and logs its own errors with Gbl.FileLogError, so callers
 * get a default model, an error message or the last reply instead of an exception.
 */
using LantaNia.AppModel;
using Newtonsoft.Json;

namespace LantaNia.AppData
{
    /// <summary>
    /// Local user in the Users table plus the server client calls; LastJsonResp keeps the raw
    /// answer of the last server call.
    /// </summary>
    public class AppUserData
    {
        /// <summary>
        /// Each instance has its own helper, and that helper's connection opens on the first query.
        /// </summary>
        SQLiteHelper sqlite = new SQLiteHelper();

        public string LastJsonResp { get; set; } = "";

        public AppUserData()
        {
        }

        public async Task<bool> IsLogged()
        {
            AppUserModel model = await Read();
            // Logged in means a stored row with a positive Id. On an empty table or a failed read,
            // the fallback model from Read is judged the same way.
            return model.Id > 0;
        }

        public async Task<AppUserModel> Read()
        {
            AppUserModel model = new AppUserModel();
            try
            {
                // Only the first row counts, and Save keeps the table to a single user.
                string sql = "SELECT * FROM Users Limit 1;";
                List<AppUserModel> list = await sqlite.db.QueryAsync<AppUserModel>(sql);
                if (list.Count > 0)
                    model = list[0];
            }
            catch (Exception ex)
            {
                Gbl.FileLogError("AppUserData.Read:" + ex.Message);
            }
            return model;
        }

        public async Task<string> Save(AppUserModel obj)
        {
            string resp;
            try
            {
                string sql = "SELECT * FROM Users WHERE Id=?";
                int rows = 0;
                List<AppUserModel> list = await sqlite.db.QueryAsync<AppUserModel>(sql, obj.Id);
                if (list.Count <= 0)
                {
                    // The table holds the one signed-in user, so another user is cleared before
                    // the insert.
                    rows = await sqlite.db.ExecuteAsync("DELETE FROM Users;");
                    // rows ends as the insert count; the delete count is not kept.
                    rows = await sqlite.db.InsertAsync(obj);
                }
                else
                {
                    rows = await sqlite.db.UpdateAsync(obj);
                }
                // The answer is the affected row count as text, e.g. "1" after one insert or
                // update. On error it is the exception message instead.
                resp = rows.ToString();
            }
            catch (Exception ex)
            {
                Gbl.FileLogError("AppUserData.Save:" + ex.Message);
                resp = ex.Message;
            }
            return resp;
        }

        // Http Methods
        public async Task<AppUserModel> ReadFromServer()
        {
            AppUserModel model = new AppUserModel();
            try
            {
                string Token = await Gbl.GetCurToken();
                HttpContent lvPostData = new FormUrlEncodedContent(new[]
                {
                    new KeyValuePair<string, string>("Token", Token),
                });
                LastJsonResp = await AppServices.HttpHelper.HttpPostRequest("Client/GetClient", lvPostData);
                // The model is filled from the reply's data member only if the reply is JSON with
                // a true success flag. Otherwise the empty model is returned, while LastJsonResp
                // still holds the reply.
                if (AppServices.JsonHelper.IsJsonResponse(LastJsonResp) && AppServices.JsonHelper.IsSuccessTrue(LastJsonResp) == true)
                {
                    model = (AppUserModel)AppServices.JsonHelper.GetObjectByPath(model, LastJsonResp, "data");
                }
            }
            catch (Exception ex)
            {
                Gbl.FileLogError("AppUserData.ReadFromServer:" + ex.Message);
            }
            return model;
        }

        public async Task<string> SaveToServer(AppUserModel obj)
        {
            try
            {
                string Token = await Gbl.GetCurToken();
                // The whole user goes as one JSON string in the Client field, beside the token.
                HttpContent lvPostData = new FormUrlEncodedContent(new[]
                {
                    new KeyValuePair<string, string>("Token", Token),
                    new KeyValuePair<string, string>("Client", JsonConvert.SerializeObject(obj)),
                });
                LastJsonResp = await AppServices.HttpHelper.HttpPostRequest("Client/SaveClient", lvPostData);
            }
            catch (Exception ex)
            {
                Gbl.FileLogError("AppUserData.SaveToServer:" + ex.Message);
            }
            // If the call throws before the post returns, this is the previous call's reply, or ""
            // if there was none.
            return LastJsonResp;
        }

        public async Task<string> SaveFCMToken()
        {
            try
            {
                // Taken before GetCurToken, which may read the stored user back into Gbl.User.Model.
                string FCMToken = Gbl.User.Model.App_FCM_Token;
                string Token = await Gbl.GetCurToken();
                HttpContent lvPostData = new FormUrlEncodedContent(new[]
                {
                    new KeyValuePair<string, string>("Token", Token),
                    new KeyValuePair<string, string>("FCMToken", FCMToken),
                });
                LastJsonResp = await AppServices.HttpHelper.HttpPostRequest("Client/SaveFCMToken", lvPostData);
            }
            catch (Exception ex)
            {
                Gbl.FileLogError("AppUserData.SaveFCMToken:" + ex.Message);
            }
            return LastJsonResp;
        }

        public async Task<string> ResetPwFromServer()
        {
            try
            {
                // No token is sent here; only the email of Gbl.User.Model is posted.
                HttpContent lvPostData = new FormUrlEncodedContent(new[]
                {
                    new KeyValuePair<string, string>("Email", Gbl.User.Model.Email),
                });
                LastJsonResp = await AppServices.HttpHelper.HttpPostRequest("Client/ResetPassword", lvPostData);
            }
            catch (Exception ex)
            {
                Gbl.FileLogError("AppUserData.ResetPwFromServer:" + ex.Message);
            }
            return LastJsonResp;
        }
    }
}
