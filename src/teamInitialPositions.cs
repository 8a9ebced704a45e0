/*
 * Holds one team's starting line-up of generated men and their spots, and exchanges it as XML.
 * Start creates one man per spot and fills ti. Update copies ti back into the public men and spots
 * every frame, so ti is the value that counts. Receive replaces ti from a string made by
 * TIPToString, and SetMen swaps in new men while reusing the spots kept in totalSpots.
 */
using System;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using UnityEngine;

public class teamInitialPositions : MonoBehaviour
{
    public fjob[] jobs;
    public tempInitials ti;
    public man[] men;
    public Vector2[] spots;
    Vector2[] totalSpots;
    public int team;
    public bool started = false;
    public bool received = false;
    public bool go = false;

    private void Start()
    {
        // Adding 10000 per team keeps teams started in the same millisecond on different seeds.
        UnityEngine.Random.InitState(DateTime.Now.Millisecond + 10000 * team);
        ti = new tempInitials();
        men = new man[this.spots.Length];
        for (int i = 0; i < this.spots.Length; i ++)
        {
            man newMan = new man();
            // jobs needs at least as many entries as spots.
            newMan.jobType = this.jobs[i];
            newMan.level = 10;
            newMan.GenerateRandom = true;
            // Each man's seed is 1000 apart from the next, offset from the generator's current
            // seed.
            newMan.seed = UnityEngine.Random.seed + i * 1000;
            newMan.KickStart();
            this.men[i] = newMan;
        }
        started = true;

        ti.spots = new Vector2[this.spots.Length];
        // totalSpots keeps the spots from Start, because Update overwrites spots from ti.
        totalSpots = new Vector2[this.spots.Length];
        for (int i = 0; i < totalSpots.Length; i ++)
        {
            totalSpots[i] = this.spots[i];
            ti.spots[i] = this.spots[i];
        }
        ti.men = this.men;
    }

    public void BeginSync() {go = true;}

    public void Receive(string s)
    {
        tempInitials v = StringToTIP(s);
        this.ti.spots = v.spots;
        this.ti.men = v.men;
        this.received = true;
    }

    private void Update()
    {
        this.spots = ti.spots;
        this.men = ti.men;
    }

    public void SetMen(man[] newMen)
    {
        this.ti.men = new man[newMen.Length];
        this.ti.spots = new Vector2[newMen.Length];
        for (int i = 0; i < newMen.Length; i ++)
        {
            // Man i takes the saved spot i, so newMen can be no longer than the spot list from
            // Start.
            this.ti.men[i] = newMen[i];
            this.ti.spots[i] = totalSpots[i];
        }
    }

    public class tempInitials
    {
        public man[] men;
        public Vector2[] spots;
    }

    public static string TIPToString(tempInitials t)
    {
        // XmlSerializer writes the public fields men and spots of tempInitials; StringToTIP
        // reverses this.
        XmlSerializer serializer = new XmlSerializer(typeof(tempInitials));
        StringWriter textWriter;
        StringBuilder sb = new StringBuilder();
        textWriter = new StringWriter(sb);
        serializer.Serialize(textWriter, t);
        textWriter.Close();
        return sb.ToString();
    }
    public static tempInitials StringToTIP(string c)
    {
        string xml = c;
        StringReader sr = new StringReader(xml);
        XmlReader xrdr = XmlReader.Create(sr);

        XmlSerializer serializer = new XmlSerializer(typeof(tempInitials));
        tempInitials tp = (tempInitials)serializer.Deserialize(xrdr);
        return tp;
    }
}
