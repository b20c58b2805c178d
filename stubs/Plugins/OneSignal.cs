// Stands in for the OneSignal push SDK: keeps what Init was given, receives nothing.
using System.Collections.Generic;

public static class OneSignal
{
    public delegate void NotificationReceived(string message, Dictionary<string, object> additionalData, bool isActive);
    public static string AppId, GoogleProjectNumber;
    public static NotificationReceived NotificationDelegate;

    public static void Init(string appId, string googleProjectNumber, NotificationReceived inNotificationDelegate)
    {
        AppId = appId;
        GoogleProjectNumber = googleProjectNumber;
        NotificationDelegate = inNotificationDelegate;
    }
}
