/*
 * Event argument classes that carry location, connection state, trip and status data to
 * subscribers. Properties start at empty or zero values until the code raising the event sets
 * them.
 */
using LantaNia.AppModel;

using Microsoft.Maui.Devices.Sensors;

namespace LantaNia.AppServices;

/// <summary>
/// Carries no data and, unlike the other classes here, does not derive from EventArgs.
/// </summary>
public class MdlEventsArgs
{
  public MdlEventsArgs()
  {
  }
}


public class LocationGotEventArgs : EventArgs
{
  public LocationGotEventArgs()
  {
  }

  /// <summary>
  /// Starts as a default-constructed Location rather than null.
  /// </summary>
  public Location MyLocation { get; set; } = new Location();
}

public class CheckedConnStatusEventArgs : EventArgs
{
  public CheckedConnStatusEventArgs()
  {
  }

  public bool OnLine { get; set; } = false;
}

public class AcceptTripDataEventArgs : EventArgs
{
  public AcceptTripDataEventArgs()
  {
  }

  public long TripId { get; set; } = 0;
  public decimal TripCost { get; set; } = 0;
  public string TripAddStart { get; set; } = "";
  public string TripAddEnd { get; set; } = "";
}

public class GotTripDataEventArgs : EventArgs
{
  public GotTripDataEventArgs()
  {
  }

  public long TripId { get; set; } = 0;
  /// <summary>
  /// Has no initializer, so it holds DateTime.MinValue until set.
  /// </summary>
  public DateTime TimeReached { get; set; }
}

public class StatusOnChangeEventArgs : EventArgs
{
  public StatusOnChangeEventArgs()
  {
  }

  public string Status { get; set; } = "";
}

public class StatusChangedEventArgs : EventArgs
{
  public StatusChangedEventArgs()
  {
  }

  public string Status { get; set; } = "";
}

public class NotLoggedEventArgs : EventArgs
{
  public NotLoggedEventArgs()
  {

  }

  public string Msg { get; set; } = "";
}
