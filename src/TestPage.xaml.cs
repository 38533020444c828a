/*
 * Code-behind for a XAML page that, when constructed, creates a message helper and an empty
 * message list and looks up a notification service; appearing adds nothing beyond the base page
 * behavior.
 */
using LantaNia.AppModel;
using System.Collections.Generic;
using LantaNia;
using LantaNia.AppLogic;
using Microsoft.Extensions.DependencyInjection;

namespace LantaNia
{
    public partial class TestPage : ContentPage
    {
        AppMessageLogic Msg;
        List<AppMessageModel> Messages;

        private INotificationManagerService notificationManager;
        public TestPage()
        {
            Msg = new AppMessageLogic();
            Messages = new List<AppMessageModel>();
            // Each null-conditional step short-circuits, so the field is null if no app, page,
            // handler or context exists yet.
            notificationManager = Microsoft.Maui.Controls.Application.Current?.MainPage?.Handler?.MauiContext?.Services.GetService<INotificationManagerService>();

            InitializeComponent();
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();
        }
    }
}
