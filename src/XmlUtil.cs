/*
 * Reads and writes XML with XmlSerializer: loading is static and returns any reference type U from
 * a Resources text asset, while saving goes through an instance for T and writes a file.
 */
using UnityEngine;
using System;
using System.IO;
using System.Xml.Serialization;

public class XmlUtil<T>
{
    /// <summary>
    /// Reads a Resources text asset (path without extension); null when there is no such asset.
    /// </summary>
    public static U LoadDataFromXmlAsset<U>(string resourcePath) where U : class
    {
        TextAsset asset = Resources.Load(resourcePath, typeof(TextAsset)) as TextAsset;
        if (asset == null)
        {
            return null;
        }

        using (StringReader reader = new StringReader(asset.text))
        {
            // Malformed XML makes Deserialize throw, which is not caught here, unlike saving.
            return new XmlSerializer(typeof(U)).Deserialize(reader) as U;
        }
    }

    public bool SaveDataToXml(string filePath, T data)
    {
        try
        {
            using (StreamWriter writer = new StreamWriter(filePath))
            {
                new XmlSerializer(typeof(T)).Serialize(writer, data);
            }
            return true;
        }
        catch (Exception e)
        {
            Util.LogError(e.ToString());
            return false;
        }
    }
}
