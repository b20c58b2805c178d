// Stands in for the AppsFlyer tracking SDK: keeps what it was given, sends nothing.
public static class AppsFlyer
{
    public static string DevKey, AppId;
    public static string[] ValidateInAppListener;

    public static void init(string devKey) { DevKey = devKey; }
    public static void setAppID(string appId) { AppId = appId; }

    public static void createValidateInAppListener(string aObject, string callbackMethod, string callbackFailedMethod)
    {
        ValidateInAppListener = new[] { aObject, callbackMethod, callbackFailedMethod };
    }
}
