/*
 * A display item for a list entry with a name, a numeric Id, a driver id and name, a turn, a
 * distance and an update time. Every member except Id is held as a string.
 */
namespace LantaNia.AppModel
{
    public class TurnListViewItem
    {
        public string Name { get; set; } = "";
        public int Id { get; set; } = 0;
        public string DriverId { get; set; } = "";
        public string DriverName { get; set; } = "";
        public string Turn { get; set; } = "";
        public string Distance { get; set; } = "";
        public string updated_at { get; set; } = "";

    }
}
