/*
 * Shows a message popup that stays open until the caller calls ClosePopup, which awaits the
 * toolkit's close.
 */
using CommunityToolkit.Maui.Views;
using Microsoft.Maui.Controls.PlatformConfiguration.AndroidSpecific;

namespace LantaNia.AppViews;

public partial class SpinnerPopup : Popup
{
    public SpinnerPopup(string pText)
    {
        InitializeComponent();
        // Null or empty text keeps the label's text from the layout.
        if(!string.IsNullOrEmpty(pText))
            lblText.Text = pText;
    }


    public async void ClosePopup()
    {
        try
        {
            await CloseAsync();

        }
        catch (Exception ex)
        {
            
        }
    }
}
