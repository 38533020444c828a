/*
 * Hosts the MAUI app as its single launcher activity on Android. On creation it fixes the culture
 * to en-US, asks for the notification permission on Android 13 and later, registers a notification
 * channel, starts ForegroundService and makes the window draw edge to edge behind transparent
 * system bars. The nested InsetsListener then pads the decor view's bottom by the system-bar
 * height so content clears the navigation bar. OnNewIntent copies a NavigationID extra into MAUI
 * Preferences so the value outlives the intent.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using AndroidX.AppCompat.App;
using AndroidX.Activity;
using AndroidX.Core.Content;
using AndroidX.Core.Graphics;
using AndroidX.Core.View;
using Microsoft.Maui;
using Microsoft.Maui.Storage;
using Microsoft.Maui.Controls;
using System;
using System.Globalization;
using Android.Media;
using AndroidX.Core.App;
using Android;
using Android.Graphics;
using Java.Util;
using Android.Util;
using System.Collections.Generic;
using Java.Lang;
using static AndroidX.Activity.EdgeToEdge;
using Exception = global::System.Exception;
using LantaNia.AppModel;

namespace LantaNia
{
    /// <summary>
    /// SingleTop delivers an intent aimed at the running activity through OnNewIntent instead of
    /// creating a new instance; the listed configuration changes are handled without recreating the
    /// activity.
    /// </summary>
    [Activity(Theme = "@style/Maui.SplashTheme", MainLauncher = true, LaunchMode = LaunchMode.SingleTop, ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation | ConfigChanges.UiMode | ConfigChanges.ScreenLayout | ConfigChanges.SmallestScreenSize | ConfigChanges.Density)]
    public class MainActivity : MauiAppCompatActivity
    {
        /// <summary>
        /// Channel ID registered by CreateNotificationChannel below, distinct from
        /// ForegroundService's own channel.
        /// </summary>
        internal static readonly string Channel_ID = "ChannelPN";
        internal static readonly int NotificationID = 101;

        /// <summary>
        /// All steps share one try block, so a failure in an early step skips every later one,
        /// including starting the service.
        /// </summary>
        protected override void OnCreate(Bundle savedInstanceState)
        {
            try
            {
                base.OnCreate(savedInstanceState);
                // Runs right after base.OnCreate so the rest of startup on this thread already
                // uses the fixed culture.
                SetLocale();
                // Manejar permisos en tiempo de ejecución (para Android 13+)
                if (global::Android.OS.Build.VERSION.SdkInt >= global::Android.OS.BuildVersionCodes.Tiramisu)
                {
                    // The permission request is asynchronous; startup continues without waiting
                    // for the user's answer, and this class handles no result for request code 1.
                    if (ContextCompat.CheckSelfPermission(this, Android.Manifest.Permission.PostNotifications) != Permission.Granted)
                    {
                        ActivityCompat.RequestPermissions(this, new[] { Android.Manifest.Permission.PostNotifications }, 1);
                    }
                }
                // On Android 8 and later a channel must exist before a notification can be posted
                // to it.
                CreateNotificationChannel();
                // The foreground service runs Syncer, the trip-status loop.
                StartForegroundService(new Intent(this, typeof(ForegroundService)));
                // EnableEdgeToEdge also installs an InsetsListener, which the later call in
                // OnCreate replaces.
                EnableEdgeToEdge();

                // Setting system bar colours needs API 21; both bars become transparent so content
                // shows behind them.
                if (global::Android.OS.Build.VERSION.SdkInt >= global::Android.OS.BuildVersionCodes.Lollipop)
                {
                    // Configurar ventana para que use colores del sistema
                    Window.SetStatusBarColor(global::Android.Graphics.Color.Transparent);
                    Window.SetNavigationBarColor(global::Android.Graphics.Color.Transparent);

                    if (global::Android.OS.Build.VERSION.SdkInt >= global::Android.OS.BuildVersionCodes.P)
                    {
                        // ShortEdges lets content extend into a display cutout on the short edges,
                        // which needs API 28.
                        Window.Attributes.LayoutInDisplayCutoutMode = global::Android.Views.LayoutInDisplayCutoutMode.ShortEdges;
                    }
                }
                // With fitsSystemWindows off the framework does not pad the decor view itself,
                // leaving the bottom padding to the insets listener.
                Window.DecorView.SetFitsSystemWindows(false);
                // A view keeps only the last listener set, so this new instance replaces the one
                // from EnableEdgeToEdge.
                ViewCompat.SetOnApplyWindowInsetsListener(Window.DecorView, new InsetsListener());
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }
        /// <summary>
        /// Enables AndroidX edge-to-edge drawing, then on Android 11 and later tells the window not
        /// to fit its decor to system windows, the newer call that supersedes SetFitsSystemWindows.
        /// </summary>
        private void EnableEdgeToEdge()
        {
            try
            {
                EdgeToEdge.Enable(this);
                ViewCompat.SetOnApplyWindowInsetsListener(Window.DecorView, new InsetsListener());
                if (Android.OS.Build.VERSION.SdkInt >= Android.OS.BuildVersionCodes.R)
                {
                    Window.SetDecorFitsSystemWindows(false);
                }
            }
            catch (Exception ex) { Console.WriteLine(ex.Message); }
        }
        /// <summary>
        /// Reached when a notification or other intent targets the already running SingleTop
        /// activity.
        /// </summary>
        protected override void OnNewIntent(Android.Content.Intent intent)
        {
            base.OnNewIntent(intent);
            try
            {
                if (intent.Extras != null)
                {
                    // Only the NavigationID key is used and other extras are ignored; its string
                    // value replaces any value already stored under that key.
                    foreach (var key in intent.Extras.KeySet())
                    {
                        if (key == "NavigationID")
                        {
                            var value = intent.Extras.GetString(key);
                            if (Preferences.ContainsKey("NavigationID"))
                            {
                                Preferences.Remove("NavigationID");
                            }
                            Preferences.Set("NavigationID", value);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                global::Android.Util.Log.Error(Gbl.LogTag, "MainActivity.OnNewIntent:" + ex.Message);
            }
        }
        /// <summary>
        /// Registers a default-importance channel under Channel_ID; channels exist only from
        /// Android 8 (API 26), so older versions skip this.
        /// </summary>
        private void CreateNotificationChannel()
        {
            try
            {
                if (Android.OS.Build.VERSION.SdkInt >= Android.OS.BuildVersionCodes.O)
                {
                    NotificationChannel channel = new NotificationChannel(Channel_ID, "Test Notification Channel", NotificationImportance.Default);
                    NotificationManager notificationManager = (NotificationManager)GetSystemService(Context.NotificationService);
                    notificationManager.CreateNotificationChannel(channel);
                }
            }
            catch (Exception ex) { global::System.Console.WriteLine(ex.Message); }
        }
        /// <summary>
        /// Fixes the current thread's culture and UI culture to en-US so number and date formatting
        /// do not follow the device locale; the finally block logs the call whether or not it
        /// succeeded.
        /// </summary>
        void SetLocale()
        {
            try
            {
                var ci = new CultureInfo("en-US");
                global::System.Threading.Thread.CurrentThread.CurrentCulture = ci;
                global::System.Threading.Thread.CurrentThread.CurrentUICulture = ci;
                global::System.Console.WriteLine("CurrentCulture set: " + ci.Name);
            }
            catch (global::System.Exception ex)
            {
                global::Android.Util.Log.Error(AppModel.Gbl.LogTag, "MainActivity.SetLocale:" + ex.Message);
            }
            finally { global::Android.Util.Log.Info(AppModel.Gbl.LogTag, "MainActivity.SetLocale"); }
        }

        /// <summary>
        /// Pads only the bottom edge of the view by the system-bar inset, so top, left and right
        /// content stays behind the transparent bars. Example: with a 48-pixel navigation bar and a
        /// 24-pixel status bar the padding becomes 0, 0, 0, 48.
        /// </summary>
        private class InsetsListener : Java.Lang.Object, IOnApplyWindowInsetsListener
        {
            public WindowInsetsCompat? OnApplyWindowInsets(global::Android.Views.View? v, WindowInsetsCompat? insets)
            {
                try
                {
                    var systemBars = insets.GetInsets(WindowInsetsCompat.Type.SystemBars());
                    // SetPadding replaces the earlier padding, so repeated inset passes do not add
                    // up.
                    v.SetPadding(0, 0, 0, systemBars.Bottom); // Ajustar el padding del contenido
                }
                catch (global::System.Exception ex) { global::System.Console.WriteLine(ex.Message); }
                // The insets are returned unconsumed, so child views still receive them.
                return insets;
            }
        }
        /// <summary>
        /// Pads the current activity's decor view on all four sides by the system-bar insets.
        /// </summary>
        private class GlobalLayoutListener : Java.Lang.Object, global::Android.Views.ViewTreeObserver.IOnGlobalLayoutListener
        {
            public void OnGlobalLayout()
            {
                // Finds the activity through MAUI's Platform.CurrentActivity and does nothing if
                // there is no activity or window, or if the root insets are not known yet.
                var activity = Microsoft.Maui.ApplicationModel.Platform.CurrentActivity;

                if (activity?.Window != null)
                {
                    var decorView = activity.Window.DecorView;
                    var insets = ViewCompat.GetRootWindowInsets(decorView);

                    if (insets != null)
                    {
                        var systemBars = insets.GetInsets(WindowInsetsCompat.Type.SystemBars());
                        decorView.SetPadding(systemBars.Left, systemBars.Top, systemBars.Right, systemBars.Bottom);
                    }
                }
            }

        }
    }
}
