namespace LantaNia;

public partial class AboutPage : ContentPage
{
	public AboutPage()
	{
		InitializeComponent();
        try
        {
            this.lblVersion.Text = "V.2025.07.26.1";
            this.btnTime.Text = "© " + System.DateTime.Now.Year + ", Icons by Icons8";
        }
        catch (Exception ex)
        {
            System.Console.WriteLine(ex.Message);
        }
    } 

    /// <summary>
    /// A failed browser launch is only written to the console.
    /// </summary>
    private async void OnBtnClicked(Object sender, EventArgs e) 
    {
        try
        {
            var url = new Uri("https://iconos8.es/");
            await Browser.Default.OpenAsync(url, BrowserLaunchMode.SystemPreferred);
        }
        catch (Exception ex)
        {
            System.Console.WriteLine(ex.Message);
        }
    }
}
