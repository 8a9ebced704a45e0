/*
 * Stores a player's look (job, hair type and color, skin color, username) as XML under the
 * PlayerPrefs key mpAvatar. FromPlayerPrefs first writes a random soldier if the stored text is
 * missing or shorter than 10 characters, and then always parses the stored text, so callers get a
 * deserialized copy.
 */
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using UnityEngine;
using System;

[Serializable]
public class avatar {
    public fjob jobType = fjob.Soldier;
    public int hairType;
    public string username = string.Empty;
    public Color hairColor = Color.white;
    public Color skinColor = Color.white;
    public bool generated;


    public avatar() {
        
    }

    public avatar(man m) {
        jobType = m.jobType;
        hairType = m.hairType;
        hairColor = m.hairColor;
        skinColor = m.skinColor;
        // The username is the man's name minus its last character. An empty name makes Substring
        // throw.
        username = m.name.Substring(0, m.name.Length - 1);
    }

    public static string AvatarToString(avatar gs) {
        XmlSerializer xmlS = new XmlSerializer(typeof(avatar));
        StringBuilder sB = new StringBuilder();
        StringWriter sW= new StringWriter(sB);
        xmlS.Serialize(sW, gs);
        sW.Close();
        return sB.ToString();
    }

    public static avatar StringToAvatar(string c) {
        string serialized = c;
        StringReader sR = new StringReader(serialized);
        XmlReader sW = XmlReader.Create(sR);
        var serializer = new XmlSerializer(typeof(avatar));
        avatar a = (avatar)serializer.Deserialize(sW);
        return a;
    }
    
    public void SaveToPlayerPrefs() {
        // Saving clears generated, marking the avatar as chosen rather than randomly made.
        generated = false;
        PlayerPrefs.SetString("mpAvatar", AvatarToString(this));
        PlayerPrefs.Save();
    }

    public static avatar FromPlayerPrefs() {
        if (PlayerPrefs.GetString("mpAvatar") == null || PlayerPrefs.GetString("mpAvatar").Length < 10) {
            man avatarMan = new man();
            // The seed is the current millisecond, 0 to 999, so only 1000 distinct random avatars
            // can result.
            avatarMan.seed = DateTime.Now.Millisecond;
            avatarMan.jobType = fjob.Soldier;
            avatarMan.GenerateRandom = true;
            avatarMan.KickStart();
            avatar a =new avatar(avatarMan);
            a.generated = true;
            PlayerPrefs.SetString("mpAvatar", AvatarToString(a));
            PlayerPrefs.Save();
        }

        return StringToAvatar(PlayerPrefs.GetString("mpAvatar"));
    }
}
