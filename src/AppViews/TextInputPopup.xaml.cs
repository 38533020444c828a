/*
 * Shows a popup that asks for one line of text and hands it to whoever awaits the popup's result.
 * The constructor sets the message, keyboard and icon. The OK and Cancel handlers each play a
 * click sound, then close the popup with the trimmed entry or an empty string. OK also stores the
 * trimmed entry in strInput, so a caller holding the popup can read it afterwards.
 */
using System.ComponentModel.DataAnnotations;
using CommunityToolkit.Maui.Views;
using Microsoft.Maui.Controls.PlatformConfiguration.AndroidSpecific;
using Newtonsoft.Json.Linq;
using Plugin.Maui.Audio;
using LantaNia.AppViews;

namespace LantaNia.AppViews;

public partial class TextInputPopup : Popup<string>
{
    /// <summary>
    /// These expose the layout's label and image so callers can change them after construction; the
    /// constructor assigns them.
    /// </summary>
    public Label LblMsg { get; set; }
    public Image ImgIcon { get; set;}

    public string strInput { set; get; } = string.Empty;



    public TextInputPopup(string pMessage, string pImgLocType, bool pIsNumeric)
    {
        InitializeComponent();
        try
        {
            LblMsg = lblMessage;
            ImgIcon = imgIcon;
            lblMessage.Text = pMessage;
            if (pIsNumeric)
                txtInput.Keyboard = Keyboard.Numeric;
            else
                txtInput.Keyboard = Keyboard.Default;

            // A null or empty icon argument falls back to a packaged default image.
            if (string.IsNullOrEmpty(pImgLocType))
                imgIcon.Source = "alto_riesgo.png";
            else
                imgIcon.Source = pImgLocType;

        }
        catch (Exception x)
        {
            Console.WriteLine(x.Message);
        }
    }

    async void ActionBtnOk(object sender, System.EventArgs e)
    {
        try
        {
            var stream1 = await FileSystem.OpenAppPackageFileAsync("click_double.wav");
            var audioPlayer1 = AudioManager.Current.CreatePlayer(stream1);
            audioPlayer1.Play();

            strInput = (txtInput.Text ?? string.Empty).Trim();
            // A blank or whitespace-only entry yields an empty string, the same result Cancel
            // gives, so callers cannot tell the two apart by the result alone.
            await CloseAsync((txtInput.Text ?? string.Empty).Trim());
        }
        catch (Exception x)
        {
            Console.WriteLine(x.Message);
        }
    }

    async void ActionBtnCancel(object sender, System.EventArgs e)
    {
        try
        {

            var stream1 = await FileSystem.OpenAppPackageFileAsync("click_double.wav");
            var audioPlayer1 = AudioManager.Current.CreatePlayer(stream1);
            audioPlayer1.Play();

            // Cancel returns an empty string, so the caller sends nothing.
            await CloseAsync(string.Empty);
        }
        catch (Exception x)
        {
            Console.WriteLine(x.Message);
        }
    }
}
