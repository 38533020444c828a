/*
 * Lists the user's stored messages. Each time the page appears, and when OnGotMessage fires,
 * LoadMessages reads them through AppMessageLogic, adds a placeholder entry when there are none,
 * binds the list on the main thread and sends a notification through the service resolved from the
 * MAUI container.
 */
using Microsoft.Maui.Media;
using Microsoft.Maui.Platform;
using Microsoft.Maui.Storage;
using System;
using System.Collections.Generic;
using LantaNia.AppLogic;
using LantaNia.AppModel;
using LantaNia.AppServices;
namespace LantaNia;

public partial class MsgPage : ContentPage
{
    AppMessageLogic Msg;
    List<AppMessageModel> Messages;

    INotificationManagerService notificationManager;

    public MsgPage()
	{
        Msg = new AppMessageLogic();
        Messages = new List<AppMessageModel>(); ;
        // Resolved from the current main page's service provider at construction; it stays null if
        // any link in that chain is missing.
        notificationManager = Application.Current?.MainPage?.Handler?.MauiContext?.Services.GetService<INotificationManagerService>();

        InitializeComponent();
	}

    protected override void OnAppearing()
    {
        base.OnAppearing();
        try
        {
            LoadMessages();
        }
        catch (Exception x)
        {
            Gbl.FileLogError("MsgPage.OnAppearing:" + x.Message);
        }
    }
    private async void OnGotMessage(object sender, EventArgs e)
    {
        try
        {
            LoadMessages();
            await Task.Run(() =>
            {
                return true;
            });
        }
        catch (Exception x)
        {
            Console.WriteLine(x.Message);
        }
    }
    private async void LoadMessages()
    {
        try
        {
            Messages = await Msg.Read();
            // An empty result gets one placeholder item with id 0 and today's date, so the list on
            // screen is never empty.
            if (Messages.Count <= 0)
            {
                AppMessageModel M = new AppMessageModel();
                M.id = 0;
                M.Message = "Hola Cabbier, No tienes mensajes...!";
                M.DateTime = DateTime.Now.ToShortDateString();
                Messages.Add(M);
            }
            // ItemsSource is assigned on the main thread, as UI controls require.
            MainThread.BeginInvokeOnMainThread(() =>
            {
                try
                {
                    ListMessages.ItemsSource = Messages;
                }
                catch (Exception x)
                {
                    Console.WriteLine("MsgPage.BeginInvokeOnMainThread:"+x.Message);
                }
            });
            // Sends a notification on every load, including each time the page appears and when
            // only the placeholder is shown.
            notificationManager.SendNotification("LANTANIA", "MENSAJE", DateTime.Now);
        }
        catch (Exception x)
        {
            Console.WriteLine(x.Message);
        }
    }
}
