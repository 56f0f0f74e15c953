using System.IO;
using System.Xml.Serialization;
using UnityEngine;

/// <summary>
/// Reads and writes one data file named by a Resources-style path such as "xml/ach", kept as
/// Resources/xml/ach.xml under Application.dataPath.
/// </summary>
public class XmlParse
{
    string path;

    public XmlParse(string path)
    {
        this.path = path;
    }

    string FilePath
    {
        get { return Path.Combine(Application.dataPath, "Resources", path + ".xml"); }
    }

    /// <summary>
    /// A file that was never saved reads as a new, empty T.
    /// </summary>
    public T Load<T>() where T : new()
    {
        if (!File.Exists(FilePath))
        {
            return new T();
        }
        using (FileStream stream = File.OpenRead(FilePath))
        {
            return (T)new XmlSerializer(typeof(T)).Deserialize(stream);
        }
    }

    public void Save<T>(T obj)
    {
        Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
        using (FileStream stream = File.Create(FilePath))
        {
            new XmlSerializer(typeof(T)).Serialize(stream, obj);
        }
    }
}
