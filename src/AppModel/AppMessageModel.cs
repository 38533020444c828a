/*
 * Stores one message per row in the SQLite Messages table, with an InOut flag, a sync flag, text
 * of up to 1000 characters and a date-time kept as a string.
 */
namespace LantaNia.AppModel
{
    [Serializable]
    [SQLite.Table("Messages")]
    class AppMessageModel
    {
        [SQLite.PrimaryKey]
        public long id { get; set; }
        public bool InOut { get; set; } = false;
        public bool Sync { get; set; } = false;
        [SQLite.MaxLength(1000)]
        public string Message { get; set; } = "";
        public string DateTime { get; set; } = "";
    }
}
