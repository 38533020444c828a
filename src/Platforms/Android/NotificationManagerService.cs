/*
 * Posts Android notifications at once or later through an alarm. SendNotification with no time
 * goes straight to Show. With a time, it sets a wake-up alarm whose broadcast carries the title
 * and message under TitleKey and MessageKey. Show builds the notification with a tap intent back
 * to MainActivity that holds the same extras. The first instance constructed stays in Instance,
 * and later ones don't replace it.
 */
using Android.App;
using Android.Content;
using AndroidX.Core.App;

namespace LantaNia;

/// <summary>
/// Local notifications on MainActivity's channel; a notification with a time is scheduled as an
/// alarm that AlarmHandler receives and shows.
/// </summary>
public class NotificationManagerService : INotificationManagerService
{
    public const string TitleKey = "title";
    public const string MessageKey = "message";

    /// <summary>
    /// Both counters rise with each use, so every notification and PendingIntent gets its own id
    /// and none replaces an earlier one.
    /// </summary>
    int messageId = 0;
    int pendingIntentId = 0;

    public static NotificationManagerService? Instance { get; private set; }

    public NotificationManagerService()
    {
        Instance ??= this;
    }

    public void SendNotification(string title, string message, DateTime? notifyTime = null)
    {
        if (notifyTime == null)
        {
            Show(title, message);
            return;
        }
        Intent intent = new Intent(Platform.AppContext, typeof(AlarmHandler));
        intent.PutExtra(TitleKey, title);
        intent.PutExtra(MessageKey, message);
        PendingIntent pendingIntent = PendingIntent.GetBroadcast(Platform.AppContext, pendingIntentId++, intent, PendingIntentFlags.CancelCurrent | PendingIntentFlags.Immutable)!;
        AlarmManager alarmManager = (AlarmManager)Platform.AppContext.GetSystemService(Context.AlarmService)!;
        // RtcWakeup takes wall-clock Unix milliseconds, and DateTimeOffset reads a DateTime of
        // Unspecified kind as local time.
        alarmManager.Set(AlarmType.RtcWakeup, new DateTimeOffset(notifyTime.Value).ToUnixTimeMilliseconds(), pendingIntent);
    }

    public void Show(string title, string message)
    {
        // A tap opens MainActivity again, which with SingleTop reaches its OnNewIntent.
        Intent intent = new Intent(Platform.AppContext, typeof(MainActivity));
        intent.PutExtra(TitleKey, title);
        intent.PutExtra(MessageKey, message);
        intent.SetFlags(ActivityFlags.SingleTop | ActivityFlags.ClearTop);
        PendingIntent pendingIntent = PendingIntent.GetActivity(Platform.AppContext, pendingIntentId++, intent, PendingIntentFlags.UpdateCurrent | PendingIntentFlags.Immutable)!;

        var builder = new NotificationCompat.Builder(Platform.AppContext, MainActivity.Channel_ID)
            .SetContentIntent(pendingIntent)
            .SetContentTitle(title)
            .SetContentText(message)
            .SetAutoCancel(true)
            .SetSmallIcon(global::Android.Resource.Mipmap.SymDefAppIcon);
        NotificationManagerCompat.From(Platform.AppContext).Notify(messageId++, builder.Build());
    }
}
