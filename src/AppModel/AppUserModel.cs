/*
 * Stores a user profile as a row of the SQLite Users table, keyed by Id. The row holds names, a
 * birthday, contact data, identification, a password string, a messaging token and a partner flag.
 */
namespace LantaNia.AppModel
{

    [Serializable]
    [SQLite.Table("Users")]
    public class AppUserModel
    {
        /// <summary>
        /// Id defaults to 0. Gbl.GetCurToken treats only an Id above 0 as a stored user and rereads
        /// that user before building a token.
        /// </summary>
        [SQLite.PrimaryKey]
        public int Id { get; set; } = 0;
        [SQLite.MaxLength(100)]
        public string Name { get; set; } = "";
        [SQLite.MaxLength(100)]
        public string FirstName { get; set; } = "";
        [SQLite.MaxLength(100)]
        public string LastName { get; set; } = "";
        /// <summary>
        /// Birthday has no initializer, so it starts as DateTime.MinValue.
        /// </summary>
        public DateTime Birthday { get; set; }
        [SQLite.MaxLength(100)]
        public string Email { get; set; } = "";
        /// <summary>
        /// Gbl.GetCurToken puts this value, together with Email, into the text it encrypts for
        /// every token.
        /// </summary>
        [SQLite.MaxLength(20)]
        public string Password { get; set; } = "";
        [SQLite.MaxLength(20)]
        public string IDType { get; set; } = "";
        [SQLite.MaxLength(10)]
        public string IDNumber { get; set; } = "";
        [SQLite.MaxLength(20)]
        public string Phone1 { get; set; } = "";
        [SQLite.MaxLength(200)]
        public string Address1 { get; set; } = "";
        [SQLite.MaxLength(500)]
        public string Notes { get; set; } = "";
        [SQLite.MaxLength(300)]
        public string App_FCM_Token { get; set; } = "";
        public bool IsPartner { get; set; } = false;

    }
}
