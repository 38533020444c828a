/*
 * Holds a list of trip stops and a command that shows one stop's start address in a TextViewPopup.
 */
using System.Collections.ObjectModel;
using System.Windows.Input;

using CommunityToolkit.Maui.Extensions;
using LantaNia.AppModel;
using System;

namespace LantaNia.AppViews;

public class TripStopsViewModel
{
  public ICommand ShowAddress { get; set; }

  public ObservableCollection<TripStopListViewItem> TripStops = new();

  public TripStopsViewModel()
  {
    ShowAddress = new Command(
      async e =>
      {
        var place = e as TripStopListViewItem;
        // The parameter must be a TripStopListViewItem. Its IconUrl becomes the popup icon, or the
        // default taxi icon when empty.
        var msgwin = new TextViewPopup($"{place.StartLocation.Address}", place.IconUrl);

        await Application.Current.MainPage.ShowPopupAsync(msgwin);
      }
    );
  }
}
