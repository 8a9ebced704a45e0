/*
 * Shows a draggable spawn marker. Awake builds faint duplicates of the character drawer and the
 * mob sprite. CheckMan shows whichever display fits the assigned man. LateUpdate depth-sorts every
 * renderer by height and animates a lift while dragging. MoveTo moves the marker through its
 * rigidbody.
 */
using UnityEngine;
using UnityEngine.U2D;
using UnityEngine.UI;

public class preparations_spawnPoint : MonoBehaviour, GetMan {
	Rigidbody2D rb;
	manDrawer drawer;
	manDrawer drawer2;
	public SpriteRenderer sel;
	public SpriteRenderer hl;
	public ParticleSystem ps;
	public ParticleSystem spawnPs;
	public SpriteRenderer mobDraw;
	SpriteRenderer mobDraw2;
	public Collider2D col;
	public Vector2 initialSpot;
	public bool dragging;
	public unit toSpawnTo;
	float drawerHeight;
	/// <summary>
	/// Prefers the main drawer, falls back to the duplicate, and returns null when both are gone.
	/// </summary>
	public man GetMan( bool _true = true ) {
		if ( drawer == null ) {
			if ( drawer2 == null ) {
				return null;
			}
			return drawer2.GetMan();
		}
		return drawer.GetMan();
	}
	/// <summary>
	/// Expects a manDrawer among the children. The copy goes to layer 16 at the same parent and
	/// local position, and the original goes to layer 0.
	/// </summary>
	void Awake() {
		col = GetComponent<Collider2D>();
		drawer = GetComponentInChildren<manDrawer>();
		GameObject gm = new GameObject("drawer2");
		gm.layer = 16;
		gm.transform.parent = drawer.transform.parent;
		gm.transform.localPosition = drawer.transform.localPosition;
		drawer2 = gm.AddComponent<manDrawer>();
		drawer2.transform.parent = drawer.transform.parent;
		drawer2.transform.localPosition = drawer.transform.localPosition;
		drawer.gameObject.layer = 0;
		rb = GetComponent<Rigidbody2D>();
		if ( mobDraw == null ) {
			GameObject g = new GameObject("mobDraw");
			mobDraw = g.AddComponent<SpriteRenderer>();
			mobDraw.transform.parent = transform;
			mobDraw.transform.localPosition = new Vector3(0,5,0);
		}
		// The cloned mob sprite is tinted to 20% alpha.
		mobDraw2 = Instantiate(mobDraw.gameObject,mobDraw.transform.position,mobDraw.transform.rotation).GetComponent<SpriteRenderer>();
		mobDraw2.transform.parent = mobDraw.transform.parent;
		mobDraw2.transform.localPosition = mobDraw.transform.localPosition;
		mobDraw.gameObject.layer = 0;
		mobDraw2.color = new Color(1,1,1,0.2f);
	}
	void Start() {
		
	}

	public void CheckMan( man m ) {
		// Acts only when the assigned man changes. A mobName longer than one character hides the
		// body drawers and shows the first sprite under Resources "mobs/<mobName>", so that path
		// must hold a sprite.
		if ( drawer.current != m ) {
			if ( m == null ) {
				drawer.gameObject.SetActive(false);
				drawer2.gameObject.SetActive(false);
			} else {
				drawer.gameObject.SetActive(true);
				drawer2.gameObject.SetActive(true);
				if ( m.mobName.Length > 1 ) {
					drawer.gameObject.SetActive(false);
					drawer2.gameObject.SetActive(false);
					mobDraw.sprite = Resources.LoadAll<Sprite>("mobs/"+m.mobName)[0];
					mobDraw2.sprite = mobDraw.sprite;
				} else {
					drawer.transform.parent.transform.localScale = Vector3.one;
					drawer.transform.parent.transform.localScale = Vector3.one;
					mobDraw.sprite = null;
					mobDraw2.sprite = null;
				}
				drawer.SetMan( m );
				drawer2.SetMan( m );
				drawer2.SetOpacity(0.1f);
			}
		}
	}

	void LateUpdate() {
		// Depth follows height: z = 0.01 × y, so y 200 gives z 2. The duplicates copy their
		// originals' x and y so they stay aligned.
		drawer.transform.position = new Vector3(drawer.transform.position.x, drawer.transform.position.y, 0.01f*transform.position.y );
		drawer2.transform.position = new Vector3(drawer.transform.position.x, drawer.transform.position.y, 0.01f*transform.position.y );
		mobDraw.transform.position = new Vector3(mobDraw.transform.position.x, mobDraw.transform.position.y, 0.01f*transform.position.y );
		mobDraw2.transform.position = new Vector3(mobDraw.transform.position.x, mobDraw.transform.position.y, 0.01f*transform.position.y );
		// While dragging, height rises at 100 per second; afterwards it falls at 200 per second,
		// clamped to 0..5. Leaving 0 plays the pickup sound. Landing plays a sound and spawns five
		// smoke puffs.
		if ( dragging ) {
			if ( drawerHeight <= 0 ) {
				soundPlayer.PlayFromResources("sounds/pickup",0.6f,1);
			}
			drawerHeight += Time.deltaTime*100;
		} else {
			if ( drawerHeight > 0 ) {
				drawerHeight -= Time.deltaTime*200;
				if ( drawerHeight <= 0 ) {
					soundPlayer.PlayFromResources("sounds/place",0.6f,1);
					for ( int i = 0; i < 5; i++ ) {
						GameObject g = Instantiate(abilityPrefabs.inst.kickSmoke);
						g.transform.position = tools.RoundVector( (Random.insideUnitCircle*5)+(Vector2)transform.position+new Vector2(0,-1),25);
					}
				}
			}
		}
		if ( drawerHeight > 5 ) {
			drawerHeight = 5;
		}
		if ( drawerHeight < 0 ) {
			drawerHeight = 0;
		}
		int rounded = Mathf.RoundToInt(drawerHeight);
		// The body offset is the rounded height plus one, so it ranges from 1 to 6.
		drawer.DrawBody().transform.localPosition = new Vector3(0,rounded+1,0);
		drawer2.DrawBody().transform.localPosition = new Vector3(0,rounded+1,0);
	}

	public void MoveTo( Vector2 v ) {
		rb.MovePosition( tools.RoundVector(v,0) );
	}
}
