/*
 * Splits CSV text into a grid indexed [column, row], breaking on newlines and commas only, so a
 * quoted field that contains a comma is split. Doubled quotes inside a field become single quotes.
 */
using UnityEngine;

public class csvReader : MonoBehaviour
{
	public static string[,] SplitCsvGrid(string csvText)
	{
		string[] lines = csvText.Split("\n"[0]);
		
		int width = 0;
		
		for (int i = 0; i < lines.Length; i++)
		{
			string[] row = SplitCsvLine(lines[i]);
			width = Mathf.Max(width, row.Length);
		}
		
		// The grid is one larger than needed in each dimension, and unfilled cells stay null. For
		// example, "a,b\nc" gives a 3x3 grid in which [1,1] is null.
		string[,] outputGrid = new string[width + 1, lines.Length + 1];
		
		for (int y = 0; y < lines.Length; y++)
		{
			string[] row = SplitCsvLine(lines[y]);
			for (int x = 0; x < row.Length; x++)
			{
				outputGrid[x, y] = row[x];
				
				outputGrid[x, y] = outputGrid[x, y].Replace("\"\"", "\"");
			}
		}
		return outputGrid;
	}
	
	public static string[] SplitCsvLine(string line)
	{
		string[] parts = line.Split(',');
		return parts;
	}
}
