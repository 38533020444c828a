/*
 * Stores one holiday per row in the FeesHolydays SQLite table, keyed by the holiday string itself.
 */
namespace LantaNia.AppModel
{
    [Serializable]
    [SQLite.Table("FeesHolydays")]
    public class AppFeesHolydayModel
    {
        [SQLite.PrimaryKey]
        public string Holiday { get; set; } = "";
        public string Note { get; set; } = "";
    }


}
