/// <summary>
/// Inspector property attribute that carries an optional header and subtitle.
/// </summary>
public class RXDivider : UnityEngine.PropertyAttribute
{
	public RXDivider(string header, string subtitle)
	{
	}

	public RXDivider(string header)
	{
	}

	public RXDivider()
	{
	}

	public string header;

	public string subtitle;
}
