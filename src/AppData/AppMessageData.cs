/*
 * Stores and reads message rows in the local Messages table. Save upserts by id: it queries first,
 * then inserts or updates, and returns the affected row count as text or the exception message.
 * The reads return a blank model or an empty list when the query fails.
 */
using LantaNia.AppModel;

namespace LantaNia.AppData
{
    internal class AppMessageData
    {
        SQLiteHelper sqlite = new SQLiteHelper();

        public async Task<string> Save(AppMessageModel obj)
        {
            string resp;
            try
            {
                string sql = $"SELECT * FROM Messages WHERE id='{obj.id}';";
                int rows = 0;
                List<AppMessageModel> list = new List<AppMessageModel>();
                list = await sqlite.db.QueryAsync<AppMessageModel>(sql);
                // Save does not log failures, so the returned exception text is the only sign that
                // one happened.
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
                resp = ex.Message;
            }
            return resp;
        }

        public async Task<AppMessageModel> Read(long id)
        {
            AppMessageModel obj = new AppMessageModel();

            try
            {
                string sql = $"SELECT * FROM Messages WHERE id='{id}';";
                List<AppMessageModel> list = new List<AppMessageModel>();
                list = await sqlite.db.QueryAsync<AppMessageModel>(sql);
                // An unknown id leaves the list empty, so list[0] throws, the catch logs it, and
                // the blank message created above is returned.
                obj = list[0];
            }
            catch (Exception ex) 
            {
                Gbl.FileLogError("AppMessageData.Read:" + ex.Message);
            }
            return obj;
        }

        public async Task<List<AppMessageModel>> Read()
        {
            List<AppMessageModel> tbl = new List<AppMessageModel>();

            try
            {
                string sql = "SELECT * FROM Messages Order By id;";
                tbl = await sqlite.db.QueryAsync<AppMessageModel>(sql);
            }
            catch (Exception ex) 
            {
                Gbl.FileLogError("AppMessageData.Read1:" + ex.Message);
            }
            return tbl;
        }
    }
}
