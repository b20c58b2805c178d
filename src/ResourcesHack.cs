using UnityEngine;

public class ResourcesHack
{
    public static Object Load(string path)
    {
        return Resources.Load(path);
    }

    public static Object Load(string path, System.Type type)
    {
        return Resources.Load(path, type);
    }
}
