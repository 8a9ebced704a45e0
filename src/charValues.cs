/*
 * Plain data bundle describing how a named character looks and starts, filled in by
 * characterManager.GetCharValues, together with a lookup of each character's introductory text.
 */
using UnityEngine;

public class charValues
{
	public fjob beginningJob;
	public int hairType;
	public Color hairColor;
	public Color skinColor;
	public Sprite customFront;
	public Sprite customBack;
	public bool mob;
	public string mobName;
	public fjob[] prevJobs;

	/// <summary>
	/// Returns an empty string for characters without a written description; in each text, a short
	/// tagline comes before the first newline.
	/// </summary>
	public static string GetCharacterDescription(flamChar fc)
	{
		switch(fc)
		{
			case flamChar.Logan:
				return "A soldier from the capital.\nLogan enlisted in the Abbol Service Militia when he was 17 years old. He had only amateur weapons training prior to the invasion.";
			case flamChar.Orborel:
				return string.Empty;
			case flamChar.Arberine:
				return "A hunter from Nochwood.\nArberine has lived in the woods surrounding Nochwood her entire life. She's skilled with a bow and knows the forest like the back of her hand.";
			case flamChar.Hommel:
				return "A traveling swordsman.\nPrior to the invasion, Hommel had worked as a bodyguard for an inn. However, he had a tendency of drinking too much on the job, so he was laid off.";
			default:
				return string.Empty;
		}
	}
}
