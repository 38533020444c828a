/*
 * Backs a list of turns with a ShowTurn command that plays a click sound and shows the tapped
 * TurnListViewItem in a TextViewPopup.
 */
using System.Collections.ObjectModel;
using System.Windows.Input;

using CommunityToolkit.Maui;
using CommunityToolkit.Maui.Extensions;

using LantaNia.AppModel;
using LantaNia.AppLibs;

namespace LantaNia.AppViews;

public class TurnsListViewModel
{
  public event EventHandler OnDidAction;
  void DidAction(EventArgs e)
  {
    // Invoked with a null sender.
    OnDidAction?.Invoke(null, e);
  }

  public ICommand ShowTurn { get; set; }
  public ICommand CancelTurn { get; set; }

  public ObservableCollection<TurnListViewItem> Turns = new();


  public TurnsListViewModel()
  {
    ShowTurn =
      new Command(
        async e =>
        {
          try
          {
            var audioManager = Plugin.Maui.Audio.AudioManager.Current;
            var audioStream = await FileSystem.OpenAppPackageFileAsync("click_double.wav");
            var audioPlayer = audioManager.CreatePlayer(audioStream);
            audioPlayer.Play();

            var turn = e as TurnListViewItem;

            // Builds four lines: turn and driver id separated by a space, then driver name, Name
            // and updated_at, each followed by a newline.
            var txt = $"{turn.Turn + " " + turn.DriverId}{Environment.NewLine}" +
                      $"{turn.DriverName}{Environment.NewLine}" +
                      $"{turn.Name}{Environment.NewLine}" +
                      $"{turn.updated_at}{Environment.NewLine}";

            var msgwin = new TextViewPopup($"{txt}", "");

            // Shown with default popup options, unlike the trip commands, which pass a null Shape.
            await Application.Current.MainPage.ShowPopupAsync(msgwin);
          }
          catch (Exception Ex)
          {
          }
        }
      );
  }
}
