/*
 * Event data that carries a notification's title and message text.
 */
using System;

namespace LantaNia
{
    public class NotificationEventArgs : EventArgs
    {
        public string Title { get; set; }
        public string Message { get; set; }
    }
}
