using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class peacefulAvatar : manRef {

    public static peacefulAvatar inst;
    private float moveSpeed = 50f;
    private Rigidbody2D physSim;
    private Vector2 truePos;
    private Vector2 velocity = Vector2.zero;
    private peaceDrawer drawer;
    private bool running;
    private bool interacting;
    private List<MonoBehaviour> interactablesInScene;
    private InteractButton ib;
    public camSnapper cam;
    private float doubleClickTimer;
    private float smokeTimer;
    private bool tryingToMove;
    private float hoverTimer;
    private abilityReticle reticle;

    [HideInInspector]
    public Vector2 cutscene_walk_target;
    [HideInInspector]
    public float cutscene_walk_speed;
    private bool running_for_cutscene;

    /// <summary>
    /// Running doubles the base speed, for example 50 walking and 100 running.
    /// </summary>
    public float Speed () {
        if ( running ) {
            return moveSpeed * 2f;
        }
        return moveSpeed;
    }

    /// <summary>
    /// Returns the rigidbody position by default. Pass true to get the value written last in
    /// FixedUpdate or SetTruePos instead.
    /// </summary>
    public Vector2 TruePos ( bool actual_raw = false ) {
        if ( actual_raw ) {
            return truePos;
        }
        return physSim.position;
    }

    /// <summary>
    /// The physics body is a separate resource object, so collisions act on it and not on this
    /// transform. The avatar follows it in LateUpdate.
    /// </summary>
    void Awake () {
        inst = this;
        truePos = transform.position;
        physSim = tools.CreateFromResources( "unitDragSimulator" ).GetComponent<Rigidbody2D>();
        // The 4-unit collider radius sets how close the avatar can get to obstacles.
        physSim.GetComponent<CircleCollider2D>().radius = 4f;
        physSim.transform.position = transform.position;
        drawer = GetComponent<peaceDrawer>();
    }

    void Start () {
        DoStart();
        StartCoroutine( InteractRtn() );
    }

    public bool InteractButtonIsHighlighting () {
        return ib.parent != null && ib.active;
    }

    /// <summary>
    /// Runs once per frame for the life of the avatar. It shows a single shared button over the
    /// nearest interactable and handles presses on it.
    /// </summary>
    IEnumerator InteractRtn () {
        // create the interact button
        ib = tools.CreateFromResources( "InteractButton" ).GetComponent<InteractButton>(); // this will always be instantiated
        GameObject ig = ib.gameObject;
        ib.active = false;
        RefreshInteractables();
        float maxDistToInteract = 30f;
        while ( true ) {
            // Yielding first means the button is never evaluated in the same frame it is created.
            yield return 1;
            // The button is hidden but kept, so ib stays valid for InteractButtonIsHighlighting.
            if ( AllowedToMove() == false || fgm.CutsceneOrMenu() ) {
                ib.active = false;
                continue;
            }
            ig.SetActive( true );
            // each frame, look for the closest interactable in something we can interact with
            MonoBehaviour mono = FindClosestInteractable( maxDistToInteract ); // typecast to interactable ( civilian, door, interactable )
            if ( mono != null ) {
                ig.transform.position = mono.transform.position;
                // The flick animation plays only when the target changes, not on every frame spent
                // near the same object.
                if ( ib.parent != mono.gameObject ) {
                    ib.FlickDownward();
                    ib.parent = mono.gameObject;
                }
                if ( ig.activeSelf == false ) {
                    ib.ResetColors();
                }
                ib.active = true;
                if ( mono is civilian ) {
                    ib.SetText( "Talk" );
                    if ( ib.Clicked() || FInput.GetButtonDown( "PeaceUse" ) ) {
                        // Waits one frame before speaking, so the same press is not also read by
                        // the dialogue that opens.
                        yield return 1;
                        ib.ResetColors();
                        ( (civilian) mono ).SpeakTo();
                        soundPlayer.PlayFromResources( "interact" );
                    }
                } else if ( mono is peacefulDoor ) {
                    ib.SetText( "Enter" );
                    string s = ( (peacefulDoor) mono ).overrideButtonText;
                    // Override text needs at least two characters. A null, empty or one-character
                    // value keeps "Enter".
                    if ( s != null && s.Length > 1 ) {
                        ib.SetText( s );
                    }
                    if ( ib.Clicked() || FInput.GetButtonDown( "PeaceUse" ) ) {
                        ( (peacefulDoor) mono ).Activate();
                        yield return 1;
                    }
                } else if ( mono is peacefulInteractable ) {
                    ib.SetText( "Use" );
                    if ( ib.Clicked() || FInput.GetButtonDown( "PeaceUse" ) ) {
                        ( (peacefulInteractable) mono ).Activate(); // we can do this semantically since we already have a handle on it.
                        soundPlayer.PlayFromResources( "interact" );
                        yield return 1;
                    }
                }
            } else {
                ib.active = false;
            }
        }
    }

    /// <summary>
    /// Picks the nearest usable interactable. Anything within maxDist counts, and so does anything
    /// whose collider contains the avatar, whatever its distance. Returns null when nothing
    /// qualifies.
    /// </summary>
    private MonoBehaviour FindClosestInteractable ( float maxDist ) {
        // d is read only after closest has been set, so its starting value of -1 never wins a
        // comparison.
        float d = -1f;
        MonoBehaviour closest = null;

        for ( int i = 0 ; i < interactablesInScene.Count ; i++ ) {
            MonoBehaviour mb = interactablesInScene[i];
            if ( mb == null ) { continue; } // in case one is destroyed outside of us removing it from the list. and we havent refreshed
            if ( mb.enabled == false || mb.gameObject.activeInHierarchy == false ) {
                continue;
            }

            // this is awkward but its only on our side to decide if it makes sense to do a certain action.
            if ( mb is civilian && ( (civilian) mb ).timeSinceTalk < 0.6f ) {
                continue;
            }

            Collider2D c = mb.GetComponent<Collider2D>();
            float mag = Vector2.Distance( transform.position, mb.transform.position );
            if ( ( c != null && c.OverlapPoint( transform.position ) ) || mag < maxDist ) {
                // On equal distance the earlier entry keeps the spot. The list order is civilians,
                // then doors, then interactables.
                if ( closest == null || d > mag ) {
                    closest = mb;
                    d = mag;
                }
            }
        }
        return closest;
    }

    /// <summary>
    /// This is a scene snapshot. Objects spawned later are not seen until this is called again.
    /// Destroyed ones are skipped by the null check.
    /// </summary>
    public void RefreshInteractables () {
        interactablesInScene = new List<MonoBehaviour>();
        interactablesInScene.AddRange( FindObjectsOfType<civilian>() );
        interactablesInScene.AddRange( FindObjectsOfType<peacefulDoor>() );
        interactablesInScene.AddRange( FindObjectsOfType<peacefulInteractable>() );
    }

    /// <summary>
    /// Re-registers the singleton and points the camera at the avatar, so re-enabling does not pan
    /// in from an old spot.
    /// </summary>
    void OnEnable () {
        inst = this;
        drawer = GetComponent<peaceDrawer>();
        if ( cam == null ) {
            cam = Camera.main.GetComponent<camSnapper>();
        }
        cam.truePos = TruePos();
    }

    // we just need a single function dynamic teleports can call to snap the player precisely into position.
    // this is essentially a teleport.
    public void SetTruePos ( Vector2 pos ) {
        truePos = pos;
        // The rounding step grows with y, for example 0.01 * 200 = 2. This matches the rounding
        // used by the deprecated avatar's LateUpdate.
        transform.position = tools.RoundVector( truePos, 0.01f * truePos.y );
        if ( physSim != null ) {
            // Moving the body directly makes the teleport take effect without waiting for the next
            // FixedUpdate to apply velocity.
            physSim.transform.position = transform.position; // this circumvents the normal lateupdate.
        }
    }

    void Update () {
        // While a menu button is hovered, and for 0.3 seconds after, mouse presses do not move the
        // avatar.
        hoverTimer -= Time.deltaTime;
        if ( menuButton.Hovering() ) {
            hoverTimer = 0.3f;
        }
        ReticleUpdate();

        // Cleared every frame, so it reflects only this frame's input. ReticleUpdate above
        // therefore reads the previous frame's value.
        tryingToMove = false;

        // cam position is determined here based on player position ONLY when we are not in a convo.
        // if we are in convo, we pan to center on that person.
        if ( !fgm.CutsceneOrMenu() ) {
            if ( !civilianDialogueBox.Active() ) {
                // to ground for TruePos, use truePos for perfect locking, at the expense of a slow pan.
                cam.truePos = Vector2.MoveTowards( cam.truePos, TruePos(), ( TruePos() - cam.truePos ).magnitude * Time.deltaTime * 3f );
            } else {
                // to ground for interacting with the civilian, use their transfoerm.position.
                Vector2 targ = (Vector2) civilianDialogueBox.currentCivilian.transform.position;
                cam.truePos = Vector2.MoveTowards( cam.truePos, targ, ( targ - cam.truePos ).magnitude * Time.deltaTime * 3f );
            }
        }

        if ( AllowedToMove() ) {
            // A second press within 0.45 seconds of the first turns on running.
            doubleClickTimer -= Time.deltaTime;
            if ( FInput.GetMouseButtonDown( 0 ) ) {
                if ( doubleClickTimer > 0f ) {
                    running = true;
                } else {
                    doubleClickTimer = 0.45f;
                }
            }
            // this storage lets us divide the input depending on source
            Vector2 newVelocity = Vector2.zero;
            // Mouse steering is ignored while a gamepad is active or a menu button was just
            // hovered, so UI clicks don't walk the avatar.
            if ( ( FInput.GetMouseButton( 0 ) || FInput.GetMouseButtonDown( 0 ) ) && JoystickSupport.ACTIVE == false && hoverTimer < 0f ) {
                tryingToMove = true;
                Vector2 targ = (Vector2) Camera.main.ScreenToWorldPoint( FInput.mousePosition );
                // Measured from truePos, the last position written in FixedUpdate or SetTruePos.
                Vector2 disp = targ - truePos;
                newVelocity = disp.normalized * moveSpeed;
            } else {
                // input may come from multiple spots, gather them all up.
                newVelocity = new Vector2( Input.GetAxis( "ArrowHorizontal" ), Input.GetAxis( "ArrowVertical" ) );
                newVelocity += new Vector2( Input.GetAxis( "PeaceHorizontal" ), Input.GetAxis( "PeaceVertical" ) );

                // joystick specific nonperfect input behavior
                Vector2 joystick_1 = new Vector2( Input.GetAxis( "Joy L Horizontal" ), Input.GetAxis( "Joy L Vertical" ) );
                // Deadzone of 0.4, rescaled so the stick still reaches full magnitude. A stick at
                // 0.7 gives (0.7 - 0.4) / 0.6 = 0.5.
                if ( joystick_1.magnitude < 0.4f ) {
                    joystick_1 = Vector2.zero;
                } else {
                    joystick_1 = joystick_1.normalized * (joystick_1.magnitude - 0.4f) / 0.6f;
                }
                newVelocity += joystick_1;

                // Normalizing makes any non-zero input move at full speed, and combined sources
                // don't exceed it. Zero input stays zero.
                newVelocity = newVelocity.normalized * moveSpeed;
            }

            // two input types for running
            if ( FInput.GetButton( "PeaceRun" ) || FInput.GetButton( "Joy B" ) || FInput.GetButton( "Joy LClick" ) ) {
                running = true;
            } else if ( FInput.GetMouseButton( 0 ) == false && FInput.GetMouseButtonDown( 0 ) == false ) {
                running = false;
            }

            // stop running when pressing small inputs, or not having anything
            if ( newVelocity.magnitude < 1f ) {
                running = false;
            } else {
                tryingToMove = true;
            }

            // run
            if ( running == true ) {
                smokeTimer -= Time.deltaTime;
                if ( smokeTimer < 0f ) {
                    // Random spacing of 0.08 to 0.13 seconds keeps the smoke puffs from looking
                    // periodic.
                    smokeTimer += UnityEngine.Random.Range( 0.08f, 0.13f );
                    Instantiate( abilityPrefabs.inst.kickSmoke, tools.RoundVector( TruePos(), transform.position.z + 0.5f ), abilityPrefabs.inst.kickSmoke.transform.rotation );
                }
                newVelocity = newVelocity * 2f;
            }

            // going to increase both update and fixed update smoothness, always steady movement, allows for colliders to be considered
            velocity = Vector2.Lerp( velocity, newVelocity, Time.deltaTime * 12f );
            // do not allow us to play the walking animtion if not moving to prevent sliding visual from the lerp.
            if ( velocity.magnitude < 1f && newVelocity.magnitude < 1f ) {
                velocity = Vector2.zero;
            }
            // animation
            if ( velocity.magnitude > 3f || tryingToMove ) {
                drawer.running = true;
                if ( velocity.x > 0f ) {
                    drawer.facingLeft = false;
                } else if ( velocity.x < 0f ) {
                    drawer.facingLeft = true;
                }
                // Facing is kept from the last non-zero component, so a purely horizontal move
                // keeps the previous up or down facing.
                if ( velocity.y > 0f ) {
                    drawer.facingUp = true;
                } else if ( velocity.y < 0f ) {
                    drawer.facingUp = false;
                }
            } else {
                drawer.running = false;
            }
        } else {
            drawer.running = false;
            // Outside movement the velocity decays faster, at a rate of 20, so the avatar stops
            // quickly when dialogue or a menu opens.
            velocity = Vector2.Lerp( velocity, Vector2.zero, Time.deltaTime * 20f );
        }

        // Set in FixedUpdate, so the cutscene walk animation overrides the false written above.
        if ( running_for_cutscene ) {
            drawer.running = true;
        }

    }

    /// <summary>
    /// The reticle is created lazily on first use. It points ahead of the avatar along the
    /// velocity.
    /// </summary>
    private void ReticleUpdate () {
        if ( reticle == null ) {
            GameObject g = tools.CreateFromResources( "dotsToReticle2" );
            reticle = g.GetComponent<abilityReticle>();
            reticle.parent = this;
            reticle.parentDisp = new Vector2( 0f, 8f );
        }

        if ( velocity.magnitude > moveSpeed * 0.8f || tryingToMove ) {
            // Its distance grows with speed: 28 units at walking speed 50 and 42 at running speed
            // 100.
            reticle.transform.position = (Vector2) transform.position + velocity.normalized * (14f + 14f * ( velocity.magnitude / moveSpeed ));
            reticle.gameObject.SetActive( true );
        } else {
            reticle.gameObject.SetActive( false );
        }
    }

    private bool AllowedToMove () {
        return systemMenu.active == false && fgm.CutsceneOrMenu() == false && civilianDialogueBox.Active() == false; // don't move if in dialogue.
    }

    // fixedupdate from update and scan movement to prevent phase to colliders
    void FixedUpdate () {
        // we override movement if we are off walking some particular cutscene path
        running_for_cutscene = false;
        // A zero target means no cutscene walk. Because of this, a cutscene can't walk the avatar
        // to the world origin.
        if ( cutscene_walk_target.magnitude > 0f ) {
            running_for_cutscene = true;
            truePos = Vector2.MoveTowards( physSim.position, cutscene_walk_target, cutscene_walk_speed * unit.fdt() );
            drawer.running = true; // to override update zeroing it.
            // The target lasts only one physics step. The cutscene must set it again every step,
            // or the avatar falls back to normal input.
            cutscene_walk_target = Vector2.zero; // reset, cutscene functions will update as needed.
        } else {
            truePos = physSim.position + velocity * unit.fdt();
        }
        physSim.MovePosition( truePos );
    }

    void LateUpdate () {
        // The drawer follows the physics body, so the visuals show where collisions allow the
        // avatar to be.
        drawer.truePos = physSim.position;
        CheckForShroud();
    }

    // not true shrouding, using the player script now.
    private bool CheckForShroud () {
        // A short diagonal line around the avatar finds foliage to rustle. The result is whether
        // anything on the shroud mask was hit.
        RaycastHit2D[] hitList = Physics2D.LinecastAll( truePos + Vector2.one, truePos - Vector2.one, abilityPrefabs.inst.shroudMask );
        bool hadOne = false;
        for ( int i = 0 ; i < hitList.Length ; i++ ) {
            if ( hitList[i].collider != null ) {
                if ( hitList[i].collider.GetComponent<foliage>() != null ) {
                    hitList[i].collider.GetComponent<foliage>().Touch();
                }
                hadOne = true;
            }
        }
        return hadOne;
    }

    public bool RunningFast () {
        return running;
    }

    public void Stop () {
        velocity = Vector2.zero;
    }
}
