/*
 * Popup showing a message label and icon; its OK button plays a packaged click sound, then closes
 * the popup.
 */
using CommunityToolkit.Maui.Views;
using Plugin.Maui.Audio;

namespace LantaNia.AppViews;

public partial class InfoServicePopup : Popup
{
    #region PROPERTIES
    public Label LblMsg { get; set; }
    public Image ImgIcon { get; set; }    
    #endregion

    #region CONSTRUCTOR
    public InfoServicePopup()
    { InitializeComponent(); }
    #endregion

    #region ACTIONS
    /// <summary>
    /// Async void event handler, so exceptions are caught here; a failed sound load skips closing
    /// and only logs the message.
    /// </summary>
    private async void ActionBtnOk(object sender, EventArgs e)
    {
        try //clic
        {
            // A new player is created from the packaged file on every click.
            var p = AudioManager.Current.CreatePlayer(await FileSystem.OpenAppPackageFileAsync("click_double.wav"));            
            p.Play();

            await CloseAsync(); //ok action
        }
        catch (Exception ex) { Console.WriteLine(ex.Message); }
    }
    #endregion
}
