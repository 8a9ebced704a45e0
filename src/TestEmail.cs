using System.Text.RegularExpressions;

public static class TestEmail {
	/// <summary>
	/// Something@something.something, with no spaces and a single '@'.
	/// </summary>
	public static bool IsEmail(string s) {
		return Regex.IsMatch(s, @"^[^@\s]+@[^@\s]+\.[^@\s]+$");
	}
}
