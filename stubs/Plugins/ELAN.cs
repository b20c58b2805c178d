// Stands in for the ELAN local notifications plug-in: sent notifications are kept in ELANManager.Scheduled, none is posted.
using System.Collections.Generic;

public enum EnumTimeType { second }

public class ELANNotification
{
    public int ID, delay;
    public string title, message, soundName, fullClassName;
    public EnumTimeType delayTypeTime;
    public bool useSound, useVibration;

    public void send() { ELANManager.Schedule(this); }
}

public static class ELANManager
{
    public static List<ELANNotification> Scheduled = new List<ELANNotification>();
    static int lastId;

    internal static void Schedule(ELANNotification notification)
    {
        notification.ID = ++lastId;
        Scheduled.Add(notification);
    }

    public static void CancelLocalNotification(int id) { Scheduled.RemoveAll(n => n.ID == id); }
    public static void CancelAllNotifications() { Scheduled.Clear(); }
}
