using System.IO;
using System.Xml.Serialization;

/// <summary>
/// Reads and writes legacy saves as XML. Paths are used as given, so a relative path is relative to
/// the working directory.
/// </summary>
public class saveLoad
{
	public static void WriteXML(save s, string path)
	{
		XmlSerializer serializer = new XmlSerializer(typeof(save));
		StreamWriter writer = new StreamWriter(path);
		serializer.Serialize(writer, s);
		writer.Close();
	}

	public static save ReadXML(string path)
	{
		XmlSerializer serializer = new XmlSerializer(typeof(save));
		StreamReader reader = new StreamReader(path);
		save s = (save)serializer.Deserialize(reader);
		reader.Close();
		return s;
	}

	public static bool Exists(string path)
	{
		return File.Exists(path);
	}

	public static void Delete(string path)
	{
		File.Delete(path);
	}
}
