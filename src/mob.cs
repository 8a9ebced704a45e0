/// <summary>
/// Holds one global flag, mobActing, through static state.
/// </summary>
public class mob
{
	public static bool mobActing;
}
