/*
 * Holds a static TextAsset and an Initialize method whose body is empty.
 */
using System.IO;//streamreader
using UnityEngine;

public class BadgeInfo
{
	public static TextAsset text;

	public static void Initialize ()
	{
	}

}
