/// <summary>
/// Moves a character by pushing CharDrawer.truePos toward a target point at speed units per second,
/// turning its facing flags toward the motion and stopping within 1.2 units. MoveTo starts a move
/// and Stop ends it; above speed 40 it drops smoke puffs every 0.08 to 0.13 seconds.
/// </summary>
public class peaceActor : UnityEngine.MonoBehaviour {
	
	public UnityEngine.Vector2 desired = UnityEngine.Vector2.zero;
	public bool moving;
	private CharDrawer pd;
	
	public float speed = 10.0f;
	
	private float smokeTimer;
	
	void Start() {
		pd = GetComponent<CharDrawer>();
	}
	void Update() {
		pd.running = moving;
		// This check comes before any movement, so arriving clears moving and a near-zero
		// direction is never normalised.
		if((pd.truePos - desired).magnitude < 1.2f) {
			moving = false;
			return;
		}
		if (moving) {
			if (speed > 40) {
				smokeTimer -= UnityEngine.Time.deltaTime;
				if (smokeTimer < 0) {
					smokeTimer += UnityEngine.Random.Range(0.08f,0.13f);
					UnityEngine.Object.Instantiate(abilityPrefabs.inst.kickSmoke,tools.RoundVector(pd.truePos,transform.position.z + 0.5f),abilityPrefabs.inst.kickSmoke.transform.rotation);
				}
			}
		}

		UnityEngine.Vector2 dif = desired - pd.truePos;

		pd.running = moving;
		if (moving) {
			pd.truePos += dif.normalized * speed * UnityEngine.Time.deltaTime;
			if (dif.x > 0) {
				pd.facingLeft = false;
			} if (dif.x < 0) {
				pd.facingLeft = true;
			}
			if (dif.y > 0) {
				pd.facingUp = true;
			}
			if (dif.y < 0) {
				pd.facingUp = false;
			}
		} 
	}
	
	public void Stop() {
		moving = false;
	}
	
	public void MoveTo(UnityEngine.Vector2 v) {
		moving = true;
		desired = v;
	}
}


/// <summary>
/// Plain state that peaceActor reads and writes each frame.
/// </summary>
public class CharDrawer : UnityEngine.MonoBehaviour {
	public bool running;
	public bool facingUp;
	public bool facingLeft;
	public UnityEngine.Vector2 truePos;
}
