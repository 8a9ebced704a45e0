/// <summary>
/// A new match as it is posted to the server (NetIO.PostJSON). desired_team -1 lets the server
/// choose.
/// </summary>
[System.Serializable]
public class Net_Match_Submission {
	public string pid = string.Empty;
	public string name = string.Empty;
	public string pass = string.Empty;
	public string map = string.Empty;
	public string gamemode = string.Empty;
	public string game_version = string.Empty;
	public int req_players;
	public int point_limit;
	public int unit_limit;
	public int desired_team = -1;
	public bool turn_timeout;
	public int turn_timeout_hrs;
	public int turn_timeout_mins;
	public int turn_timeout_secs;
}
