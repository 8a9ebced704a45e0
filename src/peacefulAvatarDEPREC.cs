using UnityEngine;

/// <summary>
/// This variant walks clicked paths built by the pathfinder and moves the drawer position directly,
/// without physics. Clicking a civilian, door or interactable walks to it and triggers it on
/// arrival.
/// </summary>
public class peacefulAvatarDEPREC : manRef {
    // declared public static to allow custom scenes to easily access the players current pos
    public static peacefulAvatarDEPREC inst;
    // whether the player is running (click on the same spot very quickly)
    private bool run;
    // marker for mouse input position
    private SpriteRenderer moveMarker;
    // access to moving the character and returnign their position information
    private peaceDrawer pd;
    // the path we are going to take right now
    private path2D currentPath;
    // the current destination
    private Vector2 currentTarg;
    // our moving speed
    public float moveSpeed = 25f;

    // used for explicitly going to talk to somebody
    public civilian civToTalkTo;
    // used for the door we're going to next
    public peacefulDoor doorToGo;
    // used for interactables so we can click on them to do stuff
    public peacefulInteractable toInteract;

    // for moving each frame. both this and trueposition are required for smoothing and storage.
    private Rigidbody2D physSim;

    /// <summary>
    /// Start clears this and nothing shown here reads it.
    /// </summary>
    private static bool overrideSpawn = false;

    // camera access to work correctly with the camera snapper.
    public camSnapper cs;

    public UnityEngine.AudioClip moveSound;

    // time until the path is recalculated
    private float repathTimer = 0.1f;
    // time until the next smoke puff while running
    private float smokeTimer;

    /// <summary>
    /// The drawer holds the position, so pd must exist before any call. SetTruePos fetches it if it
    /// is missing.
    /// </summary>
    public UnityEngine.Vector2 TruePos () { return pd.truePos; }

    public void SetTruePos ( Vector2 v ) {
        if ( pd == null ) { pd = GetComponent<peaceDrawer>(); }
        pd.truePos = v;
    }

    void Awake () {
        // find all cameras below this object and if they are raycast layer only, make them promoted to ui and highlight.
        // we have to do this at awake since we can't make the peaceful title flag prefab inherit the mask without
        // changing rendering for all other games.
        inst = this;
        // Resets the time scale in case the previous scene left the game paused or slowed.
        Time.timeScale = 1f;
        pd = GetComponent<peaceDrawer>();
        foreach ( var c in GetComponentsInChildren<Camera>() ) {
            // Only cameras whose mask exactly equals justHighlight are promoted. Any other mask is
            // left as is.
            if ( c.cullingMask == fgm.GetResourcesAbilityPrefabs().justHighlight ) {
                c.cullingMask = fgm.GetResourcesAbilityPrefabs().highlightAndUI;
            }
        }
        physSim = tools.CreateFromResources( "unitDragSimulator" ).GetComponent<Rigidbody2D>();
        physSim.position = TruePos();
    }

    void OnEnable () {
        inst = this;
        pd = GetComponent<peaceDrawer>();
        if ( cs == null ) {
            cs = Camera.main.GetComponent<camSnapper>();
        }
        cs.truePos = TruePos();
    }

    void Start () {
        overrideSpawn = false;

        // Shows the area title for the current map, or "UNKNOWN" when there is no map info.
        peacefulAreaTitle pat = ( Instantiate( Resources.Load( "peacefulTitle" ) ) as GameObject ).GetComponent<peacefulAreaTitle>();
        pat.excused = true;
        if ( mapInfo.inst != null ) {
            pat.GetComponent<TextMesh>().text = mapInfo.inst.name.ToUpper();
        } else {
            pat.GetComponent<TextMesh>().text = "UNKNOWN";
        }

        pd = GetComponent<peaceDrawer>();

        cs = Camera.main.GetComponent<camSnapper>();
        moveMarker = ( Instantiate( Resources.Load( "peacefulMoveMarker" ) ) as GameObject ).GetComponent<SpriteRenderer>();
        moveMarker.enabled = false;
        pd.truePos = transform.position;
        // refMan is built from this component's serialized appearance, unless an override
        // character is set.
        refMan = new man();
        refMan.name = name;
        refMan.jobType = job;
        if ( overrideCharacter != flamChar.None ) {
            refMan.currentCharacter = overrideCharacter;
            refMan.GenerateRandom = true; // to make character creator not ever trigger
            refMan.KickStart();
        } else {
            // we need to check if our refman is different than the current one.
            refMan.hairType = hairType;
            refMan.hairColor = (SerializedColor) hairColor;
            refMan.skinColor = (SerializedColor) skinColor;
            refMan.KickStart();
        }
    }

    public bool RunningFast () {
        return run;
    }

    // delay required because there will be a right click event not used by this script.
    private float delayTime = 0.25f;
    // required so we can unset the dialogue activation checkers when we stop pressing things, including skipping entirely.
    private bool b = false;
    //double click timer
    private float doubleClickTimer;
    // update the players position
    void Update () {
        // During cutscenes, menus or loading, the marker is hidden by zero scale and the target is
        // cleared, so movement can't resume on its own afterwards.
        if ( fgm.cutscene == true || manager.MenuOrCutscene() || loadingScreen.isLoading ) {
            moveMarker.transform.localScale = Vector3.zero;
            pd.running = false; // include cutscene check to not show running behavior before cutscene begins. / loadingscreen check too
            currentTarg = Vector2.zero;
        } else {
            // Holding K, O and P while pressing 0 plays an explosion and disables the avatar.
            if ( Input.GetKeyDown( KeyCode.Alpha0 ) && Input.GetKey( KeyCode.K ) && Input.GetKey( KeyCode.O ) && Input.GetKey( KeyCode.P ) ) {
                Instantiate( Resources.Load( "golemSplode" ), transform.position, Quaternion.identity );
                soundPlayer.PlayFromResources( "sounds/golemSplode" );
                gameObject.SetActive( false );
                return;
            }

            // A second click within 0.35 seconds starts running. Running lasts until the mouse is
            // released.
            if ( FInput.GetMouseButtonDown( 0 ) ) {
                if ( doubleClickTimer > 0f ) {
                    run = true;
                } else {
                    doubleClickTimer = 0.35f;
                }
            }
            if ( FInput.GetMouseButtonUp( 0 ) ) { // lifting up from any one of these gets us out of any state we could be in with clicking here.
                run = false;
            }

            // The timer is decremented after the check, so the first click of a frame always sees
            // the previous frame's value.
            doubleClickTimer -= Time.deltaTime;
            // base stuff, already assumed to not be in cutscene.
            moveMarker.transform.localScale = Vector3.one;
            cs.truePos = Vector2.MoveTowards( cs.truePos, pd.truePos, ( pd.truePos - cs.truePos ).magnitude * Time.deltaTime * 3f );
            // While dialogue is open the avatar halts and turns to face the speaker. b makes this
            // happen once per conversation.
            if ( civilianDialogueBox.reading || systemMenu.active || dialogueScreen.doingCutscene ) {
                if ( civilianDialogueBox.currentCivilian != null ) {
                    if ( b ) { // resets the dialogue grace period time.
                        delayTime = 0.25f; // reset when we stop interacting
                        b = false;
                        pd.running = false;
                        moveMarker.enabled = false;
                        currentPath = null;
                        currentTarg = Vector2.zero; // stop us from gliding over to dialogue, smooth to a stop.
                        Vector2 v = (Vector2) civilianDialogueBox.currentCivilian.transform.position - pd.truePos;
                        run = false;
                        if ( v.x > 0f ) { pd.facingLeft = false; }
                        if ( v.x < 0f ) { pd.facingLeft = true; }
                        if ( v.y > 0f ) { pd.facingUp = true; }
                        if ( v.y < 0f ) { pd.facingUp = false; }
                    }
                    return; // can't move about during dialogue.
                }
            } // only run this when we're initiating dialogue
            // After dialogue ends, input is ignored for 0.25 seconds, so the click that closed the
            // dialogue doesn't start a walk.
            if ( delayTime > 0f ) {
                delayTime -= Time.deltaTime;
                return;
            }
            b = true; // now we can use skipping when holding down.
            Vector2 mousePos = (Vector2) Camera.main.ScreenToWorldPoint( FInput.mousePosition );
            repathTimer -= Time.deltaTime;
            if ( FInput.GetMouseButtonDown( 0 ) ) {
                civToTalkTo = null; // we'll just let the mouse click nullify this so we don't nest events
                doorToGo = null;
                toInteract = null;
            }
            // While the mouse is held, the path is rebuilt at most every 0.02 seconds.
            if ( civToTalkTo == null && FInput.GetMouseButton( 0 ) && repathTimer <= 0f ) {
                repathTimer = 0.02f;
                // A short ray over the clicked point checks for an obstacle. Clicks on walls don't
                // create a path.
                RaycastHit2D rh = Physics2D.Raycast( mousePos - new Vector2( 2, 2 ), Vector2.one, 5f, abilityPrefabs.inst.fullObstMask );
                if ( rh.collider == null ) {
                    currentPath = Pathfinder.GetStaticPath2D( pd.truePos, mousePos );
                    if (currentPath == null ) {
                        Debug.Log("problem pathing");
                        return;
                    }
                    currentPath.Optimize( 6f );
                    // The first point is the start position. Taking the next one begins movement
                    // toward the first real waypoint.
                    currentTarg = currentPath.NextPoint(); // skip first point which is always the current pos

                    // clip homing on 'corners' cutting into straigt lines instead
                    {
                        Vector2 v = TruePos();
                        float r = 7f;
                        // A circle with radius 7 is swept toward the following waypoint. If
                        // nothing blocks it, that waypoint is skipped, which cuts corners.
                        RaycastHit2D check = Physics2D.CircleCast( v, r, currentPath.SeeNextPoint() - TruePos(), (currentPath.SeeNextPoint() - TruePos()).magnitude, abilityPrefabs.inst.fullObstMask );
                        if ( check.collider == null ) {
                            currentTarg = currentPath.NextPoint(); // call this now to take the next node. only if the current path is
                        }
                    }

                    // The marker's depth follows the path end's y. This sorts it with the scene.
                    moveMarker.transform.position = tools.RoundVector( mousePos, 0.01f * currentPath.end.y + 10f ); // not using truePos so this can indicate to you where you're going more effectively
                    moveMarker.enabled = true;
                }
            }
            // set a new destination if interacting with a door/character.
            // this draws a precise path to the object.
            if ( doorToGo != null ) {
                moveMarker.enabled = false;
                // generate a new path if timer is up
                if ( repathTimer <= 0f ) {
                    repathTimer = 0.02f;
                    currentPath = Pathfinder.GetStaticPath2D( pd.truePos, (Vector2) ( doorToGo.transform.position + doorToGo.displace ) );
                    if ( currentPath == null ) {
                        Debug.Log( "problem pathing" );
                        return;
                    }
                    currentPath.Optimize( 6f );
                    currentTarg = currentPath.NextPoint(); // skip first point which is always the current pos
                    currentTarg = currentPath.NextPoint();

                    // clip homing on 'corners' cutting into straigt lines instead
                    {
                        Vector2 v = TruePos();
                        float r = 7f;
                        RaycastHit2D check = Physics2D.CircleCast( v, r, currentPath.SeeNextPoint() - TruePos(), (currentPath.SeeNextPoint() - TruePos()).magnitude, abilityPrefabs.inst.fullObstMask );
                        if ( check.collider == null ) {
                            currentTarg = currentPath.NextPoint(); // call this now to take the next node. only if the current path is
                        }
                    }
                }
                // go for it if close enough.
                Vector2 disp = (Vector2) doorToGo.transform.position - (Vector2) transform.position; // finally just using transforms for the final destination.
                // The arrival check uses transforms, not the path end. The door triggers once,
                // because doorToGo is cleared before Activate.
                if ( disp.magnitude < 8.5f ) { // found empirically via testing. the time it takes to leave the door and gain speed just to reach the bottom ~8.5f ( we could just make it larger )
                    peacefulDoor pd = doorToGo;
                    doorToGo = null;
                    pd.Activate();
                }
            } else if ( civToTalkTo != null ) {
                Debug.Log( "talk..." );
                moveMarker.enabled = false;
                // generate a new path if timer is up
                if ( repathTimer <= 0f ) {
                    repathTimer = 0.02f;
                    currentPath = Pathfinder.GetStaticPath2D( pd.truePos, civToTalkTo.transform.position );
                    if ( currentPath == null ) {
                        Debug.Log( "problem pathing" );
                        return;
                    }
                    currentPath.Optimize( 6f );
                    currentTarg = currentPath.NextPoint(); // skip first point which is always the current pos
                    currentTarg = currentPath.NextPoint();

                    // clip homing on 'corners' cutting into straigt lines instead
                    {
                        Vector2 v = TruePos();
                        float r = 7f;
                        RaycastHit2D check = Physics2D.CircleCast( v, r, currentPath.SeeNextPoint() - TruePos(), (currentPath.SeeNextPoint() - TruePos()).magnitude, abilityPrefabs.inst.fullObstMask );
                        if ( check.collider == null ) {
                            currentTarg = currentPath.NextPoint(); // call this now to take the next node. only if the current path is
                        }
                    }
                }
                // go for it if close enough.
                float triggerDistance = 16f; // need this to be slightly larger to account for the increase in displacement from the new art pass.
                if ( civToTalkTo.overrideDistanceToTalk > 0f ) {
                    triggerDistance = civToTalkTo.overrideDistanceToTalk;
                }
                Vector2 disp = (Vector2) civToTalkTo.transform.position - (Vector2) transform.position; // finally just using transforms for the final destination.
                // Clearing the target after SpeakTo stops a repeat trigger on the next frame.
                if ( disp.magnitude < triggerDistance ) {
                    civToTalkTo.SpeakTo();
                    civToTalkTo = null;
                }
            } else if ( toInteract != null ) {
                moveMarker.enabled = false;
                // generate a new path if timer is up
                if ( repathTimer <= 0f ) {
                    repathTimer = 0.02f;
                    currentPath = Pathfinder.GetStaticPath2D( pd.truePos, toInteract.transform.position );
                    if ( currentPath == null ) {
                        Debug.Log( "problem pathing" );
                        return;
                    }
                    currentPath.Optimize( 6f );
                    currentTarg = currentPath.NextPoint(); // skip first point which is always the current pos
                    currentTarg = currentPath.NextPoint();

                    // clip homing on 'corners' cutting into straigt lines instead
                    {
                        Vector2 v = TruePos();
                        float r = 7f;
                        RaycastHit2D check = Physics2D.CircleCast( v, r, currentPath.SeeNextPoint() - TruePos(), (currentPath.SeeNextPoint() - TruePos()).magnitude, abilityPrefabs.inst.fullObstMask );
                        if ( check.collider == null ) {
                            currentTarg = currentPath.NextPoint(); // call this now to take the next node. only if the current path is
                        }
                    }
                }
                // go for it if close enough.
                Vector2 disp = (Vector2) toInteract.transform.position - (Vector2) transform.position; // finally just using transforms for the final destination.
                // Interactables trigger within a fixed 16 units. The target is cleared so it fires
                // once.
                if ( disp.magnitude < 16f ) {
                    toInteract.Activate();
                    toInteract = null;
                }
            }

            // check if we need a new path based on grabbing any
            if ( currentPath != null ) {
                Vector2 newDisp = pd.truePos - currentPath.end;
                // stopping distance.
                if ( newDisp.magnitude < 0.5f ) {
                    moveMarker.enabled = false;
                    pd.running = false;
                    return; // don't let us be sampled for a path if we are close to our destination, so as not to push us vehemently when we arrive.
                }
            }
            // A zero target means idle. A waypoint exactly at the origin is therefore never walked
            // to.
            if ( currentTarg != Vector2.zero ) {
                float tempSpd = moveSpeed;
                if ( run ) {
                    tempSpd = moveSpeed * 2f;
                    smokeTimer -= Time.deltaTime;
                    if ( smokeTimer < 0f ) {
                        smokeTimer += UnityEngine.Random.Range( 0.08f, 0.13f );
                        Instantiate( abilityPrefabs.inst.kickSmoke, tools.RoundVector( TruePos(), transform.position.z + 0.5f ), abilityPrefabs.inst.kickSmoke.transform.rotation );
                    }
                }
                // Moving the drawer position by speed * dt gives 25 units per second walking and
                // 50 running.
                Vector2 v = Vector2.MoveTowards( pd.truePos, currentTarg, Time.deltaTime * tempSpd );
                pd.running = true;
                if ( v.x > pd.truePos.x ) { pd.facingLeft = false; }
                if ( v.x < pd.truePos.x ) { pd.facingLeft = true; }
                if ( v.y > pd.truePos.y ) { pd.facingUp = true; }
                if ( v.y < pd.truePos.y ) { pd.facingUp = false; }
                pd.truePos = v;
                Vector2 dis2 = pd.truePos - currentTarg;

                // Within 1 unit of a waypoint, the next target is chosen. Without a path, the walk
                // simply ends.
                if ( dis2.magnitude < 1f ) {
                    if ( currentPath == null ) {
                        currentTarg = Vector2.zero;
                        pd.running = false;
                        moveMarker.enabled = false;
                    } else {
                        // for when we consider thicker obstacles
                        // order breaks when we hit the end of the path
                        currentTarg = currentPath.NextPoint(); // call this now to take the next node. only if the current path is
                        if ( Physics2D.CircleCast( TruePos(), 7f, currentPath.SeeNextPoint() - TruePos(), (currentPath.SeeNextPoint() - TruePos()).magnitude, abilityPrefabs.inst.fullObstMask ).collider == null ) {
                            currentTarg = currentPath.NextPoint();
                        }

                        {
                            Vector2 v2 = TruePos();
                            float r = 7f; // to account for the actual size of the player sprite
                            RaycastHit2D check = Physics2D.CircleCast( v2, r, currentPath.SeeNextPoint() - TruePos(), (currentPath.SeeNextPoint() - TruePos()).magnitude, abilityPrefabs.inst.fullObstMask );
                            if ( check.collider == null ) {
                                currentTarg = currentPath.NextPoint(); // and this to go to the second point, as the first is still close.
                            }
                        }
                    }
                }
            } else {
                moveMarker.enabled = false;
                pd.running = false;
            }
        }
    }

    void LateUpdate () {
        if ( fgm.cutscene ) {
            currentTarg = Vector2.zero;
        }
        if ( loadingScreen.isLoading == true ) {
            currentTarg = Vector2.zero;
        }
        // Applies the rounded drawer position to the transform. The rounding step grows with y,
        // for example 0.01 * 300 = 3.
        transform.position = tools.RoundVector( pd.truePos, ( 0.01f * pd.truePos.y ) ); // position rounded for no weirdness
        // jj flags a new click target set through the GoTo methods. The mouse-over flash plays
        // once on the next LateUpdate.
        if ( jj ) {
            jj = false;
            if ( peacefulMouseOver.inst != null ) {
                peacefulMouseOver.inst.Flash();
            }
        }
        CheckForShroud();
    }

    // not true shrouding, using the player script now.
    public bool CheckForShroud () {
        RaycastHit2D[] hitList = Physics2D.LinecastAll( pd.truePos + Vector2.one, pd.truePos - Vector2.one, abilityPrefabs.inst.shroudMask );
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

    bool jj;
    /// <summary>
    /// Setting one target clears the others, so only one approach is active at a time.
    /// </summary>
    public void GoToCivilian ( civilian c ) {
        jj = true;
        civToTalkTo = c;
        soundPlayer.PlayFromResources( "interact" );
        doorToGo = null;
        toInteract = null;
    }
    /// <summary>
    /// Unlike the other GoTo methods, this leaves toInteract unchanged. The door branch in Update
    /// takes priority over it anyway.
    /// </summary>
    public void GoToDoor ( peacefulDoor pd ) {
        jj = true;
        doorToGo = pd;
        soundPlayer.PlayFromResources( "interact" );
        civToTalkTo = null;
    }
    public void GoToInteract ( peacefulInteractable pi ) {
        jj = true;
        doorToGo = null;
        civToTalkTo = null;
        toInteract = pi;
        soundPlayer.PlayFromResources( "interact" );
    }
    /// <summary>
    /// Clears every target and the path. The walk does not resume until there is a new click or
    /// target.
    /// </summary>
    public void Stop () {
        jj = false;
        doorToGo = null;
        toInteract = null;
        civToTalkTo = null;
        currentPath = null;
        pd.running = false;
        currentTarg = Vector2.zero;
    }
}
