/// <summary>
/// A game state received from the server, with who sent it (cid), for which turn and of which
/// type ("draft", "resting" or "orders").
/// </summary>
public class Net_GameState_Container {
	public gameState data;
	public string st_type;
	public int turn;
	public int cid;
	public string id;

	public Net_GameState_Container(gameState data, string st_type, int turn, int cid, string id) {
		this.data = data;
		this.st_type = st_type;
		this.turn = turn;
		this.cid = cid;
		this.id = id;
	}
}
