/*
 * Backs a list of trips with three commands that take the tapped TripListViewItem as their
 * parameter. DispatchTrip and CancelTrip ask the user through a popup, call Gbl.Trip and then
 * raise OnDidAction. ShowTrip only displays a summary. Every command swallows its exceptions, so a
 * failed call raises no event.
 */
using System.Collections.ObjectModel;
using System.Windows.Input;

using CommunityToolkit.Maui;
using CommunityToolkit.Maui.Extensions;

using LantaNia.AppModel;
using LantaNia.AppLibs;

namespace LantaNia.AppViews;

public class TripsListViewModel
{
  public event EventHandler OnDidAction;
  /// <summary>
  /// Raised with a null sender, so subscribers get no reference to this view model.
  /// </summary>
  void DidAction(EventArgs e)
  {
    OnDidAction?.Invoke(null, e);
  }

  public ICommand DispatchTrip { get; set; }
  public ICommand ShowTrip { get; set; }
  public ICommand CancelTrip { get; set; }


  public ObservableCollection<TripListViewItem> Trips = new();


  public TripsListViewModel()
  {
    DispatchTrip = 
      new Command(
        async e =>
        {
          try
          {
            var trip = e as TripListViewItem;
            var vPopup = new TextInputPopup("Despachar Servicio Al Movil:", "", true);

            var popup_result = await Application.Current.MainPage.ShowPopupAsync<string>(vPopup, new PopupOptions { Shape = null });
            // Dispatches only on a numeric entry. "7" sends the trip's Id and "7", while an empty
            // entry or "abc" does nothing.
            if ( 
                ! string.IsNullOrEmpty(popup_result.Result) &&
                ( Microsoft.VisualBasic.Information.IsNumeric( popup_result.Result ) )
              )
            {
              // Despachar servicio al movil

              await Gbl.Trip.HttpDispatchTrip( trip.Id.ToString(), popup_result.Result );

              // Reached only when HttpDispatchTrip completed without throwing.
              DidAction(EventArgs.Empty);
            }
          }
          catch (Exception Ex)
          {
          }
        }
      );

    ShowTrip =
      new Command(
        async e =>
        {
          try
          {
            var audioManager = Plugin.Maui.Audio.AudioManager.Current;
            var audioStream = await FileSystem.OpenAppPackageFileAsync("click_double.wav");
            var audioPlayer = audioManager.CreatePlayer(audioStream);
            audioPlayer.Play();

            var trip = e as TripListViewItem;

            // Four blocks separated by blank lines: id, total price and contact; status and
            // booking time; pickup address; drop-off address.
            var txt =
              $"#️⃣{trip.Id} {trip.PriceTotal} {trip.ContactName}{Environment.NewLine}{Environment.NewLine}" +
              $"ℹ️{trip.Status}  {trip.BookingDateTime}{Environment.NewLine}{Environment.NewLine}" +
              $"{trip.AddressToPickup}{Environment.NewLine}{Environment.NewLine}" +
              $"{trip.AddressToDropOff}{Environment.NewLine}{Environment.NewLine}";

            // An empty icon argument makes TextViewPopup show its default icon.
            var msgwin = new TextViewPopup($"{txt}", "");

            await Application.Current.MainPage.ShowPopupAsync(msgwin, new PopupOptions { Shape = null });
          }
          catch (Exception Ex)
          {
          }
        }
      );

    CancelTrip =
      new Command(
        async e =>
        {
          try
          {
            var trip = e as TripListViewItem;

            var vPopup =
              new ConfirmPopup($"Desea Cancelar El Servicio?");
            var popup_result = await Application.Current.MainPage.ShowPopupAsync<bool>(vPopup, new PopupOptions { Shape = null });

            // False when the user declines, so nothing is sent and no event is raised.
            if (popup_result.Result)
            {
              // Cancelar un servicio

              await Gbl.Trip.HttpCancelTrip(trip.Id);

              DidAction(EventArgs.Empty);
            }
          }
          catch (Exception Ex)
          {
          }
        }
      );
  }
}
