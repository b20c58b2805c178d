// Stands in for the native message box plug-in: each message is kept in MobileNativeMessage.Shown, none is drawn.
using System.Collections.Generic;

public class MobileNativeMessage
{
    public static List<MobileNativeMessage> Shown = new List<MobileNativeMessage>();
    public string title, message;
    public System.Action OnComplete = delegate { };

    public MobileNativeMessage(string title, string message)
    {
        this.title = title;
        this.message = message;
        Shown.Add(this);
    }
}
