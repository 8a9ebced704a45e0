/// <summary>
/// One game state sent to the server for a match and turn; ToString gives the request body.
/// </summary>
public class Net_State_Submission {
	public string mid;
	public string pid;
	public string st_type;
	public int turn;
	public gameState data;

	public Net_State_Submission(string mid, string pid, string st_type, int turn, gameState data) {
		this.mid = mid;
		this.pid = pid;
		this.st_type = st_type;
		this.turn = turn;
		this.data = data;
	}

	public override string ToString() {
		JSONObject jso = new JSONObject();
		jso.AddField("mid", mid);
		jso.AddField("pid", pid);
		jso.AddField("st_type", st_type);
		jso.AddField("turn", turn);
		jso.AddField("data", data.ToJSONObject());
		return jso.ToString();
	}
}
