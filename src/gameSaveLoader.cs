/*
 * Reads, writes, lists, copies and deletes XML save files for gameSave. New saves go under a
 * folder named by the current version, with the .flam extension. An oldVersion argument longer
 * than one character redirects existence checks, listing and deletes to a folder under
 * oldDataPath. Load and LoadFromResources link the caravan back to its save and run its cleanup
 * and fixes before returning.
 */
using UnityEngine;
using System.IO;
using System.Xml.Serialization;

public class gameSaveLoader  {

	public static string dataPath = Application.persistentDataPath + "/Saves/" + version.GetVersion();
    private static string oldDataPath = Application.persistentDataPath + "/2016_2/";

    public static bool Exists(string saveName, string oldVersion = "")
	{
        if(oldVersion.Length > 1)
        {
            return File.Exists(Path.Combine(oldDataPath + oldVersion, saveName));
        }

		bool exists = File.Exists (Path.Combine (dataPath, saveName));

		// A name is found with or without the .flam suffix, so callers may pass either form.
		bool exists2 = File.Exists (Path.Combine (dataPath, saveName + ".flam"));

		return exists || exists2;
	}

	public static gameSave[] AllSaves(bool firstLoad = false, string oldVersion = "")
	{
        string dp = dataPath;

        if(oldVersion.Length > 1)
        {
            dp = oldDataPath + oldVersion;
        }

        if (!File.Exists(dp))
            Directory.CreateDirectory(dp);

        DirectoryInfo dir = new DirectoryInfo(dp);

        FileInfo[] filInf = dir.GetFiles();

        FileInfo[] newFileInfo = new FileInfo[filInf.Length];

        int adder = 0;

        for (int i = 0; i < filInf.Length; i++)
        {
            if (filInf[i].Extension == ".flam")
			{
                // Files that fail to deserialize come back null and are left out of the list.
                gameSave temp = Load(filInf[i].Name, dp);
                if(temp == null)
                {
                    continue;
                }

                // On the first load, saves marked toIntro are deleted from disk unless they are
                // the most recently made one.
                if (firstLoad && temp.toIntro && temp.saveName != saveScreen.lastMade )
                {
                    File.Delete(filInf[i].FullName);
                    continue;
                }

				if(temp.saveName == saveScreen.lastMade)
				{
					// Moves the current first entry to slot adder and puts the last-made save at
					// index 0; for example [A, B] plus last-made C becomes [C, B, A].
					newFileInfo[adder] = newFileInfo[0];
					newFileInfo[0] = filInf[i];
					adder++;
					continue;
				}


                newFileInfo[adder] = filInf[i];
				adder++;
			}
        }

        filInf = new FileInfo[adder];

        for(int i = 0; i < adder; i++)
        {
            filInf[i] = newFileInfo[i];
        }

        bool filesOrdered = true;

        // Bubble sort by creation time, oldest first: passes repeat until one makes no swap, and
        // equal times keep their current order.
        while (filesOrdered)
        {
            filesOrdered = false;

            for (int i = 0; i < filInf.Length - 1; i++)
            {
                int check = System.DateTime.Compare(filInf[i].CreationTime, filInf[i + 1].CreationTime);

                if (check > 0)
                {
                    filesOrdered = true;
                    FileInfo tempInf = filInf[i];
                    filInf[i] = filInf[i + 1];
                    filInf[i + 1] = tempInf;
                }
            }
        }
	
        gameSave[] toRet = new gameSave[filInf.Length];

        for (int i = 0; i < filInf.Length; i++)
        {
            // Each kept file is deserialized a second time here, and file_name records the name it
            // was read from.
            toRet[i] = Load(filInf[i].Name, dp);
            toRet[i].file_name = filInf[i].Name;
        }

		return toRet;
	}

	public static void Save(gameSave s, string saveName)
	{
        s.dateSaved = System.DateTime.Now;
        
       
        
		// Writes always go to the current version's folder, whatever folder the save was read
		// from.
		saveName = saveName + ".flam";

		XmlSerializer serializer = new XmlSerializer(typeof(gameSave));

	    StreamWriter writer = new StreamWriter(Path.Combine(dataPath, saveName));
	    serializer.Serialize(writer ,s);
	    writer.Close();
	}

	public static void Delete(gameSave s, string oldVersion = "")
	{

        string dp = dataPath;

        if (oldVersion.Length > 1)
        {
            dp = oldDataPath + oldVersion;
        }

        string saveName2 = s.GetFullName() + ".flam";

		if(Exists(saveName2, oldVersion))
        {
            File.Delete(Path.Combine(dp, saveName2));
		}
	}

	public static void Copy(gameSave s)
	{
		CopyTool (s, 1);
	}

	private static void CopyTool(gameSave s, int i)
	{
		// Tries name-1, name-2 and so on until no file exists; for example with Camp-1 present the
		// copy becomes Camp-2. The passed gameSave is renamed in place.
		string copySave = s.saveName + "-" + i;

		if(Exists(copySave))
		{
			CopyTool (s, i + 1);
			return;
		}

		s.saveName = copySave;

		Save (s,copySave);
	}

	public static gameSave Load(string saveName, string overrideDataPath = "")
	{
        string dp = overrideDataPath;

        // An override shorter than two characters, including the default empty string, falls back
        // to dataPath.
        if (dp.Length < 2)
        {
            dp = dataPath;
        }

		XmlSerializer serializer = new XmlSerializer (typeof(gameSave));
		
		StreamReader reader = new StreamReader (Path.Combine(dp,saveName));

        gameSave toRet = new gameSave();
        try
        {
            toRet = (gameSave)serializer.Deserialize(reader);
        }
        catch
        {
            return null;
        }

		reader.Close ();
        // The caravan is linked to its save before its cleanup and fixes run.
        toRet.saveCaravan.SetParent(toRet);

        toRet.saveCaravan.CleanUpItems();
        toRet.saveCaravan.PerformFixes();


        return toRet;
	}

    public static gameSave LoadFromResources(string pathInResources)
    {
        XmlSerializer serializer = new XmlSerializer(typeof(gameSave));

        TextAsset ta = Resources.Load<TextAsset>(pathInResources);
        
        StringReader reader = new StringReader(ta.text);

        gameSave toRet = new gameSave();

        try
        {
            toRet = (gameSave)serializer.Deserialize(reader);
        }
        catch
        {
            return null;
        }


        toRet.saveCaravan.SetParent(toRet);

        toRet.saveCaravan.CleanUpItems();
        toRet.saveCaravan.PerformFixes();

        return toRet;
    }

    public static gameSave LoadSpecificPath(string path)
    {
        XmlSerializer serializer = new XmlSerializer(typeof(gameSave));

        StreamReader reader = new StreamReader(path);

        gameSave toRet = new gameSave();
        // Unlike the other loaders, this one has no catch and skips the caravan linking and fixes.
        toRet = (gameSave)serializer.Deserialize(reader);

        reader.Close();

        return toRet;
    }
}
