/*
 * Receives broadcast intents and, when they carry extras, reads their "title" and "message"
 * strings and shows them through the shared notification service.
 */
using Android.App;
using Android.Content;
using Android.OS;

namespace LantaNia
{
    [BroadcastReceiver(Enabled = true, Label = "Local Notifications Broadcast Receiver")]
    public class AlarmHandler : BroadcastReceiver
    {
        public override void OnReceive(Context context, Intent intent)
        {
            if (intent?.Extras != null)
            {
                string title = intent.GetStringExtra("title");
                string message = intent.GetStringExtra("message");
                // Uses the existing shared instance if there is one, otherwise a new one.
                var notificationManager = NotificationManagerService.Instance ?? new NotificationManagerService();
                notificationManager.Show(title, message);
            }
        }
    }
}
