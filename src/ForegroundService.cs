/*
 * Runs an Android foreground service that keeps a background loop alive while Syncer works.
 * OnStartCommand calls StartForegroundService, which sets SwRun, creates the notification channel,
 * posts an ongoing notification through StartForeground and launches BucleMain on a new thread.
 * BucleMain starts Syncer, checks SwRun once a second and stops Syncer once SwRun turns false,
 * which OnDestroy does. SwRun is the flag shared between the Android callbacks and the loop
 * thread.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Media;
using Android.OS;
using Android.Runtime;
using AndroidX.Core.App;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.PlatformConfiguration;
using System;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Threading.Tasks;
using LantaNia.AppLogic;
using LantaNia.AppModel;
using LantaNia.AppServices;

namespace LantaNia
{
    using global::Android.Service.Media;
    using global::Android.Telecom;
    using Java.Sql;
    using System;
    using static Android.Icu.Text.Transliterator;
    using static Android.Webkit.WebStorage;
    using Console = System.Console;

    [Service(
    Name = "com.syrobex.LantaNia.ForegroundService",
    ForegroundServiceType = global::Android.Content.PM.ForegroundService.TypeDataSync,
    Enabled = true)]
    public class ForegroundService : Service, IForegroundService
    {
        private Thread ThrMain { get; set; }

        /// <summary>
        /// True from a successful start until OnDestroy or a failed start; IsRunning and the loop
        /// thread read it.
        /// </summary>
        public bool SwRun;
        /// <summary>
        /// Channel ID for the ongoing service notification, separate from the channel MainActivity
        /// registers.
        /// </summary>
        string CHANNEL_ID = "1001";
        string CHANNEL_NAME = "LantaNia";
        int NOTIFICATION_ID = 1;
        AndroidX.Core.App.NotificationCompat.Builder notification;

        AppData.SQLiteHelper sqlite = new AppData.SQLiteHelper();
        public ForegroundService() : base() { }

        public IBinder Binder { get; private set; }

        public override IBinder OnBind(Intent intent)
        {
            return Binder;
        }
        /// <summary>
        /// Start and Stop only write to the console; the service's real lifecycle is driven by
        /// OnStartCommand and OnDestroy.
        /// </summary>
        public void Start()
        {
            try
            {
                Console.WriteLine("Start...");
            }
            catch (Exception ex) { Console.WriteLine(ex.Message); }
            finally { }
        }

        public void Stop()
        {
            try
            {
                Console.WriteLine("Stop...");
            }
            catch (Exception ex) { Console.WriteLine(ex.Message); }
            finally { }
        }
        public bool IsRunning()
        {
            return SwRun;
        }
        private async void StartForegroundService()
        {
            try
            {
                await Task.Run(() =>
                {
                    return true;
                });
                // SwRun must be true before the thread starts, or BucleMain's loop would exit at
                // once and stop Syncer.
                SwRun = true;
                var notificationManager = GetSystemService(Context.NotificationService) as NotificationManager;
                CreateNotificationChannel(notificationManager);
                // Create the foreground service notification
                notification = new AndroidX.Core.App.NotificationCompat.Builder(this, CHANNEL_ID)
                    .SetAutoCancel(false)
                    .SetOngoing(true)
                    .SetSmallIcon(global::Android.Resource.Mipmap.SymDefAppIcon)
                    .SetContentTitle("LANTANIA")
                    .SetContentText("Service is running");

                // Start the service in the foreground with the notification
                StartForeground(NOTIFICATION_ID, notification.Build());
                // Each start command replaces the reference with a new thread; an earlier thread
                // is not joined or stopped here.
                ThrMain = null;
                ThrMain = new Thread(new ThreadStart(this.BucleMain));
                ThrMain.Start();
            }
            catch (Exception x) { SwRun = false; Console.WriteLine(x.Message); }
        }
        [return: GeneratedEnum]
        public override StartCommandResult OnStartCommand(Android.Content.Intent intent, [GeneratedEnum] StartCommandFlags flags, int startId)
        {
            try
            {
                // Start the service as a foreground service
                StartForegroundService();
            }
            catch (Exception x)
            {
                Console.WriteLine(x.Message);
            }
            // NotSticky means the system does not recreate the service after killing it until
            // something starts it again.
            return StartCommandResult.NotSticky;
        }
        public override void OnDestroy()
        {
            base.OnDestroy();
            // Clearing SwRun lets BucleMain leave its loop within about a second and call
            // Syncer.Stop.
            SwRun = false;
            Console.WriteLine("Stop...");
        }
        private void CreateNotificationChannel(NotificationManager notificationManager)
        {
            try
            {
                // Uses the same CHANNEL_ID as the builder, so the notification lands on this
                // Max-importance channel; each start registers it again under that ID.
                using var channel = new NotificationChannel(CHANNEL_ID, CHANNEL_NAME, NotificationImportance.Max);
                notificationManager.CreateNotificationChannel(channel);
            }
            catch (Exception x)
            {
                Console.WriteLine(x.Message);
            }
        }

        /// <summary>
        /// Thread body: keeps Syncer running for as long as SwRun stays true.
        /// </summary>
        private async void BucleMain()
        {
            try
            {
                Syncer.Start();
                while (SwRun)
                {
                    // One-second polling, so a stop request is noticed after up to about a second.
                    await Task.Delay(1000);
                }
                Syncer.Stop();
            }
            catch (Exception)
            {
                // After an exception, waits five seconds and re-enters the method, calling
                // Syncer.Start again, but only while the service is still meant to run.
                if (SwRun == true)
                {
                    await Task.Delay(5000);
                    BucleMain();
                }
            }
        }
    }
}
