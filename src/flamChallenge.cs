/*
 * Holds one challenge as public fields that flamChallengeLoader serializes to XML. A challenge is
 * marked unplayable by default.
 */
using System;
using System.Xml.Serialization;

using UnityEngine;

public class flamChallenge
{
	public string challengeName;
	public string mapName;
	public string musicName;
	public challengeUnit[] allUnits;

	public Vector2 camPos;

	public bool developerMade;

	public bool unplayable = true;

	public DateTime dateSaved = new DateTime(2014, 12, 1);

	/// <summary>
	/// XmlSerializer builds objects with this constructor, so these defaults apply to any field
	/// missing from a file.
	/// </summary>
	public flamChallenge()
    {
		challengeName = "no name";
		mapName = "nochwood";
	}

	public flamChallenge(string s)
    {
		challengeName = s;
	}

	public string Subtitle()
    {
		return mapName + "\n" + musicName;
    }
}
