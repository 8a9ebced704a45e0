/*
 * A string table of up to 1000 pairs held in parallel arrays and searched linearly; Add replaces
 * the value of an existing key, else appends at num.
 */
using UnityEngine;

[System.Serializable]
public class myTable 
{
	public string[] keys;
	public string[] values;

	public int num;

	public myTable()
	{
		keys = new string[1000];
		values = new string[1000];
	}

	public int GetLength()
	{
		return num;
	}

	public void Add(string key, string value)
	{
		for (int i = 0; i < num; i++) 
		{
			if(keys[i] == key)
			{
				values[i] = value;
				return;
			}
		}

		keys[num] = key;
		values[num] = value;

		num++;
	}

	public string Get(string key)
	{
		for (int i = 0; i < num; i++) 
		{
			if(keys[i] == key)
			{
				return values[i];
			}
		}

		return null;
	}

	public bool Contains(string key)
	{
		// A key stored with a null value reports as absent.
		return Get (key) != null;
	}

}
