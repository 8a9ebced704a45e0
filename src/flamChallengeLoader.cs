/*
 * Reads, writes and deletes challenge files with the .flch extension, one XML file per challenge,
 * in a folder under the persistent data path. AllChallenges loads every readable .flch file and
 * moves the one named saveScreen.lastMade to the front. It then bubble-sorts by file creation
 * time, so that move only decides ties, and finally loads each file a second time to build the
 * result.
 */
using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;

using UnityEngine;

public class flamChallengeLoader
{
	public static string dataPath = Application.persistentDataPath + "/challenges/" + version.GetVersion();

	public flamChallengeLoader()
	{
		
	}

	public static bool Exists(string saveName)
	{
		return File.Exists(Path.Combine(dataPath, saveName));
	}

	public static flamChallenge[] AllChallenges(bool firstLoad = false)
	{
		// File.Exists returns false for a directory, so CreateDirectory runs on every call. It
		// does nothing when the folder already exists.
		if (!File.Exists(dataPath))
		{
			Directory.CreateDirectory(dataPath);
		}

		DirectoryInfo info = new DirectoryInfo(dataPath);

		FileInfo[] fileInfo = info.GetFiles();
		FileInfo[] sortedInfo = new FileInfo[fileInfo.Length];

		int iter = 0;

		//rearrange until last made
		for (int i = 0; i < fileInfo.Length; i++)
		{
			if (fileInfo[i].Extension == ".flch")
			{
				flamChallenge g = Load(fileInfo[i].Name);
				// Files that fail to deserialize are skipped, so they never reach the sort.
				if (g == null)
					continue;

				if (g.challengeName == saveScreen.lastMade)
				{
					// The match goes to slot 0, and the previous occupant moves to slot iter. For
					// example, with [A,B] already placed, a match C gives [C,B,A].
					sortedInfo[iter] = sortedInfo[0];
					sortedInfo[0] = fileInfo[i];
					iter++;
				}
				else
				{
					sortedInfo[iter] = fileInfo[i];
					iter++;
				}

			}
		}

		//then take out the files that are not flch
		fileInfo = new FileInfo[iter];
		for (int i = 0; i < iter; i++)
		{
			fileInfo[i] = sortedInfo[i];
		}

		//now sort it by creation time
		bool resort = true;
		while (resort)
		{
			resort = false;
			for (int i = 0; i < fileInfo.Length - 1; i++)
			{
				// A stable bubble sort, so the list ends up oldest first, and equal times keep the
				// order set above.
				iter = DateTime.Compare(fileInfo[i].CreationTime, fileInfo[i + 1].CreationTime);
				if (iter > 0)
				{
					resort = true;
				
					FileInfo stash = fileInfo[i];
					fileInfo[i] = fileInfo[i + 1];
					fileInfo[i + 1] = stash;
				}

			}
		}

		flamChallenge[] gs = new flamChallenge[fileInfo.Length];

		for (int i = 0; i < fileInfo.Length; i++)
		{
			gs[i] = Load(fileInfo[i].Name);

		}
		return gs;
	}
	public static void Save(flamChallenge s, string saveName)
	{
		saveName += ".flch";

		XmlSerializer serializer = new XmlSerializer(typeof(flamChallenge));
		// StreamWriter overwrites an existing file with the same name.
		StreamWriter sr = new StreamWriter(Path.Combine(dataPath, saveName));

		serializer.Serialize(sr, s);
		sr.Close();
	}
	
	public static void Delete(flamChallenge s)
	{
		string saveName = s.challengeName + ".flch";

		if (Exists(saveName))
		{
			File.Delete(Path.Combine(dataPath, saveName));
		}
	}

	public static flamChallenge Load(string saveName)
	{
		saveName = saveName;

		XmlSerializer serializer = new XmlSerializer(typeof(flamChallenge));
		StreamReader sr = new StreamReader(Path.Combine(dataPath, saveName));
		// DTDs are ignored and no resolver is set, so external references in the file are not
		// fetched.
		XmlReader xr = XmlReader.Create(sr, new XmlReaderSettings { DtdProcessing = DtdProcessing.Ignore, XmlResolver = null });

		flamChallenge s = new flamChallenge();
		
		try
		{
			s = (flamChallenge)serializer.Deserialize(xr);
		}
		catch
		{
			sr.Close();
			return null;
		}

		sr.Close();

		return s;
	}

	/// <summary>
	/// Reads from any full path; unlike Load, deserialization errors propagate to the caller.
	/// </summary>
	public static flamChallenge LoadSpecificPath(string path)
	{		
		XmlSerializer serializer = new XmlSerializer(typeof(flamChallenge));
		StreamReader sr = new StreamReader(path);
		XmlReader xr = XmlReader.Create(sr, new XmlReaderSettings { DtdProcessing = DtdProcessing.Ignore, XmlResolver = null });

		flamChallenge s = new flamChallenge();
		
		s = (flamChallenge)serializer.Deserialize(xr);

		sr.Close();

		return s;
	}
}
