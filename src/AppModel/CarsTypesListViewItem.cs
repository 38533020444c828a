/*
 * A display item for a vehicle type in a list, pairing its numeric type with an icon URL, a name
 * and a description.
 */
namespace LantaNia.AppModel
{
    public class CarsTypesListViewItem
    {
        public int VehicleType { get; set; } = 0;
        public string IconUrl { get; set; } = "";
        public string Name { get; set; } = "";
        public string Description { get; set; } = "";
    }
}
