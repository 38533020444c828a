
/*
 * Holds plain route data: a leg has start and end points, addresses, totals and a list of steps,
 * and each distance or duration pairs a numeric value with display text.
 */
namespace LantaNia;

[Serializable]
public class GMapLoc
{
    public double lat { get; set; }
    public double lng { get; set; }

    /// <summary>
    /// Serializes a GPSLatLonModel holding the same coordinates through
    /// AppLibs.AppMod.JsonFromClass, not this object itself.
    /// </summary>
    public String ToLatLonString()
    {
        return AppLibs.AppMod.JsonFromClass(new GPSLatLonModel() { Lat = lat, Lng = lng});
    }
}
[Serializable]
public class GMapTextValue
{
    public long value { get; set; }
    public String text { get; set; } = "";
}
[Serializable]
public class GMapKmTime
{
    public GMapTextValue distance { get; set; } = new GMapTextValue();
    public GMapTextValue duration { get; set; } = new GMapTextValue();
}
[Serializable]
public class GMapLeg
{
    /// <summary>
    /// The initializers give a new leg empty text, zero locations and an empty step list rather
    /// than nulls.
    /// </summary>
    public GMapTextValue distance { get; set; } = new GMapTextValue();
    public GMapTextValue duration { get; set; } = new GMapTextValue();
    public String end_address { get; set; } = "";
    public GMapLoc end_location { get; set; } = new GMapLoc();
    public String start_address { get; set; } = "";
    public GMapLoc start_location { get; set; } = new GMapLoc();
    public List<GMapLegStep> steps { get; set; } = new List<GMapLegStep>();
}
[Serializable]
public class GMapLegStep
{
    public GMapTextValue distance { get; set; } = new GMapTextValue();
    public GMapTextValue duration { get; set; } = new GMapTextValue();
    public GMapLoc start_location { get; set; } = new GMapLoc();
    public GMapLoc end_location { get; set; } = new GMapLoc();
    public String html_instructions { get; set; } = "";
    public String travel_mode { get; set; } = "";
}

[Serializable]
public class GPSLatLonModel
{
    public Double Lat { get; set; }
    public Double Lng { get; set; }
    /// <summary>
    /// Returns the default type-name text, not the coordinates.
    /// </summary>
    public override string ToString()
    {
        return base.ToString();
    }
}
