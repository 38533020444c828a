using LantaNia.AppModel;
using SQLite;

namespace LantaNia.AppData
{
    /// <summary>
    /// Local SQLite database in the app data folder; the connection is made on first use, so
    /// building the helper never opens the file.
    /// </summary>
    public class SQLiteHelper
    {
        public static string DbName = "LantaNia.db3";

        SQLiteAsyncConnection? conn;

        public SQLiteAsyncConnection db
        {
            get
            {
                if (conn == null)
                    conn = new SQLiteAsyncConnection(Path.Combine(FileSystem.Current.AppDataDirectory, DbName));
                return conn;
            }
        }

        public SQLiteHelper()
        {
        }

        public void CreateTables()
        {
            db.CreateTablesAsync(CreateFlags.None, typeof(AppFeesModel), typeof(FeesByCarModel), typeof(AppFeesHolydayModel),
                typeof(AppMessageModel), typeof(AppTripModel), typeof(AppUserModel)).Wait();
        }
    }
}
