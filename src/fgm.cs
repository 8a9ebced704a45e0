using System.Collections;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

using UnityEngine.UI;
using UnityEngine.SceneManagement;

#pragma warning disable CS0618

// fgm = flam game master
public class fgm : MonoBehaviour, NotifyOnSceneLoad
{
    public static fgm inst;

    public static readonly bool DEMO = false;
    
    public static readonly bool ALLOW_REPLAYS = true;

    public static string Scenemanager { get; private set; }

    public void FlashActive(GameObject g, float timeBetweenToggles, int num)
    {
        StartCoroutine(FlashRoutine(g, timeBetweenToggles, num));
    }

    IEnumerator FlashRoutine(GameObject g, float timeBetweenToggles, int num)
    {
        for (int i = 0; i < num; i++)
        {
            g.SetActive(false);
            yield return new WaitForSeconds(timeBetweenToggles);
            g.SetActive(true);
            yield return new WaitForSeconds(timeBetweenToggles);
            if (!g.activeSelf) break;
        }
    }

    public void FlashWithTransform(GameObject g, float timeBetweenToggles, int num)
    {
        StartCoroutine(TransformFlashRoutine(g, timeBetweenToggles, num));
    }

    IEnumerator TransformFlashRoutine(GameObject g, float timeBetweenToggles, int num)
    {
        Vector3 v = g.transform.localScale;
        for (int i = 0; i < num; i++)
        {
            g.transform.localScale = Vector3.zero;
            yield return new WaitForSeconds(timeBetweenToggles);
            g.transform.localScale = v;
            yield return new WaitForSeconds(timeBetweenToggles);
        }
    }

    public static bool cutscene = false;

    public static bool Cutscene()
    {
        return fgm.cutscene || shortScreen.Active() || SceneIsCutscene.Active();
    }

    public static bool GetPref(string pref)
    {
        return PlayerPrefs.GetInt (pref) == 1;
    }
    public static void SetPref(string pref, bool b)
    {
        int f = 0;
        if (b)
            f = 1;

        PlayerPrefs.SetInt(pref, f);
        PlayerPrefs.Save();
    }

    public static int timeSec = 0;
    public static int timeMin = 0;
    public static int timeHr = 0;

    public gameSave currentSave = null;
    public flamChallenge currentChallenge = null;
    public bool returnToChallenge = false;

    private mapState currentMapState;
    private caravan currentCaravan;
    private string[,] levelUpCSV;

    private bool loadedSave = false;

    public bool noMusic = false;

    public bool justWon = false;

    public bool SAVE_QUEUED = false;
    public bool SAVE_COPY_QUEUED = false;

    private string currentlyVisiting2 = "";//used to keep track of previous visiting in check
    public string prevVisiting = "";
    public static string currentlyVisiting = "";

	public static bool RUN_CAMERA_FIX = true;

    public bool loadDebugSave = true;
    public string tryLoadSavename = "";

    private static int pressWaitTimer = 0;

    private static List<battleEquipable> battleRewards;

    public static bool RUN_CAMERA_RENDERTEXTURE_CHECK = false;

    public static float base_fixed_deltaTime = 0f;

    private static int[] roundStartPoints = null;

    public static bool IsWaitingForPress() {
        return pressWaitTimer > 0;
    }
    public static void WaitForPress(bool waiting) {
        if (waiting) {
            pressWaitTimer = 4;
        } else {
            pressWaitTimer = 0;
        }
    }
    public static void FixParentingOnObject(MonoBehaviour mb) {
        if (NetGamesMap.inst != null) { //netgames
            mb.transform.parent = NetGamesMap.inst.transform;
        } else if (mapInfo.inst != null) { //normal
            mb.transform.parent = mapInfo.inst.transform;
        }
    }

    public static void RecreateFGM() {
        if (partyMenu.inst != null) {
            partyMenu.inst.StopAllCoroutines();
            Destroy(partyMenu.inst.transform.parent.gameObject);
        }
        
        Cleanup.Do();
    }
    public void RecreatePartyMenu()
    {
        if (partyMenu.inst != null) {
            partyMenu.inst.StopAllCoroutines();
            Destroy(partyMenu.inst.transform.parent.gameObject);
        }

        GameObject partyMenuGO = tools.CreateFromResources("Party Menu");
        partyMenu.inst = partyMenuGO.GetComponentInChildren<partyMenu>();
        lastCreatedPartyMenu = partyMenuGO;
    }

    public static bool InBattle()
    {
        bool inBattle = manager.inst != null && player.inst != null && totalUI.inst != null;
        return inBattle;
    }

    public static bool MenuIsOpen()
    {
        bool open = systemMenu.active || partyMenu.enabled || TotemMenu.active || OptionsMenu.active || FeedbackMenu.active || DreamMenu.active || allyGetNotifier.CurrentlyActive();
        return open;
    }

    public static bool CutsceneOrMenu()
    {
        bool blocked = MenuIsOpen() || Cutscene() || loadingScreen.isLoading || (cutsceneActionReader.current != null && cutsceneActionReader.current.isActiveAndEnabled && cutsceneActionReader.current.stopGameplay);
        return blocked;
    }

    bool awaked = false;
    void Awake()
    {
        MultiplayerCosts.Initialize();

        SAVE_COPY_QUEUED = true;
        DoAwake();
    }
    public void DoAwake() {
        if (awaked) {
            return;
        }
        awaked = true;

        var titleMenu = FindObjectsOfType<TitleMenu>();
        if (titleMenu != null && titleMenu.Length > 0)
        {
            loadDebugSave = false;
        }

        StartCoroutine(Analytics.CreateID());

        AudioListener.volume = GetMasterVolume();

        Input.simulateMouseWithTouches = true;

        skit.list = new skit[100];
        skit.numSkitsAvailable = 0;
        skit.currentSkit = 0;

        Application.targetFrameRate = 60;

        pressWaitTimer = 0;

        noMusic = PlayerPrefs.GetInt("noMusic", 0) == 1;
        
        if (inst == null || inst == this || inst.gameObject == null || !inst.gameObject.activeSelf)
        {
            inst = this;
            base_fixed_deltaTime = Time.fixedDeltaTime;
            characterManager.inst = GetComponentInChildren<characterManager>();
            transform.position = Vector3.zero;

            noMusic = false;
            PlayerPrefs.SetInt("noMusic", 0);
            RecreatePartyMenu();
        }
        else
        {
            Destroy(gameObject);
            return;
        }

        DontDestroyOnLoad(gameObject);

        LoadNecessaryCSVs();

        LoadDefaultSave();
    }

    void Start()
    {
        Application.targetFrameRate = 60;

        RunCameraFix();
        if (fps.inst == null) {
            GameObject go = Instantiate (Resources.Load("fps")) as UnityEngine.GameObject;
            go.transform.parent = transform;
        }
        if (inst == this) {

            CallAwakes();
        }

        loadingScreen.AddRecipient(this);

        roundStartPoints = new int[4] { GetCaravan().silver, GetCaravan().blood, GetCaravan().light, GetCaravan().shadow };

        var saveToLoadAndPlay = PlayerPrefs.GetString("LOAD_AND_PLAY_SAVE", "");
        var locationOverride = PlayerPrefs.GetString("LOAD_AND_PLAY_OVERRIDE_LOCATION", "");
        if (!saveToLoadAndPlay.Equals(""))
        {
            PlayerPrefs.SetString("LOAD_AND_PLAY_SAVE", "");
            if (!saveToLoadAndPlay.Contains(".flam"))
            {
                saveToLoadAndPlay += ".flam";
            }
            var gs = gameSaveLoader.Load(saveToLoadAndPlay);
            if (gs != null)
            {
                StartCoroutine(LoadSaveInFrames(gs, 2, true, true, locationOverride));
            }
            else
            {
                Debug.Log("Could not find save " + saveToLoadAndPlay);
            }
        }
    }

    void CallAwakes() {
        spriteRef spref = GetComponentInChildren<spriteRef>();
        spref.Awake();
    }

    public void LoadDefaultSave()
    {
        if (loadedSave) return;

        loadedSave = true;
        if (loadDebugSave)
        {
            if (tryLoadSavename.Length > 2) {
                gameSave[] saves = gameSaveLoader.AllSaves();
                for (int i = 0; i < saves.Length; i++) {
                    if (saves[i].GetFullName().Equals(tryLoadSavename)) {
                        LoadSave(saves[i], false);
                        break;
                    }
                }
            }
            else {
                LoadSave(gameSaveLoader.LoadFromResources("saves/DEBUG"), false);
            }
        }
        else
        {
            LoadSave(new gameSave(true, "FlamDev"), false);
        }

        flamChallenge fc = new flamChallenge("debugChallenge");
        fc.mapName = "Nochwood";
        LoadChallenge(fc);
    }

    public static abilityPrefabs GetResourcesAbilityPrefabs()
    {
        return (Resources.Load("fgm") as UnityEngine.GameObject).GetComponent<abilityPrefabs>(); 
    }

    private GameObject lastCreatedPartyMenu;

    public bool DoubClick()
    {
        return FInput.GetMouseButtonDown(0) && clickTimer <= 0.25f && clickTimer != 0;
    }
    public static bool DoubleClick()
    {
        if (fgm.inst == null) return false;
        return fgm.inst.DoubClick();
    }

    float clickTimer = 0;
    float secCounter = 0;
    // Update is called once per frame
    void Update()
    {
        Physics2D.autoSyncTransforms = false; //doing it manually works better
        //so the thing about autosyncing with lateupdate is that the player will be n-1 positioned when the playercontrol checks mouse down.
        //and if playercontrol does it, the character's position hasn't been updated yet, so i have to sync at start update, which is mindblowing
        if (menuMouseOver.GetCurrent () != null && (menuMouseOver.GetCurrent() as MonoBehaviour).isActiveAndEnabled) {
            menuMouseOver.ResetCurrent();
        }

        if (FInput.GetButton("Win")) {
            if (Input.GetKey(KeyCode.Alpha9)) {
                Time.timeScale = 10f;
            }
            else {
                if (Tooltip.ShowingImportantTip()) {
                    Time.timeScale = 0f;
                }
                else {
                    Time.timeScale = 1f;
                }
            }

            if (Input.GetKey(KeyCode.Minus) && Input.GetKeyDown(KeyCode.Equals) ) {
                tools.OpenInFileExplorer(Application.persistentDataPath);
            }

            if (Input.GetKey(KeyCode.Backslash) && Input.GetKeyDown(KeyCode.Equals) ) {
                if (LoggerHeatmap.inst == null) {
                    tools.CreateFromResources("LoggerHeatmap");
                }
                else {
                    LoggerHeatmap.inst.holder.SetActive( !LoggerHeatmap.inst.holder.activeSelf );
                }
            }
        }
        if (manager.inst == null) 
        {
            Physics.autoSimulation = true;

        }

        if (RUN_CAMERA_RENDERTEXTURE_CHECK) {
            RunCameraRenderTextureCheck();
            RUN_CAMERA_RENDERTEXTURE_CHECK = false;
        }

        if (partyMenu.inst == null) {
            if (lastCreatedPartyMenu != null) {
                partyMenu.inst = lastCreatedPartyMenu.GetComponentInChildren<partyMenu>();
                if (partyMenu.inst == null) {
                    Destroy(lastCreatedPartyMenu);
                }
            }

            if (partyMenu.inst == null) {
                RecreatePartyMenu();
            }
        }
        pressWaitTimer--;
        if (toSkip != cutsceneActionReader.currentAction) {
            toSkip = null;
            SKIP_CURRENT_SCENE = false;
        }
        if (pressWaitTimer < 0) {
            pressWaitTimer = 0;
        }

        if (currentSave != null && worldMapAvatar.inst != null)
        {
            worldMapNode lastLoc = worldMapAvatar.inst.host;
            if (lastLoc as mapLocation != null)
            {
                currentSave.lastLoc = (lastLoc as mapLocation).name;
                currentSave.lastLocName = (lastLoc as mapLocation).nameOnMap;
            }

            currentSave.percent = Mathf.CeilToInt(((float)mapLocation.numComplete / (float)(mapLocation.numLocations)) * 100f);
        }

        secCounter += Time.deltaTime;
        while (secCounter > 1)
        {
            secCounter -= 1f;
            timeSec++;
            while (timeSec >= 60)
            {
                timeSec -= 60;
                timeMin++;
            }
            while (timeMin >= 60)
            {
                timeMin -= 60;
                timeHr++;
            }
        }
        if (currentSave != null)
        {
            currentSave.timeSec = timeSec;
            currentSave.timeMin = timeMin;
            currentSave.timeHr = timeHr;
        }
        if (currentSave != null)
        {
            clickTimer += Time.deltaTime;
        }
        if (FInput.GetMouseButtonDown(0) && clickTimer > 0.25f)
        {
            clickTimer = 0;
        }

        if (FInput.GetButton("Win") && FInput.GetButtonDown("M"))
        {
            noMusic = !noMusic;

            int p = 0;
            if (noMusic) p = 1;
            PlayerPrefs.SetInt("noMusic", p);
            PlayerPrefs.Save();
        }

        if (FInput.GetButton("Win") && Input.GetKey(KeyCode.Alpha5) && Input.GetKey(KeyCode.Space) && !loadingScreen.isLoading) {
            loadingScreen.LoadLevel (-1, "DebugScreen", 0, true, false);
        }

        if (FInput.GetButton("Win") && Input.GetKeyDown(KeyCode.S))
        {
            soundPlayer.PlayFromResources("sounds/Promotion Get!");
            gameSaveLoader.Save(fgm.inst.currentSave, fgm.inst.currentSave.saveName + "_b_" + SDate() + "_" + STime());
            timeSinceSaveCopy = 5f;
        }

        timeSinceSaveCopy -= Time.deltaTime;
    }

    /// <summary>
    /// Data to append to title and description text for feedback forms.
    /// </summary>
    public static string InfoToAppendInFeedback()
    {
        string extra = "";
#if !BAD_CODE
        extra = "DEMO - ";
#endif
        return extra + SceneManager.GetActiveScene().name;
    }

    static string SDate() {
        return System.DateTime.Now.Month.ToString() + "-" + System.DateTime.Now.Day.ToString() + "-" + System.DateTime.Now.Year.ToString();
    }
    static string STime() {
        return System.DateTime.Now.Hour.ToString() + "-" + System.DateTime.Now.Minute.ToString() + "-" + System.DateTime.Now.Second.ToString();
    }

    static float timeSinceSaveCopy = 0;

    void LateUpdate()
    {
        if (currentlyVisiting != currentlyVisiting2)
        {
            prevVisiting = currentlyVisiting2;
        }
        currentlyVisiting2 = currentlyVisiting;//used to keep track of previous visiting in check
    }

    void OnGUI()
    {
        if (noMusic)
        {
            GUI.Label(new Rect(8, 4, 256, 64), "Music disabled via debug command `+m");
        }
        if (timeSinceSaveCopy > 0) {
            GUI.Label(new Rect(8, 50, 256, 64), "Save copied to new file!");
        }
    }

    private void Refresh()
    {
        if (currentSave != null)
        {
            currentMapState = currentSave.forestState;
            currentCaravan = currentSave.saveCaravan;
            currentlyVisiting = currentSave.lastLoc;

            timeSec = currentSave.timeSec;
            timeMin = currentSave.timeMin;
            timeHr = currentSave.timeHr;
        }
    }

    static void AddUnlockableTotems() {
        gameSave gs = inst.currentSave;
        gs.AddFact("totemUnlockable_surge");
        gs.AddFact("totemUnlockable_fortify");
        gs.AddFact("totemUnlockable_spire");
        gs.AddFact("totemUnlockable_restoration");
        gs.AddFact("totemUnlockable_shade");
        gs.AddFact("totemUnlockable_twilight");
        gs.AddFact("totemUnlockable_shockwave");
    }
    IEnumerator LoadSaveInFrames(gameSave gs, int frames = 2, bool PLAY = false, bool GO_FAST = false, string override_location = "") {
        for (int i = 0; i < frames; i++) {
            yield return 1;
        }

        LoadSave(gs, PLAY, GO_FAST, override_location);
    }
    public static void LoadSave(gameSave gs, bool PLAY = false, bool GO_FAST = false, string override_location = "")
    {
        fgm.inst.currentSave = gs;
        inst.Refresh();

        if (gs != null)
            fgm.AddUnlockableTotems();

        if (PLAY && gs != null)
        {
            string scene = string.Empty;
            if (CurrentSave().toIntro)
            {
                if (DEMO)
                {
                    scene = "PreTutorialChoice";
                }
                else
                {
                    if (GetPref("ShowcaseMode"))
                    {
                        scene = "ShowcaseCinematicChoice";

                    }
                    else
                    {
                        scene = "developmentNotice";
                    }
                }
            }
            else
            {
                scene = "abbolMap";
                currentlyVisiting = override_location;
            }
            if (!GO_FAST)
                loadingScreen.LoadLevel(-1, scene, 0, false, false);
            else {
                cutscene = false;
                SceneManager.LoadScene(scene);
            }
        }        
    }

    public static void LoadChallenge(flamChallenge gs)
    {
        fgm.inst.currentChallenge = gs;
    }

    public static int AverageLevel() {
        if (inst == null || inst.currentSave == null) return 10;
        if (inst.currentSave.saveCaravan.party.Length == 0) return 10;

        int a = 0;
        foreach (partyMember pm in inst.currentSave.saveCaravan.party) {
            a += pm.level;
        }
        a = Mathf.RoundToInt(a / (float)(inst.currentSave.saveCaravan.party.Length));
        return a;
    }

    public static partyMember[] GetParty()
    {
        if (inst == null || inst.currentSave == null || inst.currentSave.saveCaravan == null) return null;
        if (!inst.loadedSave) inst.LoadDefaultSave();
        return inst.currentSave.saveCaravan.party;
    }

    public static battleEquipable[] GetInventory(bool abridge = true)
    {
        if (inst == null || inst.currentSave == null || inst.currentSave.saveCaravan == null) return null;

        inst.currentSave.saveCaravan.FixInventory();
        inst.currentSave.saveCaravan.UnabridgeInventory();

        if (abridge)
        {
            inst.currentSave.saveCaravan.AbridgeInventory();
        }

        return inst.currentSave.saveCaravan.inventory;
    }
    public static caravan GetCaravan()
    {
        if (inst == null || inst.currentSave == null || inst.currentSave.saveCaravan == null) return null;
        return inst.currentSave.saveCaravan;
    }
    public static gameSave CurrentSave() {
        if (inst == null) {
            if (backup_save == null) {
                backup_save = new gameSave(true, "backup");
            }
            return backup_save;
        }
        return inst.currentSave;
    }
    static gameSave backup_save;

    public void LoadNecessaryCSVs()
    {
        string csv = (Resources.Load("excel/levelValues") as TextAsset).text;
        this.levelUpCSV = csvReader.SplitCsvGrid(csv);

        numJobArrays = 0;
        jobArrays = new jobArray[100];
        rank0s = new List<fjob>();
        rank1s = new List<fjob>();
        rank2s = new List<fjob>();

        foreach (fjob fj in System.Enum.GetValues(typeof(fjob)))
        {
            jobArrays[numJobArrays] = new jobArray();
            jobArrays[numJobArrays].jobType = fj;
            jobArrays[numJobArrays].levelUpValues = fgm.NumArrayForClass(fj);
            string[,] ar = fgm.StringArrayForClass(fj);

            jobArrays[numJobArrays].fullStringArray = ar;
            jobArrays[numJobArrays].rank = parseHelper.ParseInt(jobArrays[numJobArrays].fullStringArray[1, 0]);

            jobArrays[numJobArrays].ability0 = ar[2, 0];
            jobArrays[numJobArrays].ability1 = ar[3, 0];
            string stag = ar[4, 0];
            if (stag == null) { stag = string.Empty; }
            List<string> tags = new List<string>(stag.Split('/'));
            jobArrays[numJobArrays].skinShowing = tags.Contains("skin");

            jobArrays[numJobArrays].mp_deny = tags.Contains("mp_deny");
            jobArrays[numJobArrays].mp_hide = tags.Contains("mp_hide");

            for (int i = 0; i < tags.Count; i++)
            {
                if (tags[i].Contains(":")) {
                    string[] split = tags[i].Split(':');
                    if (split[0].Equals("mob"))
                    {
                        jobArrays[numJobArrays].mob = split[1];

                    }
                }
            }

            switch (jobArrays[numJobArrays].rank)
            {
                case 0:
                    rank0s.Add(fj);
                    break;
                case 1:
                    rank1s.Add(fj);
                    break;
                case 2:
                    rank2s.Add(fj);
                    break;
            }


            numJobArrays++;
        }
    }

    static int numJobArrays = 0;

    public class jobArray
    {
        public fjob jobType = fjob.NONE;
        public string ability0;
        public string ability1;
        public int[,] levelUpValues;
        public string[,] fullStringArray;
        public int rank = -1;
        public bool skinShowing = false;

        public bool mp_deny = false;
        public bool mp_hide = false;
        public string mob;
    }
    static jobArray[] jobArrays;

    public static jobArray[] GetJobArraysRaw()
    {
        return jobArrays;
    }

    public static List<fjob> rank0s;
    public static List<fjob> rank1s;
    public static List<fjob> rank2s;

    public static bool GetMP_Hide(fjob jobType)
    {
        foreach (jobArray ja in jobArrays)
        {
            if (ja.jobType == jobType)
            {
                return ja.mp_hide;
            }
        }

        return false;
    }

    public static bool GetMP_Deny(fjob jobType)
    {
        foreach (jobArray ja in jobArrays)
        {
            if (ja.jobType == jobType)
            {
                return ja.mp_deny;
            }
        }

        return false;
    }

    public static string GetMobName(fjob jobType)
    {
        foreach (jobArray ja in jobArrays)
        {
            if (ja.jobType == jobType)
            {
                return ja.mob;
            }
        }

        return string.Empty;
    }

    public static bool GetSkinShowing(fjob jobType)
    {
        foreach (jobArray ja in jobArrays)
        {
            if (ja.jobType == jobType)
            {
                return ja.skinShowing;
            }
        }

        return false;
    }

    public static ability GetAbility0(fjob jobType)
    {
        foreach (jobArray ja in jobArrays)
        {
            if (ja.jobType == jobType)
            {
                return ability.GetAbility(ja.ability0);
            }
        }

        return null;
    }

    public static ability GetAbility1(fjob jobType)
    {
        foreach (jobArray ja in jobArrays)
        {
            if (ja.jobType == jobType)
            {
                return ability.GetAbility(ja.ability1);
            }
        }

        return null;
    }

    public static int[,] GetJobArray (fjob jobType)
    {
        foreach (jobArray ja in jobArrays)
        {
            if (ja.jobType == jobType)
            {
                return ja.levelUpValues;
            }
        }

        return null;
    }
    public static string[,] GetJobStringArray(fjob jobType)
    {
        foreach (jobArray ja in jobArrays)
        {
            if (ja.jobType == jobType)
            {
                return ja.fullStringArray;
            }
        }

        return null;
    }
    public static int GetJobRank(fjob jobType)
    {
        foreach (jobArray ja in jobArrays)
        {
            if (ja.jobType == jobType)
            {
                return ja.rank;
            }
        }

        return -1;
    }

    public static string[,] GetLevelUpValues()
    {
        if (inst == null) return null;
        return inst.levelUpCSV;
    }

    public static int[,] NumArrayForClass(fjob jobType)
    {
        string[,] array = GetLevelUpValues();

        int rowIdx = -1;
        int colIdx = -1;
        for (int i = 0; i < array.GetLength(1); i++)//for every row
        {
            for (int j = 0; j < array.GetLength(0); j++)
            {
                if (array[j, i] != null && array[j, i].Equals(jobType.ToString()) && array[j, i + 1].Contains("HP"))
                {
                    rowIdx = j;
                    colIdx = i;
                }
            }
        }

        if (rowIdx == -1 || colIdx == -1) {
            return new int[5, 6];
        }

        int[,] returnArray = new int[5, 6];
        for (int aa = 0; aa < returnArray.GetLength(1); aa++)
        {
            for (int bb = 0; bb < 5; bb++)
            {
                returnArray[bb, aa] = parseHelper.ParseInt(array[rowIdx + bb, colIdx + 2 + aa]);
            }
        }
        return returnArray;
    }
    public static string[,] StringArrayForClass(fjob jobType)
    {
        string[,] array = GetLevelUpValues();

        int rowIdx = -1;
        int colIdx = -1;

        for (int i = 0; i < array.GetLength(1); i++)//for every row
        {
            for (int j = 0; j < array.GetLength(0); j++)
            {
                if (array[j, i] != null && array[j, i].Equals(jobType.ToString()) && array[j, i + 1].Contains("HP"))
                {
                    rowIdx = j;
                    colIdx = i;
                    break;
                }
            }
            if (rowIdx != -1 && colIdx != -1) break;
        }

        if (rowIdx == -1 || colIdx == -1) {
            return new string[5, 6];
        }

        string[,] returnArray = new string[5, 10];
        for (int aa = 0; aa < returnArray.GetLength(1); aa++)
        {
            for (int bb = 0; bb < 5; bb++)
            {
                returnArray[bb, aa] = array[rowIdx + bb, colIdx + aa];
            }
        }
        return returnArray;
    }

    public static bool Peaceful()
    {
        return manager.inst == null;
    }

    public static bool IsMultiplayer()
    {
        return false;
    }

    public static void AddBattleReward(battleEquipable be) {
        if (battleRewards == null) {
            battleRewards = new List<battleEquipable>();
        }
        battleRewards.Add(be);
    }

    public static void ClearBattleReward()
    {
        if (battleRewards == null) {
            battleRewards = new List<battleEquipable>();
        }
        battleRewards.Clear();
    }

    public static void RevertPoints() {
        if (roundStartPoints == null || roundStartPoints.Length < 4) return;

        GetCaravan().silver = roundStartPoints[0];
        GetCaravan().blood = roundStartPoints[1];
        GetCaravan().light = roundStartPoints[2];
        GetCaravan().shadow = roundStartPoints[3];
    }

    public static void EarnBattleRewards()
    {
        if (battleRewards == null)
        {
            return;
        }

        for (int i = 0; i < battleRewards.Count; i++)
        {
            battleEquipable be = battleRewards[i];
            if (be != null)
            {
                GetCaravan().AddItem(be);
            }
        }
        battleRewards.Clear();
    }

    public static bool AllowControlOfAllUnits()
    {
        return false;
    }

    public void OnSceneLoad()
    {
        gameStateIndex.ResetAll();

        if (battleRewards == null)
        {
            battleRewards = new List<battleEquipable>();
        }
        battleRewards.Clear();

        roundStartPoints = new int[4] { GetCaravan().silver, GetCaravan().blood, GetCaravan().light, GetCaravan().shadow };

        RecreatePartyMenu();

        RunCameraFix();

        SAVE_COPY_QUEUED = true;
    }

    static void RunCameraFix() {
        if (RUN_CAMERA_FIX) {
            Camera[] cams = (Camera[])Resources.FindObjectsOfTypeAll(typeof(Camera));
            foreach (Camera c in cams)
            {
                if (c != Camera.main && !c.name.ToLower().Contains("highlight") && !c.name.ToLower().Contains("overlay") && c.clearFlags == CameraClearFlags.Depth) {
                    c.clearFlags = CameraClearFlags.Nothing;
                }
                c.useOcclusionCulling = false;
                c.allowHDR = false;
                c.allowMSAA = false;

                if (FullRenderTexture.Active()) {
                    if( c.targetTexture == null ) {
                        c.targetTexture = FullRenderTexture.currentTexture;
                    }
                }
                else {
                    if (c.targetTexture == FullRenderTexture.currentTexture) {
                        c.targetTexture = null;
                    }
                }
            }
        }
    }

    static void RunCameraRenderTextureCheck() {
        RUN_CAMERA_RENDERTEXTURE_CHECK = false;
        Camera[] cams = (Camera[])Resources.FindObjectsOfTypeAll(typeof(Camera));
        foreach (Camera c in cams)
        {
            if (FullRenderTexture.Active()) {
                if( c.targetTexture == null ) {
                    c.targetTexture = FullRenderTexture.currentTexture;
                }
            }
            else {
                if( c.targetTexture == FullRenderTexture.currentTexture ) {
                    c.targetTexture = null;
                }
            }
        }
    }

    public static float GetMasterVolume() {
        return PlayerPrefs.GetFloat("Volume_Master", 1f);
    }

    private static cutsceneActionReader.action toSkip = null;
    private static bool SKIP_CURRENT_SCENE = false;

    public static bool SkipButtonHeld() {
        return FInput.GetButton("Skip Scene");
    }

    public static bool CutsceneKeyDown()
    {
        if (Input.anyKeyDown && !FInput.GetButtonDown("Skip Scene")) return true;
        if (SKIP_CURRENT_SCENE) return true;
        return false;
    }

    public static void SkipScene() {
        SKIP_CURRENT_SCENE = true;
        toSkip = cutsceneActionReader.currentAction;
    }

    public static bool SkipSceneOrdered() {
        bool ret = SKIP_CURRENT_SCENE;
        return ret;
    }

    public static string SaveCurrent()
    {
        inst.currentSave.toIntro = false;
        inst.currentSave.unsavedChanges = false;

        string saveName = inst.currentSave.GetFullName();

        gameSaveLoader.Save(inst.currentSave, saveName);

        return saveName;
    }

    public static bool CanSaveCopy() {
        return inst.SAVE_COPY_QUEUED && inst.currentSave.toIntro == false;
    }

    public static string SaveCurrentAsCopy() {
        inst.currentSave.toIntro = false;
        inst.SAVE_COPY_QUEUED = false;
        int baseCopy = inst.currentSave.copy_count;
        for (int i = 0; i < 2000; i++) {
            string fullName = inst.currentSave.saveName + "_" + baseCopy.ToString("000");

            bool save_exists = gameSaveLoader.Exists(fullName);
            if (!save_exists) {

                inst.currentSave.copy_count = baseCopy;

                int oldIndex = inst.currentSave.copy_index;
                bool oldIsCopy = inst.currentSave.isCopy;
                inst.currentSave.copy_index = baseCopy;
                inst.currentSave.isCopy = true;
                gameSaveLoader.Save(inst.currentSave, fullName);
                inst.currentSave.copy_index = oldIndex;
                inst.currentSave.isCopy = oldIsCopy;

                return fullName;
            }

            baseCopy++;
        }

        return string.Empty;
    }
}
#pragma warning restore CS0618
