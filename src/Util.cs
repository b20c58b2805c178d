/*
 * Logging helpers over Unity's Debug; Log_Rule writes to the same log as Log.
 */
using UnityEngine;

public class Util
{
    public static void Log(string message)
    {
        Debug.Log(message);
    }

    public static void LogError(string message)
    {
        Debug.LogError(message);
    }

    public static void Log_Rule(string message)
    {
        Debug.Log(message);
    }
}
