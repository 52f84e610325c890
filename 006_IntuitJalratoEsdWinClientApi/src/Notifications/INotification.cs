namespace Intuit.Jalrato.Esd.WinClient.Api.Notifications
{
    public enum NotificationReadStatus
    {
        ReadOrUnread,
        Read,
        Unread
    }

    /// <summary>Who a notification is for: each user on its own, or the machine as a whole.</summary>
    public enum NotificationRecipientType
    {
        PerMachine,
        User
    }

    public enum NotificationImportance
    {
        Low,
        Normal,
        High
    }

    public enum NotificationSensitivity
    {
        Normal,
        Personal,
        Private,
        Confidential
    }

    /// <summary>A message delivered to the application, with its per-user read state.</summary>
    public interface INotification
    {
        string To { get; }
        string From { get; }
        string Subject { get; }
        string Body { get; }
        NotificationImportance Importance { get; }
        NotificationSensitivity Sensitivity { get; }
        NotificationRecipientType RecipientType { get; }
        bool IsRead { get; }
        void MarkAsRead();
        void MarkAsUnread();
    }
}
