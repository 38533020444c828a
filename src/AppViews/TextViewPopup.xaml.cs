
/*
 * A popup that shows a message with an icon and returns true when closed through ActionBtnOk.
 */
using CommunityToolkit.Maui.Views;

using System;
using System.Diagnostics;

using LantaNia.AppModel;
using LantaNia.AppLibs;
using System.Threading;

namespace LantaNia.AppViews;

public partial class TextViewPopup : Popup<bool>
{
  #region VARS

  /// <summary>
  /// Set in the constructor to the lblMessage and imgIcon elements, so other code can change the
  /// text or icon after creation.
  /// </summary>
  public Label LblMsg { get; set; }
  public Image ImgIcon { get; set; }

  #endregion VARS.

  public TextViewPopup(string pMessage, string pImgLocType)
  {
    InitializeComponent();

    try
    {
      LblMsg = lblMessage;
      ImgIcon = imgIcon;

      lblMessage.Text = pMessage;

      // A null or empty value falls back to taxiyellow.png. The string converts implicitly to an
      // ImageSource.
      if (string.IsNullOrEmpty(pImgLocType))
      {
        imgIcon.Source = ("taxiyellow.png");
      }
      else
      {
        imgIcon.Source = pImgLocType;
      }
    }
    catch (Exception Ex)
    {
      Debug.WriteLine(Ex);
    }
  }

  private async void ActionBtnOk(object sender, EventArgs e)
  {
    try
    {
      var audioManager = Plugin.Maui.Audio.AudioManager.Current;
      var audioStream = await FileSystem.OpenAppPackageFileAsync("click_double.wav");
      var audioPlayer = audioManager.CreatePlayer(audioStream);
      // The sound plays before the popup closes, so if loading it fails, the catch leaves the
      // popup open.
      audioPlayer.Play();

      await CloseAsync(true, CancellationToken.None);
    }
    catch (Exception Ex)
    {
      Debug.WriteLine(Ex);
    }
  }
}
