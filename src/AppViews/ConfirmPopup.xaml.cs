/*
 * Yes/no popup: either button plays a click sound, then closes the popup with true or false as its
 * result.
 */
using CommunityToolkit.Maui.Views;
using Plugin.Maui.Audio;

namespace LantaNia.AppViews;

public partial class ConfirmPopup : Popup<bool>
{
    /// <summary>
    /// Asks pMessage; OK closes with true and CANCEL with false.
    /// </summary>
    public ConfirmPopup(string pMessage)
    {
        InitializeComponent();
        lblMessage.Text = pMessage;
    }

    async void ActionBtnOk(object sender, System.EventArgs e)
    {
        await Answer(true);
    }

    async void ActionBtnCancel(object sender, System.EventArgs e)
    {
        await Answer(false);
    }

    async Task Answer(bool pResult)
    {
        try
        {
            // The sound is started but not awaited, so the popup closes while it plays.
            var stream1 = await FileSystem.OpenAppPackageFileAsync("click_double.wav");
            AudioManager.Current.CreatePlayer(stream1).Play();

            await CloseAsync(pResult);
        }
        catch (Exception x)
        {
            Console.WriteLine(x.Message);
        }
    }
}
