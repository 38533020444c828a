/*
 * Contract for sending a notification, now or at a given time.
 */
namespace LantaNia;

public interface INotificationManagerService
{
    void SendNotification(string title, string message, DateTime? notifyTime = null);
}
