using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Threading.Tasks;
using System;
using GooglePlayGames.BasicApi;
using GooglePlayGames;
using Firebase;
using Firebase.Auth;
using Firebase.Database;
using Firebase.Unity.Editor;
using System.Linq;

/// <summary>
/// The protected constructor means outside code cannot create instances with new; the one instance
/// is reached through the Singleton base.
/// </summary>
public class FirebaseManager : Singleton<FirebaseManager> {
    #region VARIABLE
    /// <summary>
    /// Stays UnavailableOther until CheckAndFixDependenciesAsync reports, and the sign-in chain
    /// only continues when it becomes Available.
    /// </summary>
    private Firebase.DependencyStatus dependencyStatus = Firebase.DependencyStatus.UnavailableOther;

    /// <summary>
    /// Null until the player's record has been read; StartInit does nothing once it is set, and
    /// most data methods below dereference it, so they must not run before loading finishes.
    /// </summary>
    public UserData mUserData = null;

    /// <summary>
    /// Parsed once from Resources by LoadSkinAchieve, together with priceList.
    /// </summary>
    public JSONObject skinAchieveList = null;
    public JSONObject priceList = null;
    /// <summary>
    /// Filled by SortRankingJsonList: this one ordered by score, numRankSortList by number, both
    /// descending; GetMyScoreRank and GetMyNumberRank search them.
    /// </summary>
    public List<JSONObject> rankSortList = new List<JSONObject>();
    public List<JSONObject> numRankSortList = new List<JSONObject>();

    /// <summary>
    /// Set true after a skin unlock written to the server; nothing in this class sets it back to
    /// false.
    /// </summary>
    public bool isNewSkin = false;
    public DateTime offDateTime;
    /// <summary>
    /// Cleared on every pause and set when ads are reloaded on resume, so each resume reloads them
    /// at most once.
    /// </summary>
    public bool isCallAds = false;
    #endregion

    #region CHILD_NODE
    /// <summary>
    /// Child keys under each player's node; renaming one changes which database field is read or
    /// written.
    /// </summary>
    public const string G_ID = "googleID";
    public const string G_TOKEN = "googleToken";
    public const string G_NAME = "googleName";
    public const string G_EMAIL = "googleEmail";

    public const string CROSSSCORE = "score";
    public const string CROSSSINGLESCORE = "singlescore";

    public const string CROSSNUMBER = "number";
    public const string CROSSSINGLENUMBER = "singlenumber";

    public const string CROSSITEM = "item";

    public const string CROSSSKIN = "skin";

    public const string CROSSCOUNTRY = "country";
    public const string CROSSCOUNTRYCODE = "countrycode";
    public const string CROSSLANGUAGE = "languagecode";

    /// <summary>
    /// Rank admission ticket count; new players start at 5, and AddRankAdmissionTicket caps it at
    /// 5.
    /// </summary>
    public const string CROSSKEY = "key";

    public const string CROSSCARLENDARINFO = "carlendarInfo";

    public const string CROSSINUSESKIN = "inuseskin";
    public const string CROSSISADBLOCK = "isAdBlock";

    /// <summary>
    /// Holds the ticket refill time as a DateTime string in the current culture's format.
    /// </summary>
    public const string CROSSTICKETDATETIME = "ticketDatetime";
    public const string CROSSADPLAYCOUNT = "adPlay";

    public const string CROSSUSEDITEMCOUNT = "useditemCount";

    public const string CROSSRANKGAMEPLAYCOUNT = "rankgameplay";

    public const string CROSSSOUNDMUTE = "mute";


    public const string CROSSEXPECTNUMBER = "expect";

    /// <summary>
    /// PlayerPrefs key read by SetUserDatabase; a missing key reads as 0 and selects the path that
    /// builds UserData straight from the server JSON.
    /// </summary>
    public const string CROSSFIRSTLOGIN = "first";


    /// <summary>
    /// Both replay fields hold raw JSON from BoardCellManager.resultReplayJson and start as empty
    /// strings on registration.
    /// </summary>
    public const string CROSSREPLAY = "replay";
    public const string CROSSNUMBERREPLAY = "replayNumber";
    #endregion

    /// <summary>
    /// Copied from the Play Games user by GPGSLogin; gId is the key of the player's node, so every
    /// per-user database path here depends on it being set.
    /// </summary>
    public string gEmail = null;
    string gName = null;
    string gId = null;
    string gToken = null;

    /// <summary>
    /// Filled by the Android callbacks before sign-in starts and written into the record on first
    /// registration.
    /// </summary>
    public string uCountry = null;
    public string uCountryCode = null;
    public string uLanguageCode = null;

    /// <summary>
    /// Each method reassigns this to its own path before writing, so its value is whatever path was
    /// set most recently.
    /// </summary>
    private Firebase.Database.DatabaseReference mDatabaseRef;
    public Firebase.Database.DatabaseReference userDatabaseRef;

    protected Firebase.Auth.FirebaseAuth auth;
    protected Dictionary<string, Firebase.Auth.FirebaseUser> userByAuth = new Dictionary<string, Firebase.Auth.FirebaseUser>();
    private Firebase.AppOptions otherAuthOptions = new Firebase.AppOptions();
    private Firebase.Auth.FirebaseAuth otherAuth;
    private bool fetchingToken = false;

    protected FirebaseManager() { }

    #region BACKKEY
    /// <summary>
    /// Counts Escape presses in the main scene while no view is open; the second press quits.
    /// </summary>
    [HideInInspector]
    public int backKeyClick = 0;
    #endregion

    #region LOCALIZE VARIABLE
    /// <summary>
    /// Each flag is set by its Android callback; LocalStart waits until all three are true.
    /// </summary>
    bool isCountryReceived = false;
    bool isCountryCodeReceived = false;
    bool isLanguageCodeReceived = false;
    #endregion

    #region AWAKE / DEFAULT_DB
    /// <summary>
    /// Forces a 720x1280 fullscreen resolution, sends the three locale requests whose answers
    /// arrive later through the SetUser* methods, loads the JSON tables, and keeps this object
    /// alive through scene loads.
    /// </summary>
    private void Awake() {
        Screen.SetResolution(720, 1280, true);

        CallJavaPlugin();

        LoadSkinAchieve();

        DontDestroyOnLoad(this.gameObject);
    }

    private void LoadSkinAchieve() {
        // The null check makes repeated calls cheap; both text files must exist under a Resources
        // folder, since a missing one leaves the cast result null and the .text access throws.
        if (skinAchieveList == null) {
            var jRoot = Resources.Load("TextFile/skinAchieve", typeof(TextAsset)) as TextAsset;
            skinAchieveList = new JSONObject(jRoot.text);

            var pRoot = Resources.Load("TextFile/price", typeof(TextAsset)) as TextAsset;
            priceList = new JSONObject(pRoot.text);
        }
    }

    /// <summary>
    /// Wipes every PlayerPrefs key, including the mute, expect and first-login values, and deletes
    /// system.sdt from the persistent data folder; File.Delete does not throw when that file is
    /// absent.
    /// </summary>
    public void Tok2Delete() {
        PlayerPrefs.DeleteAll();

        string filePath = Application.persistentDataPath + "/system.sdt";
        System.IO.File.Delete(filePath);
    }
    #endregion

    #region GOOGLE_LOGIN
    /// <summary>
    /// Start only launches LocalStart, because the locale answers can only be awaited from a
    /// coroutine.
    /// </summary>
    void Start() {
        this.StartCoroutine(LocalStart());
    }

    /// <summary>
    /// Branches are checked top to bottom and only the first match acts, so the order sets which
    /// view Escape closes first.
    /// </summary>
    private void Update() {
        if (Input.GetKeyUp(KeyCode.Escape)) {
            Scene mainScene = SceneManager.GetActiveScene();
            //Main
            if (mainScene.name.Equals("MainScene")) {
                //Replay
                if (MonoSingletonBase<MainUIManager>.Instance.replayPref != null) {
                    // While a replay is showing in the main scene, Escape is ignored and
                    // backKeyClick stays unchanged.
                    if (MonoSingletonBase<MainUIManager>.Instance.replayPref.gameObject.activeSelf) {
                        return;
                    }
                }
                //MainPopup
                if (MonoSingletonBase<MainUIManager>.Instance.viewObjArr[1].activeSelf ||
                    MonoSingletonBase<MainUIManager>.Instance.viewObjArr[2].activeSelf) {
                    // Views 1 and 2 of viewObjArr lead back to the main view; view 3 leads back to
                    // the options view.
                    MonoSingletonBase<MainUIManager>.Instance.MainViewOpen();
                } else if (MonoSingletonBase<MainUIManager>.Instance.viewObjArr[3].activeSelf) {
                    MonoSingletonBase<MainUIManager>.Instance.OptionViewOpen();
                }

                //Main
                else if (MonoSingletonBase<MainUIManager>.Instance.rankingObj != null &&
                    MonoSingletonBase<MainUIManager>.Instance.rankingObj.gameObject.activeSelf) {
                    MonoSingletonBase<MainUIManager>.Instance.MainViewOpen();
                } else if (MonoSingletonBase<MainUIManager>.Instance.calrendarPref != null &&
                    MonoSingletonBase<MainUIManager>.Instance.calrendarPref.gameObject.activeSelf) {
                    MonoSingletonBase<MainUIManager>.Instance.MainViewOpen();
                } else if (MonoSingletonBase<MainUIManager>.Instance.skinPref != null &&
                    MonoSingletonBase<MainUIManager>.Instance.skinPref.gameObject.activeSelf) {
                    // The skin view is closed through its own CloseSkinView instead of
                    // MainViewOpen.
                    MonoSingletonBase<MainUIManager>.Instance.skinView.CloseSkinView();
                } else if (MonoSingletonBase<MainUIManager>.Instance.shopPrefObj != null &&
                    MonoSingletonBase<MainUIManager>.Instance.shopPrefObj.gameObject.activeSelf) {
                    MonoSingletonBase<MainUIManager>.Instance.MainViewOpen();
                } else {
                    // No view is open, so the press counts toward quitting. There is no time
                    // limit: one idle press, any number of popup closes, then a second idle press
                    // still quits, because closing main-scene popups never resets the count.
                    backKeyClick++;
                    if (backKeyClick >= 2) {
                        backKeyClick = 0;
                        Application.Quit();
                    }
                }
            } else if (SceneManager.GetActiveScene().name.Equals("GameScene")) {
                // A replay showing in the game scene makes Escape do nothing.
                if (MonoSingletonBase<GameViewController>.Instance.replayObj != null) {
                    if (MonoSingletonBase<GameViewController>.Instance.replayObj.gameObject.activeSelf) {
                        return;
                    }
                }

                // Closing the pause menu also resets the quit count.
                if (MonoSingletonBase<GameViewController>.Instance.pauseView.gameObject.activeSelf) {
                    backKeyClick = 0;
                    MonoSingletonBase<GameViewController>.Instance.pauseView.gameObject.SetActive(false);
                } else if (MonoSingletonBase<GameViewController>.Instance.rankingObj != null &&
                    MonoSingletonBase<GameViewController>.Instance.rankingObj.gameObject.activeSelf) {
                    MonoSingletonBase<GameViewController>.Instance.GoGameView();
                } else if (MonoSingletonBase<GameViewController>.Instance.rankGameOverView.gameObject.activeSelf) {
                    // While the rank game-over view is up, Escape does nothing.
                    return;
                } else {
                    //Pop UP
                    if (MonoSingletonBase<BoardCellManager>.Instance.mUIManager.popupView[0].gameObject.activeSelf) {
                        // popupView[0] of the board's UI manager is checked before any other
                        // game-scene popup.
                        MonoSingletonBase<BoardCellManager>.Instance.mUIManager.popupView[0].gameObject.SetActive(false);
                    } else if (MonoSingletonBase<GameViewController>.Instance.highNumberPopup.activeSelf) {
                        MonoSingletonBase<GameViewController>.Instance.highNumberPopup.SetActive(false);
                    } else if (MonoSingletonBase<GameViewController>.Instance.adsContinueObj.gameObject.activeSelf) {
                        // Dismissing the continue-with-ad offer counts as declining it, so the
                        // single-mode end-of-game check runs before the offer is hidden.
                        MonoSingletonBase<BoardCellManager>.Instance.CheckSingleModeEndGame();
                        MonoSingletonBase<GameViewController>.Instance.adsContinueObj.gameObject.SetActive(false);
                    } else if (MonoSingletonBase<GameViewController>.Instance.calrendarPref != null &&
                        MonoSingletonBase<GameViewController>.Instance.calrendarPref.gameObject.activeSelf) {
                        MonoSingletonBase<GameViewController>.Instance.GoGameView();
                    } else if (MonoSingletonBase<GameViewController>.Instance.shopPrefObj != null &&
                        MonoSingletonBase<GameViewController>.Instance.shopPrefObj.gameObject.activeSelf) {
                        MonoSingletonBase<GameViewController>.Instance.GoGameView();
                    } else if (MonoSingletonBase<GameViewController>.Instance.skinPref != null &&
                        MonoSingletonBase<GameViewController>.Instance.skinPref.gameObject.activeSelf) {
                        MonoSingletonBase<GameViewController>.Instance.GoGameView();
                    } else if (!MonoSingletonBase<GameViewController>.Instance.pauseView.gameObject.activeSelf) {
                        // When nothing else is open, Escape opens the pause menu, so in the game
                        // scene it never quits the app.
                        MonoSingletonBase<GameViewController>.Instance.pauseView.SetActive(true);
                        backKeyClick = 0;
                    }
                }
            }
        }
    }

    #region LocalStart
    /// <summary>
    /// Until every one of the three callbacks has arrived this coroutine keeps yielding; if one
    /// never comes, neither the local load nor sign-in starts.
    /// </summary>
    IEnumerator LocalStart() {
        // The activity answers each locale call with a message, on a later frame.
        while (!isCountryReceived) yield return null;
        while (!isCountryCodeReceived) yield return null;
        while (!isLanguageCodeReceived) yield return null;

        // Offline at startup, only the GameDatabase save is loaded and no sign-in is started from
        // here.
        if (Application.internetReachability == NetworkReachability.NotReachable) {
            GameDatabase.GetInstance().LoadData();
        } else {
            StartInit();
        }
    }

    /// <summary>
    /// Skipped when mUserData already exists. The continuation below is not sent to the main
    /// thread, so GoogleLogin is called from wherever the task continuation runs.
    /// </summary>
    void StartInit() {
        if (mUserData == null) {
            FirebaseApp.CheckAndFixDependenciesAsync().ContinueWith(task => {
                dependencyStatus = task.Result;
                if (dependencyStatus == Firebase.DependencyStatus.Available) {
                    InitializeFirebaseAuth();
                } else {
                    Debug.LogError(
                      "Could not resolve all Firebase dependencies: " + dependencyStatus);
                }
            });
        }
    }
    #endregion

    #region CALL_JAVA_PLUGIN
    /*After Java Call, callAddress is ----- UnityMainActivity.UnitySendMessage----- */
    /*Get */
    public void CallJavaPlugin() {
        // Gets the activity's singleton instance and sends three requests. Replies come back by
        // method name to SetUserDisplayCountry, SetUserCountryCode and SetUserLanguageCode, so
        // those must stay public with one string parameter.
        AndroidJavaClass jc = new AndroidJavaClass("com.mobs.cross2048plus.MainActivity");
        AndroidJavaObject jo = jc.CallStatic<AndroidJavaObject>("getInstance");

        jo.Call("GetUserDisplayCountry");
        jo.Call("GetUserCountryCode");
        jo.Call("GetUserLanguageCode");
    }

    /// <summary>
    /// The value is stored before the flag is set, so LocalStart never resumes with the country
    /// still unset; the other two callbacks follow the same order.
    /// </summary>
    public void SetUserDisplayCountry(string _uDC) {
        Debug.Log(_uDC);
        uCountry = _uDC;
        isCountryReceived = true;
    }
    public void SetUserCountryCode(string _uCC) {
        Debug.Log(_uCC);
        uCountryCode = _uCC;
        isCountryCodeReceived = true;
    }

    public void SetUserLanguageCode(string _uLC) {
        Debug.Log(_uLC);
        uLanguageCode = _uLC;
        isLanguageCodeReceived = true;
    }
    #endregion

    /// <summary>
    /// Google sign-in is the only step here; the database is set up after it succeeds.
    /// </summary>
    void InitializeFirebaseAuth() {
        GoogleLogin();
    }

    /// <summary>
    /// Polls the task once per frame. A faulted task rethrows its AggregateException here, while a
    /// canceled one returns normally, and IsCompleted is true for both, so callers' IsCompleted
    /// checks also pass for canceled tasks.
    /// </summary>
    IEnumerator WaitTask(Task task) {
        while (!task.IsCompleted) {
            yield return null;
        }

        if (task.IsFaulted) {
            throw task.Exception;
        }
    }

    #region Initial First
    /// <summary>
    /// Runs on the main thread, queued by GPGSLogin after Firebase sign-in. It reads
    /// Users/&lt;gId&gt; once: a missing node starts registration, while an existing one goes to
    /// SetUserDatabase. Each call adds the two root listeners again.
    /// </summary>
    IEnumerator InitializeFirebaseDatabase() {
        var app = FirebaseApp.DefaultInstance;

        // This sets the database URL used when running in the editor.
        FirebaseEditorExtensions.SetEditorDatabaseUrl(app, "https://game-db.example/");

        Debug.Log("app.Options.DatabaseUrl Database : " + app.Options.DatabaseUrl);
        var rootRef = FirebaseDatabase.DefaultInstance.RootReference;
        // Both listeners only log, or report a database error.
        rootRef.ChildAdded += HandleChildAdded;
        rootRef.ChildChanged += HandleChildChange;

        Debug.Log("InitializeFirebaseDatabase");

        var _task = rootRef.Child("Users").Child(gId).GetValueAsync();
        yield return WaitTask(_task);

        Debug.Log("== Basic InitializeFirebaseDatabase ==");

        if (_task.IsCompleted) {
            Debug.Log("InitializeFirebaseDatabase _task.Result" + _task.Result.Value);
            // A null Value means the player has no node yet, so this is a first login.
            if (_task.Result.Value == null) {
                Debug.Log("task.Result.Value Null ? :" + _task.Result.GetRawJsonValue());
                SetFirstLoginUserDatabase();
            } else {
                SetUserDatabase(_task.Result.GetRawJsonValue());
            }
        }
    }
    #endregion

    #region GoogleLoginRegisterDatabase
    /// <summary>
    /// Sets up Play Games, then authenticates; only success continues to GPGSLogin, and a failure
    /// is logged without a retry.
    /// </summary>
    public void GoogleLogin() {
        InitGooglePlayService();

        Social.localUser.Authenticate((bool success) =>
        {
            if (success) {
                Debug.Log("Social Login Success : " + success);
                this.StartCoroutine(GPGSLogin());
            } else {
                Debug.Log("Social Login Fail : " + success);
            }
        });
    }

    private void InitGooglePlayService() {
        // Email and ID token are both requested because GPGSLogin waits until both are non-empty;
        // without either request it would keep waiting.
        PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder()
                .RequestEmail()
                .RequestIdToken()
                .Build();

        PlayGamesPlatform.InitializeInstance(config);
        PlayGamesPlatform.DebugLogEnabled = true;
        PlayGamesPlatform.Activate();
    }

    /// <summary>
    /// Waits frame by frame for the email and ID token, copies the account fields, and exchanges
    /// the ID token for a Firebase credential. On a successful sign-in the database step is queued
    /// on the main thread; otherwise only the error is logged.
    /// </summary>
    IEnumerator GPGSLogin() {
        Debug.Log("GPGSLogin 1");
        while (string.IsNullOrEmpty(((PlayGamesLocalUser)Social.localUser).Email)) { yield return null; }
        Debug.Log("GPGSLogin 2");
        while (string.IsNullOrEmpty(((PlayGamesLocalUser)Social.localUser).GetIdToken())) { yield return null; }

        Debug.Log("GPGSLogin 3");
        //Get ID
        gEmail = ((PlayGamesLocalUser)Social.localUser).Email;
        gName = ((PlayGamesLocalUser)Social.localUser).userName;
        gId = ((PlayGamesLocalUser)Social.localUser).id;
        gToken = ((PlayGamesLocalUser)Social.localUser).GetIdToken();

        string idToken = ((PlayGamesLocalUser)Social.localUser).GetIdToken();
        Firebase.Auth.FirebaseAuth auth = FirebaseAuth.DefaultInstance;
        // Only the ID token is passed; the access token argument is null.
        Credential credential = GoogleAuthProvider.GetCredential(idToken, null);

        auth.SignInWithCredentialAsync(credential).ContinueWith(task => {
            if (task.IsCompleted && !task.IsCanceled && !task.IsFaulted) {
                // The coroutine is queued on the dispatcher because this continuation is not
                // guaranteed to run on Unity's main thread.
                UnityMainThreadDispatcher.Instance().Enqueue(InitializeFirebaseDatabase());
            } else {
                Debug.LogError("Could not sign in to Firebase: " + task.Exception);
            }
        });
    }
    #endregion

    #region HandleHandler
    /// <summary>
    /// A database error is logged and nothing else happens; a normal event only writes a marker
    /// line to the log.
    /// </summary>
    void HandleChildAdded(object sender, ChildChangedEventArgs args) {
        if (args.DatabaseError != null) {
            Debug.LogError(args.DatabaseError.Message);
            return;
        }

        Debug.Log(string.Format("===[ Added ]==="));
    }
    void HandleChildChange(object sender, ChildChangedEventArgs args) {
        if (args.DatabaseError != null) {
            Debug.LogError(args.DatabaseError.Message);
            return;
        }
        Debug.Log(string.Format("===[ Change ]==="));
    }
    #endregion

    #endregion

    #region USER_DATA
    /// <summary>
    /// With the first-login pref at 0 the server JSON becomes UserData as it is. Otherwise the
    /// local save is loaded, the server's singlescore and singlenumber are replaced by the local
    /// values, and the merged JSON is written back. Example: server singlescore 300 and local 500
    /// give 500; server 500 and local 300 give 300.
    /// </summary>
    void SetUserDatabase(string _getJS) {
        if(PlayerPrefs.GetInt(CROSSFIRSTLOGIN) == 0) {
            mUserData = new UserData(_getJS);
        } else {
            GameDatabase.GetInstance().LoadData();
            JSONObject jo_GetJS = new JSONObject(_getJS, -2, false, false);
            if (GameDatabase.GetInstance().localUserData != null) {
                Debug.Log("Not Null");
                jo_GetJS.RemoveField(CROSSSINGLESCORE);
                jo_GetJS.AddField(CROSSSINGLESCORE, (int)GameDatabase.GetInstance().localUserData[CROSSSINGLESCORE].n);
                jo_GetJS.RemoveField(CROSSSINGLENUMBER);
                jo_GetJS.AddField(CROSSSINGLENUMBER, (int)GameDatabase.GetInstance().localUserData[CROSSSINGLENUMBER].n);

                // UserData is only built here when a local save exists; in every case
                // LocalDataSend rebuilds it from the server after writing.
                mUserData = new UserData(jo_GetJS);
            }
            // Runs whether or not a local save existed; without one, the server JSON is sent back
            // unchanged.
            this.StartCoroutine(LocalDataSend(jo_GetJS.ToString()));
        }
    }

    /// <summary>
    /// Replaces the whole player node with the merged JSON, then reads it back so mUserData matches
    /// exactly what the server stored.
    /// </summary>
    IEnumerator LocalDataSend(string _jstoStr) {
        mDatabaseRef = FirebaseDatabase.DefaultInstance.GetReference("Users").Child(gId);

        Task _task = mDatabaseRef.SetRawJsonValueAsync(_jstoStr);
        yield return WaitTask(_task);

        var _gTask = mDatabaseRef.GetValueAsync();
        yield return WaitTask(_gTask);

        if (_gTask.IsCompleted) {
            mUserData = new UserData(_gTask.Result.GetRawJsonValue());
        }
    }

    void SetFirstLoginUserDatabase() {
        Debug.Log("SetFirstLoginUserDatabase");

        // Registration writes many fields one after another, so it runs as a coroutine.
        this.StartCoroutine(UserRegistration());
    }

    #region ALLINFOSEND
    /// <summary>
    /// Returns at once when no Google ID is known, such as after an offline start. Otherwise it
    /// replaces the whole player node with the local save's JSON, so localUserData must not be
    /// null.
    /// </summary>
    public IEnumerator UserInfoSend() {
        if (string.IsNullOrEmpty(gId)) {
            yield break;
        }
        mDatabaseRef = FirebaseDatabase.DefaultInstance.GetReference("Users").Child(gId);

        Task _task = mDatabaseRef.SetRawJsonValueAsync(GameDatabase.GetInstance().localUserData.ToString());
        yield return WaitTask(_task);

        if (_task.IsCompleted) {
            Debug.Log("Save Completed");
        }
    }
    #endregion
    /// <summary>
    /// Writes each default field of a new player one at a time, waiting for each write before the
    /// next. It then reads the finished node back and hands it to SetUserDatabase, which builds
    /// UserData from it while the first-login pref is 0.
    /// </summary>
    IEnumerator UserRegistration() {
        mDatabaseRef = FirebaseDatabase.DefaultInstance.GetReference("Users");

        //ID
        var _task = mDatabaseRef.Child(gId).Child(G_EMAIL).SetValueAsync(gEmail);
        yield return WaitTask(_task);

        _task = mDatabaseRef.Child(gId).Child(G_NAME).SetValueAsync(gName);
        yield return WaitTask(_task);

        _task = mDatabaseRef.Child(gId).Child(G_TOKEN).SetValueAsync(gToken);
        yield return WaitTask(_task);

        //Score
        _task = mDatabaseRef.Child(gId).Child(CROSSSCORE).SetValueAsync(0);
        yield return WaitTask(_task);

        _task = mDatabaseRef.Child(gId).Child(CROSSSINGLESCORE).SetValueAsync(0);
        yield return WaitTask(_task);

        //Number
        _task = mDatabaseRef.Child(gId).Child(CROSSNUMBER).SetValueAsync(0);
        yield return WaitTask(_task);

        _task = mDatabaseRef.Child(gId).Child(CROSSSINGLENUMBER).SetValueAsync(0);
        yield return WaitTask(_task);

        //replay
        _task = mDatabaseRef.Child(gId).Child(CROSSREPLAY).SetValueAsync(string.Empty);
        yield return WaitTask(_task);

        _task = mDatabaseRef.Child(gId).Child(CROSSNUMBERREPLAY).SetValueAsync(string.Empty);
        yield return WaitTask(_task);

        //item
        _task = mDatabaseRef.Child(gId).Child(CROSSITEM).SetRawJsonValueAsync(SetFirstLoginItemInfo());
        // The item JSON has its own "item" key, so counts land at item/item/<name>, the path that
        // ConsumeItem and ConsumeItemBuy use.
        yield return WaitTask(_task);

        //skin
        _task = mDatabaseRef.Child(gId).Child(CROSSSKIN).SetRawJsonValueAsync(SetFirstLoginSkinInfo());
        // Likewise skins land at skin/skin/skinN, the path SkinAchieveRegistor writes.
        yield return WaitTask(_task);

        //country
        _task = mDatabaseRef.Child(gId).Child(CROSSCOUNTRY).SetValueAsync(uCountry);
        yield return WaitTask(_task);

        Debug.Log("uCountryCode :" + uCountryCode);
        _task = mDatabaseRef.Child(gId).Child(CROSSCOUNTRYCODE).SetValueAsync(uCountryCode);
        yield return WaitTask(_task);

        _task = mDatabaseRef.Child(gId).Child(CROSSLANGUAGE).SetValueAsync(uLanguageCode);
        yield return WaitTask(_task);

        _task = mDatabaseRef.Child(gId).Child(CROSSINUSESKIN).SetValueAsync(0);
        yield return WaitTask(_task);

        _task = mDatabaseRef.Child(gId).Child(CROSSISADBLOCK).SetValueAsync(false);
        yield return WaitTask(_task);

        //key
        _task = mDatabaseRef.Child(gId).Child(CROSSKEY).SetValueAsync(5);
        // New players start with 5 keys, the cap that AddRankAdmissionTicket enforces.
        yield return WaitTask(_task);


        // DateTime.ToString uses the current culture, so the stored time string depends on the
        // device's locale.
        string _setDT = DateTime.Now.ToString();
        _task = mDatabaseRef.Child(gId).Child(CROSSTICKETDATETIME).SetValueAsync(_setDT);
        yield return WaitTask(_task);

        _task = mDatabaseRef.Child(gId).Child(CROSSADPLAYCOUNT).SetValueAsync(0);
        yield return WaitTask(_task);

        _task = mDatabaseRef.Child(gId).Child(CROSSUSEDITEMCOUNT).SetValueAsync(0);
        yield return WaitTask(_task);

        _task = mDatabaseRef.Child(gId).Child(CROSSRANKGAMEPLAYCOUNT).SetValueAsync(0);
        yield return WaitTask(_task);

        var rootRef = FirebaseDatabase.DefaultInstance.RootReference;

        // Reading the node back means UserData is built from the server's copy rather than from
        // the values assembled here.
        var _taskFirst = rootRef.Child("Users").Child(gId).GetValueAsync();
        Debug.Log("Set 1111");
        yield return WaitTask(_taskFirst);
        Debug.Log("Set 2222");
        UnityMainThreadDispatcher.Instance().Enqueue((() => {
            SetUserDatabase(_taskFirst.Result.GetRawJsonValue());
        }));
    }
    #endregion

    #region DATA_METHOD
    #region MUTE
    /// <summary>
    /// Flips the flag and stores it in PlayerPrefs as "True" or "False"; only the main scene's
    /// options view is refreshed, and nothing is written to the database.
    /// </summary>
    public void SetMute() {
        if (mUserData.isMute) {
            mUserData.isMute = false;
        } else {
            mUserData.isMute = true;
        }
        PlayerPrefs.SetString(CROSSSOUNDMUTE, mUserData.isMute.ToString());
        if (SceneManager.GetActiveScene().name.Equals("MainScene")) {
            MonoSingletonBase<MainUIManager>.Instance.optionViewCS.InitOption();
        }
    }
    #endregion

    #region EXPECT_NUMBER
    /// <summary>
    /// Same toggle for the expect setting, but both scenes refresh: the options view in the main
    /// scene and the board UI in the game scene.
    /// </summary>
    public void SetExpectNumber() {
        if (mUserData.isExpect) {
            mUserData.isExpect = false;
        } else {
            mUserData.isExpect = true;
        }
        PlayerPrefs.SetString(CROSSEXPECTNUMBER, mUserData.isExpect.ToString());

        Scene mainScene = SceneManager.GetActiveScene();
        if (mainScene.name.Equals("MainScene")) {
            MonoSingletonBase<MainUIManager>.Instance.optionViewCS.InitOption();
        } else if (SceneManager.GetActiveScene().name.Equals("GameScene")) {
            MonoSingletonBase<BoardCellManager>.Instance.mUIManager.UIInit();
        }
    }
    #endregion

    #region Skin Inuse
    /// <summary>
    /// Offline, the choice goes into mUserData and the local save, and a completed task is used so
    /// the same UI refresh still runs. Online, only the server node is written here. IsCompleted is
    /// also true for faulted or canceled writes, so the refresh follows any outcome.
    /// </summary>
    public void SelectInUseSkinNumber(int skinNum) {
        Task _skinTask = Task.CompletedTask;
        if (Application.internetReachability == NetworkReachability.NotReachable) {
            mUserData.userInUseSkin = skinNum;

            GameDatabase.GetInstance().SaveData();
        } else {
            mDatabaseRef = FirebaseDatabase.DefaultInstance.GetReference("Users");
            _skinTask = mDatabaseRef.Child(gId).Child(CROSSINUSESKIN).SetValueAsync(skinNum);
        }
        _skinTask.ContinueWith(task => {
            if (task.IsCompleted) {
                // The scene is asked for on the main thread, as the continuation may run on another.
                UnityMainThreadDispatcher.Instance().Enqueue((() => {
                    Scene mainScene = SceneManager.GetActiveScene();
                    if (mainScene.name.Equals("MainScene")) {
                        MonoSingletonBase<MainUIManager>.Instance.MainViewOpen();
                    } else if (SceneManager.GetActiveScene().name.Equals("GameScene")) {
                        MonoSingletonBase<GameViewController>.Instance.CompletSkinChange();
                    }
                }));
            }
        });
    }
    #endregion

    #region Continu Play ADS, Play Card 5
    /// <summary>
    /// Skipped offline or when skin6 is already owned. It reads the server count and adds one.
    /// Below 5 the new count is written and mirrored; at exactly 5 it is written and skin6 is
    /// unlocked; above 5 only the unlock is tried. Example: stored 4 gives 5, so it writes 5 and
    /// calls SkinAchieveRegistor(6).
    /// </summary>
    public IEnumerator CheckAdsPlayCount() {
        if (Application.internetReachability == NetworkReachability.NotReachable) {
            yield break;
        }

        string hasSkin = mUserData.GetPossessSkin(6);
        bool isHasSkin = bool.Parse(hasSkin);
        if (isHasSkin) {
            yield break;
        }

        mDatabaseRef = FirebaseDatabase.DefaultInstance.GetReference("Users").Child(gId);

        var _gTask = mDatabaseRef.Child(CROSSADPLAYCOUNT).GetValueAsync();
        yield return WaitTask(_gTask);
        if (_gTask.IsCompleted) {
            // Convert.ToInt32 turns a missing node's null value into 0, so the first call stores
            // 1.
            int uiCnt = Convert.ToInt32(_gTask.Result.Value);
            uiCnt += 1;
            if (uiCnt >= 5) {
                if (uiCnt == 5) {
                    var _sTask = mDatabaseRef.Child(CROSSADPLAYCOUNT).SetValueAsync(uiCnt);
                    yield return WaitTask(_sTask);
                }

                this.StartCoroutine(SkinAchieveRegistor(6));
            } else {
                mUserData.adsVideoPlayCount = uiCnt;
                var _sTask = mDatabaseRef.Child(CROSSADPLAYCOUNT).SetValueAsync(uiCnt);
                yield return WaitTask(_sTask);
            }
        }
    }
    #endregion

    #region Add Rank Play Count
    /// <summary>
    /// Same pattern as CheckAdsPlayCount with a threshold of 50 and skin10, but with no offline
    /// check, and the count is not mirrored into mUserData. Example: stored 49 gives 50, which is
    /// written, then the unlock starts.
    /// </summary>
    public IEnumerator SetRankModePlayCount() {
        string hasSkin = mUserData.GetPossessSkin(10);
        bool isHasSkin = bool.Parse(hasSkin);
        if (isHasSkin) {
            yield break;
        }

        mDatabaseRef = FirebaseDatabase.DefaultInstance.GetReference("Users").Child(gId);

        var _gTask = mDatabaseRef.Child(CROSSRANKGAMEPLAYCOUNT).GetValueAsync();
        yield return WaitTask(_gTask);
        if (_gTask.IsCompleted) {
            int uiCnt = Convert.ToInt32(_gTask.Result.Value);
            uiCnt += 1;
            if (uiCnt >= 50) {
                if (uiCnt == 50) {
                    var _sTask = mDatabaseRef.Child(CROSSRANKGAMEPLAYCOUNT).SetValueAsync(uiCnt);
                    yield return WaitTask(_sTask);
                }
                this.StartCoroutine(SkinAchieveRegistor(10));
            } else {
                var _sTask = mDatabaseRef.Child(CROSSRANKGAMEPLAYCOUNT).SetValueAsync(uiCnt);
                yield return WaitTask(_sTask);
            }
        }
    }
    #endregion

    #region CHECK_USED_ITEM_COUNT
    /// <summary>
    /// Counts only in mUserData, with no database write. Once the total reaches 50, each call tries
    /// to unlock skin9 until it is owned.
    /// </summary>
    public IEnumerator SetUsedItemCount(int uItemCnt) {
        string hasSkin = mUserData.GetPossessSkin(9);
        bool isHasSkin = bool.Parse(hasSkin);
        if (isHasSkin) {
            yield break;
        }


        mUserData.usedItemCount += uItemCnt;
        if (mUserData.usedItemCount >= 50) {
            this.StartCoroutine(SkinAchieveRegistor(9));
        }
    }
    #endregion

    #region SKIN REGISTOR
    /// <summary>
    /// Does nothing if the skin is already owned. Offline it sets the local "skin"+sNum entry (for
    /// example sNum 6 gives "skin6") to "true" and saves, without setting isNewSkin. Online it
    /// writes true at skin/skin/skinN, sets isNewSkin, and reloads the whole skin map from the
    /// server into UserData.
    /// </summary>
    public IEnumerator SkinAchieveRegistor(int sNum) {
        string hasSkin = mUserData.GetPossessSkin(sNum);
        bool isHasSkin = bool.Parse(hasSkin);
        if (isHasSkin) {
            yield break;
        }
        if (Application.internetReachability == NetworkReachability.NotReachable) {
            mUserData.userSkinInfoDic[CROSSSKIN + sNum] = "true";

            GameDatabase.GetInstance().SaveData();
            yield break;
        }

        mDatabaseRef = FirebaseDatabase.DefaultInstance.GetReference("Users").Child(gId);

        var _sTask = mDatabaseRef.Child(CROSSSKIN).Child(CROSSSKIN).Child(CROSSSKIN + sNum).SetValueAsync(true);
        yield return WaitTask(_sTask);

        isNewSkin = true;

        var _gTask = mDatabaseRef.Child(CROSSSKIN).Child(CROSSSKIN).GetValueAsync();
        yield return WaitTask(_gTask);

        mUserData.SetUserSkinList(new JSONObject(_gTask.Result.GetRawJsonValue()));

        // Only skins 12 to 14 refresh the skin scroll here, and only when the main scene's skin
        // view is open.
        if(sNum == 12 || sNum == 13 || sNum == 14) {
            if (SceneManager.GetActiveScene().name.Equals("MainScene")) {
                if(MonoSingletonBase<MainUIManager>.Instance.skinPref.gameObject.activeSelf) {
                    MonoSingletonBase<MainUIManager>.Instance.skinView.skinScroll.RefreshSkinScroll();
                }
            }
        }
    }
    #endregion

    #region Use Ticket
    /// <summary>
    /// Does nothing with no keys left. Spending from a full 5 also starts the refill timer.
    /// Example: rankKey 5 stores a time 10 minutes ahead and leaves 4, while rankKey 3 only drops
    /// to 2.
    /// </summary>
    public void UseRankAdmissionTicket() {
        if (mUserData.rankKey <= 0) {
            return;
        }

        if (mUserData.rankKey == 5) {
            this.StartCoroutine(SendNowDateTime(true));
        } else {
            this.StartCoroutine(SendNowDateTime(false));
        }
    }

    /// <summary>
    /// Adds keys and clamps the total to 5; example: 4 + 1 gives 5, and 3 + 5 gives 8, clamped to
    /// 5. After the server write, a total still below 5 gets a new local refill time, which is not
    /// sent to the server. The rank-mode view of the current scene is then refreshed on the main
    /// thread.
    /// </summary>
    public IEnumerator AddRankAdmissionTicket(int _addCnt = 1) {
        mDatabaseRef = FirebaseDatabase.DefaultInstance.GetReference("Users").Child(gId);

        int getCnt = mUserData.rankKey + _addCnt;

        if (getCnt > 5) {
            getCnt = 5;
        }

        var _task = mDatabaseRef.Child(CROSSKEY).SetValueAsync(getCnt);
        yield return WaitTask(_task);
        if (_task.IsCompleted) {
            mUserData.rankKey = getCnt;
            if (mUserData.rankKey < 5) {
                mUserData.userDateTime = DateTime.Now.AddMinutes(addDateTime).ToString();
            }

            Scene _scene = SceneManager.GetActiveScene();
            if (_scene.name.Equals("MainScene")) {
                UnityMainThreadDispatcher.Instance().Enqueue((() => {
                    MonoSingletonBase<MainUIManager>.Instance.playMode.InitRankMode();
                }));
            } else if (SceneManager.GetActiveScene().name.Equals("GameScene")) {
                if(MonoSingletonBase<GameViewController>.Instance.pauseView.activeSelf) {
                    UnityMainThreadDispatcher.Instance().Enqueue((() => {
                        MonoSingletonBase<GameViewController>.Instance.mPauseView.rankPauseStats.InitRankMode();
                    }));
                } else if(MonoSingletonBase<GameViewController>.Instance.rankGameOverView.activeSelf) {
                    UnityMainThreadDispatcher.Instance().Enqueue((() => {
                        MonoSingletonBase<GameViewController>.Instance.mRankGameoverView.InitRankMode();
                    }));
                }
            }
        }
    }

    /// <summary>
    /// Minutes until the next key; SendNowDateTime resets it to 10 on every call, so a change made
    /// elsewhere only lasts until the next ticket is used.
    /// </summary>
    public float addDateTime = 10f;
    /// <summary>
    /// When max is true, the refill time is saved to PlayerPrefs, mUserData and the server before
    /// the key is spent. The key count is then lowered by one on the server and locally. Calendar
    /// play starts next when isCla is true; otherwise rank mode starts in the current scene.
    /// </summary>
    public IEnumerator SendNowDateTime(bool max, bool isCla = false) {
        addDateTime = 10f;
        mDatabaseRef = FirebaseDatabase.DefaultInstance.GetReference("Users").Child(gId);
        if (max) {

            DateTime nowDt = DateTime.Now;

            string _dt = nowDt.AddMinutes(addDateTime).ToString();//10분후
            PlayerPrefs.SetString(CROSSTICKETDATETIME, _dt);
            mUserData.userDateTime = _dt;

            var _sTask = mDatabaseRef.Child(CROSSTICKETDATETIME).SetValueAsync(_dt);
            yield return WaitTask(_sTask);
        }

        int uCnt = mUserData.rankKey - 1;

        Task _setTask = mDatabaseRef.Child(CROSSKEY).SetValueAsync(uCnt);
        yield return WaitTask(_setTask);

        if (_setTask.IsCompleted) {
            mUserData.rankKey = uCnt;
            if (isCla) {
                MonoSingletonBase<CalrendarController>.Instance.CalrendarStartPlay();
            } else {
                Scene _scene = SceneManager.GetActiveScene();
                if (_scene.name.Equals("MainScene")) {
                    // With no ranking loaded yet, the ranking is fetched first instead of starting
                    // rank mode straight away.
                    if (rankSortList.Count > 0) {
                        MonoSingletonBase<MainUIManager>.Instance.playMode.StartRankMode();
                    } else {
                        MonoSingletonBase<MainUIManager>.Instance.GetRankingJson();
                    }
                } else if (SceneManager.GetActiveScene().name.Equals("GameScene")) {
                    // In the game scene, the rank flag is set before the board is rebuilt so the
                    // rebuild sees rank mode.
                    BoardCellManager.isRankMode = true;
                    MonoSingletonBase<BoardCellManager>.Instance.InitArrayCell();
                }
            }
        }
    }
    #endregion

    #region RANK SORTING
    /// <summary>
    /// Parses the query result and builds two new lists, one sorted by score and one by number,
    /// both descending. Each entry needs numeric score and number fields because the sort reads
    /// them directly. A type of 1 then opens the ranking view, 2 starts rank mode, and any other
    /// value only sorts.
    /// </summary>
    void SortRankingJsonList(string comStr, int _cType) {
        JSONObject jo = new JSONObject(comStr, -2, false, false);/*recordRoot*/
        rankSortList.Clear();
        numRankSortList.Clear();

        rankSortList = jo.list;
        rankSortList = rankSortList
            .OrderByDescending(x => x[CROSSSCORE].n)
            .ToList();

        numRankSortList = jo.list;
        numRankSortList = numRankSortList
            .OrderByDescending(x => x[CROSSNUMBER].n)
            .ToList();

        if (_cType == 1) {
            UnityMainThreadDispatcher.Instance().Enqueue((() => {
                MonoSingletonBase<MainUIManager>.Instance.RankingViewOpen();
            }));
        } else if (_cType == 2) {
            UnityMainThreadDispatcher.Instance().Enqueue((() => {
                MonoSingletonBase<MainUIManager>.Instance.playMode.StartRankMode();
            }));
        }
    }

    /// <summary>
    /// Scans the whole list for an entry whose googleEmail equals gEmail; a later match overwrites
    /// an earlier one. It returns a 1-based rank, so index 2 gives 3, or 0 when the player is
    /// absent. The list only holds the 50 top scorers, so a player outside them gets 0 here too.
    /// </summary>
    public int GetMyNumberRank() {
        int rankIndex = -1;
        for (int i = 0; i < numRankSortList.Count; i++) {
            JSONObject rankJson = numRankSortList[i];
            if (rankJson[G_EMAIL].str.Equals(gEmail)) {
                rankIndex = i;
            }
        }

        if (rankIndex != -1) {
            rankIndex = rankIndex + 1;
        } else {
            rankIndex = 0;
        }
        return rankIndex;
    }

    /// <summary>
    /// Same search over the score-sorted list, with the same 1-based result and 0 when absent.
    /// </summary>
    public int GetMyScoreRank() {
        int rankIndex = -1;
        for (int i = 0; i < rankSortList.Count; i++) {
            JSONObject rankJson = rankSortList[i];
            if (rankJson[G_EMAIL].str.Equals(gEmail)) {
                rankIndex = i;
            }
        }

        if (rankIndex != -1) {
            rankIndex = rankIndex + 1;
        } else {
            rankIndex = 0;
        }
        return rankIndex;
    }

    /*CType 1 : Rankmode | Type 2 : NormalRank*/
    public IEnumerator CallRankingJson(int ctype) {
        // Offline, it returns before the loading view is shown. Otherwise it loads the 50 users
        // with the highest score and passes the raw JSON to SortRankingJsonList.
        if (Application.internetReachability == NetworkReachability.NotReachable) {
            yield break;
        }
        MonoSingletonBase<MainUIManager>.Instance.LoadingViewOn();
        //FireBase Root
        Firebase.Database.DatabaseReference reference = FirebaseDatabase.DefaultInstance.RootReference;
        // The query only selects the entries; their order is rebuilt locally by
        // SortRankingJsonList.
        var _task = reference.Child("Users").OrderByChild(CROSSSCORE).LimitToLast(50).GetValueAsync();
        yield return WaitTask(_task);
        if (_task.IsFaulted) {
        } else if (_task.IsCompleted) {
            DataSnapshot snapshot = _task.Result;
            SortRankingJsonList(snapshot.GetRawJsonValue(), ctype);
        }
    }
    #endregion

    #region BUY KEY
    /// <summary>
    /// Adds purchased keys without the cap of 5 that AddRankAdmissionTicket applies; example: 4 +
    /// 10 stores 14. It also stamps the ticket time with the current time and refreshes item info
    /// in the game scene.
    /// </summary>
    public IEnumerator BuyKey(int kCnt) {
        mDatabaseRef = FirebaseDatabase.DefaultInstance.GetReference("Users").Child(gId);

        int val = mUserData.rankKey + kCnt;

        Task _task = mDatabaseRef.Child(CROSSKEY).SetValueAsync(val);
        yield return WaitTask(_task);

        if (_task.IsCompleted) {
            mUserData.rankKey = val;

            Task _ssTask = mDatabaseRef.Child(CROSSTICKETDATETIME).SetValueAsync(System.DateTime.Now.ToString());
            yield return WaitTask(_ssTask);

            Scene _scene = SceneManager.GetActiveScene();
            if (_scene.name.Equals("GameScene")) {
                MonoSingletonBase<ItemManager>.Instance.ItemInfoInit();
            }
        }
    }
    #endregion

    #region ITEM_CONSUME
    /// <summary>
    /// Item counts are held as strings in userHasItemDic; a count of 0 or less does nothing. The
    /// lowered count is written to item/item/&lt;name&gt; first, then the used-item total is raised
    /// on the server and locally, possibly unlocking skin9. Example: "3" becomes 2 on the server
    /// and "2" locally.
    /// </summary>
    public IEnumerator ConsumeItem(string pName) {
        if(int.Parse(mUserData.userHasItemDic[pName]) <= 0) {
            yield break;
        }
        mDatabaseRef = FirebaseDatabase.DefaultInstance.GetReference("Users").Child(gId);

        int val = int.Parse(mUserData.userHasItemDic[pName]) - 1;
        Task _task = mDatabaseRef.Child(CROSSITEM).Child(CROSSITEM).Child(pName).SetValueAsync(val);
        yield return WaitTask(_task);

        if (_task.IsCompleted) {
            Task _cTask = mDatabaseRef.Child(CROSSUSEDITEMCOUNT).SetValueAsync(mUserData.usedItemCount + 1);
            yield return WaitTask(_cTask);

            if(_cTask.IsCompleted) {
                mUserData.usedItemCount = mUserData.usedItemCount + 1;
                if(mUserData.usedItemCount >= 50) {
                    this.StartCoroutine(SkinAchieveRegistor(9));
                }
            }

            mUserData.userHasItemDic[pName] = val.ToString();
            // Only "undo" changes the board, by rewinding it; every item refreshes the item view.
            if (pName == "undo") {
                UnityMainThreadDispatcher.Instance().Enqueue((() => {
                    MonoSingletonBase<BoardCellManager>.Instance.RewindCell();
                }));
            }
            UnityMainThreadDispatcher.Instance().Enqueue((() => {
                MonoSingletonBase<ItemManager>.Instance.ItemInfoInit();
            }));
        }
    }
    #endregion

    #region ITEM_CONSUME
    /// <summary>
    /// Adds cnt to the held count, writes it, then reads the value back from the server and stores
    /// its string form; example: "2" plus 3 stores 5 and then "5".
    /// </summary>
    public IEnumerator ConsumeItemBuy(string productName, int cnt) {
        mDatabaseRef = FirebaseDatabase.DefaultInstance.GetReference("Users").Child(gId);

        int val = int.Parse(mUserData.userHasItemDic[productName]);
        val += cnt;

        Task _task = mDatabaseRef.Child(CROSSITEM).Child(CROSSITEM).Child(productName).SetValueAsync(val);
        yield return WaitTask(_task);

        if (_task.IsCompleted) {
            var _gTask = mDatabaseRef.Child(CROSSITEM).Child(CROSSITEM).Child(productName).GetValueAsync();
            yield return WaitTask(_gTask);
            if (_gTask.IsCompleted) {
                mUserData.userHasItemDic[productName] = _gTask.Result.Value.ToString();

                Scene _scene = SceneManager.GetActiveScene();
                if (_scene.name.Equals("GameScene")) {
                    MonoSingletonBase<ItemManager>.Instance.ItemInfoInit();
                }
            }
        }
    }
    #endregion

    #region BUY ITEM TIME
    /// <summary>
    /// Sets isAdBlock on the server, and only after that write closes the banner and runs the main
    /// achievement check; productName is not read here.
    /// </summary>
    public IEnumerator BuyItem(string productName) {
        mDatabaseRef = FirebaseDatabase.DefaultInstance.GetReference("Users").Child(gId);

        Task _aTask = mDatabaseRef.Child(CROSSISADBLOCK).SetValueAsync(true);
        yield return WaitTask(_aTask);

        if (_aTask.IsCompleted) {
            mUserData.isAdBlock = true;

            Singleton<AdsManager>.Instance.AdBannerClosed();

            this.StartCoroutine(MonoSingletonBase<MainUIManager>.Instance.MainAchieveCheck());
        }
    }
    #endregion

    #region CARLENDAR SCORE
    /// <summary>
    /// The day's score is the sum of the board's numbers plus comboValue.
    /// BoardCellManager.selectDayDate must have a value, or .Value throws. Keys take the form
    /// "&lt;Y&gt;year", "&lt;M&gt;month", "&lt;D&gt;day", and only the best score per day is kept.
    /// Every path ends by queuing CheckSingleModeEndGame.
    /// </summary>
    public IEnumerator SaveCarlendarInfo() {
        int _score = MonoSingletonBase<BoardCellManager>.Instance.GetAllNumber() + MonoSingletonBase<BoardCellManager>.Instance.comboValue;

        string cYear, cMonth, cDay;
        DateTime uCalendar;
        if (Application.internetReachability == NetworkReachability.NotReachable) {

            uCalendar = BoardCellManager.selectDayDate.Value;
            cYear = uCalendar.Year + "year";

            cMonth = uCalendar.Month + "month";

            cDay = uCalendar.Day + "day";
            // With no calendar data yet, the whole year, month and day tree is built around this
            // one score.
            if (mUserData.userCalrendarJsonInfo == null) {
                var calendarJson = new JSONObject();
                var yearJson = new JSONObject();
                var monthJson = new JSONObject();
                monthJson.AddField(cDay, _score);
                yearJson.AddField(cMonth, monthJson);
                calendarJson.AddField(cYear, yearJson);

                mUserData.userCalrendarJsonInfo = calendarJson;

                GameDatabase.GetInstance().SaveData();
                UnityMainThreadDispatcher.Instance().Enqueue((() => {
                    MonoSingletonBase<BoardCellManager>.Instance.CheckSingleModeEndGame();
                }));

                yield break;
            }

            if (mUserData.userCalrendarJsonInfo.HasField(cYear)) {//Year
                if (mUserData.userCalrendarJsonInfo[cYear].HasField(cMonth)) {//month
                    if (mUserData.userCalrendarJsonInfo[cYear][cMonth].HasField(cDay)) {//day
                        int getScore = (int)mUserData.userCalrendarJsonInfo[cYear][cMonth][cDay].n;
                        // Keeps the higher score: stored 120 with new 150 becomes 150, while new
                        // 100 leaves 120. Replacing means removing the field and adding it again.
                        if (_score > getScore) {
                            mUserData.userCalrendarJsonInfo[cYear][cMonth].RemoveField(cDay);
                            mUserData.userCalrendarJsonInfo[cYear][cMonth].AddField(cDay, _score);
                        }
                    } else { //Add Day
                        mUserData.userCalrendarJsonInfo[cYear][cMonth].AddField(cDay, _score);
                    }
                } else {//add month & day
                    // A missing month is created under the existing year before the day is added.
                    mUserData.userCalrendarJsonInfo[cYear].AddField(cMonth, new JSONObject());/*Create Month*/
                    mUserData.userCalrendarJsonInfo[cYear][cMonth].AddField(cDay, _score);

                }
            } else {//add year & day
                mUserData.userCalrendarJsonInfo.AddField(cYear, new JSONObject());
                mUserData.userCalrendarJsonInfo[cYear].AddField(cMonth, new JSONObject());
                mUserData.userCalrendarJsonInfo[cYear][cMonth].AddField(cDay, _score);
            }

            GameDatabase.GetInstance().SaveData();
            UnityMainThreadDispatcher.Instance().Enqueue((() => {
                MonoSingletonBase<BoardCellManager>.Instance.CheckSingleModeEndGame();
            }));
            yield break;
        }
        mDatabaseRef = FirebaseDatabase.DefaultInstance.GetReference("Users").Child(gId);

        uCalendar = BoardCellManager.selectDayDate.Value;
        cYear = uCalendar.Year + "year";

        cMonth = uCalendar.Month + "month";

        cDay = BoardCellManager.selectDayDate.Value.Day + "day";

        var calendarTask = mDatabaseRef.Child(CROSSCARLENDARINFO).GetValueAsync();
        yield return WaitTask(calendarTask);

        var dayTask = mDatabaseRef.Child(CROSSCARLENDARINFO).Child(cYear).Child(cMonth).Child(cDay).GetValueAsync();
        yield return WaitTask(dayTask);

        // A null value means this day has no score yet, so the new score is written without
        // comparing.
        if (dayTask.Result.Value == null) {
            var ssTask = mDatabaseRef.Child(CROSSCARLENDARINFO).Child(cYear).Child(cMonth).Child(cDay).SetValueAsync(_score);

            yield return WaitTask(ssTask);
            if (ssTask.IsCompleted) {
                var _reTask = mDatabaseRef.Child(CROSSCARLENDARINFO).GetValueAsync();
                yield return WaitTask(_reTask);
                if (_reTask.IsCompleted) {
                    mUserData.userCalrendarJsonInfo = new JSONObject(_reTask.Result.GetRawJsonValue());
                    UnityMainThreadDispatcher.Instance().Enqueue((() => {
                        MonoSingletonBase<BoardCellManager>.Instance.CheckSingleModeEndGame();
                    }));
                }
            }
        } else {
            // The stored value is converted with Convert.ToInt32 before comparing; a score that is
            // lower or equal skips the write but still ends the game.
            var getScore = Convert.ToInt32(dayTask.Result.Value);
            if (_score > getScore) {
                var ssTask = mDatabaseRef.Child(CROSSCARLENDARINFO).Child(cYear).Child(cMonth).Child(cDay).SetValueAsync(_score);
                yield return WaitTask(ssTask);
                if (ssTask.IsCompleted) {
                    var _reTask = mDatabaseRef.Child(CROSSCARLENDARINFO).GetValueAsync();
                    yield return WaitTask(_reTask);
                    if (_reTask.IsCompleted) {
                        // After a write, the whole calendar is reloaded from the server so
                        // mUserData matches it.
                        mUserData.userCalrendarJsonInfo = new JSONObject(_reTask.Result.GetRawJsonValue());
                        UnityMainThreadDispatcher.Instance().Enqueue((() => {
                            MonoSingletonBase<BoardCellManager>.Instance.CheckSingleModeEndGame();
                        }));
                    }
                }
            } else {
                UnityMainThreadDispatcher.Instance().Enqueue((() => {
                    MonoSingletonBase<BoardCellManager>.Instance.CheckSingleModeEndGame();
                }));
            }
        }
    }
    #endregion

    #region TUNE
    /// <summary>
    /// Goes on only when the score beats the stored best for the current mode. Offline, the new
    /// best is saved locally. Online, rank mode writes the score and then uploads the replay JSON,
    /// while single mode writes singlescore and saves locally unless calendar play is active.
    /// </summary>
    public IEnumerator SetScore(int _score) {
        if (BoardCellManager.isRankMode) {
            if (_score <= mUserData.userHighScore) {
                yield break;
            }
        } else if (!BoardCellManager.isRankMode) {
            if (_score <= mUserData.userSingleHighScore) {
                yield break;
            }
        }

        if (Application.internetReachability == NetworkReachability.NotReachable) {
            if (BoardCellManager.isRankMode) {
                mUserData.userHighScore = _score;
            } else {
                mUserData.userSingleHighScore = _score;
            }
            GameDatabase.GetInstance().SaveData();
            yield break;
        }

        if (BoardCellManager.isRankMode) {
            if (Application.internetReachability != NetworkReachability.NotReachable) {
                mDatabaseRef = FirebaseDatabase.DefaultInstance.GetReference("Users").Child(gId);
                if (BoardCellManager.isRankMode) {
                    if (_score > mUserData.userHighScore) {/*SaveReplay*/
                        Task _scoreTask = mDatabaseRef.Child(CROSSSCORE).SetValueAsync(_score);
                        yield return WaitTask(_scoreTask);
                        if (_scoreTask.IsCompleted) {
                            mUserData.userHighScore = _score;
                            Task _reTask = mDatabaseRef.Child(CROSSREPLAY).SetRawJsonValueAsync(MonoSingletonBase<BoardCellManager>.Instance.resultReplayJson);
                            yield return WaitTask(_reTask);
                        }
                    }
                }
            }
            // This sets the local best and replay only when the server branch above left them
            // unchanged.
            if (_score > mUserData.userHighScore) {
                mUserData.userHighScore = _score;
                mUserData.userReplay = MonoSingletonBase<BoardCellManager>.Instance.resultReplayJson;
            }

        } else if (!BoardCellManager.isRankMode) {
            if (_score > mUserData.userSingleHighScore) {
                mDatabaseRef = FirebaseDatabase.DefaultInstance.GetReference("Users").Child(gId);
                Task _scoreTask = mDatabaseRef.Child(CROSSSINGLESCORE).SetValueAsync(_score);
                yield return WaitTask(_scoreTask);
                if (_scoreTask.IsCompleted) {
                    mUserData.userSingleHighScore = _score;
                }
            }

            // The gate at the top already ensured this score is higher, so this matches the server
            // write.
            mUserData.userSingleHighScore = _score;
            if (!BoardCellManager.isCalrendarPlay) {
                GameDatabase.GetInstance().SaveData();
            }
        }
    }

    /// <summary>
    /// Same structure as SetScore for the number fields. In rank mode the local best is set as soon
    /// as the write wait ends, before IsCompleted is checked, and the replay is then stored under
    /// replayNumber.
    /// </summary>
    public IEnumerator SetNumber(int _num) {
        if (BoardCellManager.isRankMode) {
            if (_num <= mUserData.userHighNumber) {
                yield break;
            }
        } else if (!BoardCellManager.isRankMode) {
            if (_num <= mUserData.userSingleHighNumber) {
                yield break;
            }
        }

        if (Application.internetReachability == NetworkReachability.NotReachable) {
            if (BoardCellManager.isRankMode) {
                mUserData.userHighNumber = _num;
            } else {
                mUserData.userSingleHighNumber = _num;
            }
            GameDatabase.GetInstance().SaveData();
            yield break;
        }

        mDatabaseRef = FirebaseDatabase.DefaultInstance.GetReference("Users").Child(gId);
        if (BoardCellManager.isRankMode) {
            if (_num > mUserData.userHighNumber) {
                Task _sTask = mDatabaseRef.Child(CROSSNUMBER).SetValueAsync(_num);
                yield return WaitTask(_sTask);
                mUserData.userHighNumber = _num;

                if(_sTask.IsCompleted) {
                    mUserData.userReplayNumber = MonoSingletonBase<BoardCellManager>.Instance.resultReplayJson;

                    Task _reTask = mDatabaseRef.Child(CROSSNUMBERREPLAY).SetRawJsonValueAsync(MonoSingletonBase<BoardCellManager>.Instance.resultReplayJson);
                    yield return WaitTask(_reTask);
                }
            }
        } else if (!BoardCellManager.isRankMode) {
            if (_num > mUserData.userSingleHighNumber) {
                Task _sTask = mDatabaseRef.Child(CROSSSINGLENUMBER).SetValueAsync(_num);
                yield return WaitTask(_sTask);
                mUserData.userSingleHighNumber = _num;
            }
            // During calendar play the local save is skipped in single mode, as in SetScore.
            if (!BoardCellManager.isCalrendarPlay) {
                GameDatabase.GetInstance().SaveData();
            }
        }
    }
    #endregion
    #endregion

    #region SET JSON
    /// <summary>
    /// Builds the starting item JSON: an "item" wrapper holding undo, magicstick and hammer, all at
    /// 0.
    /// </summary>
    string SetFirstLoginItemInfo() {
        JSONObject _jo1 = new JSONObject(JSONObject.Type.OBJECT);
        JSONObject _jo2 = new JSONObject(JSONObject.Type.ARRAY);
        _jo2.AddField("undo", 0);
        _jo2.AddField("magicstick", 0);
        _jo2.AddField("hammer", 0);

        _jo1.AddField(CROSSITEM, _jo2);

        return _jo1.ToString();
    }

    /// <summary>
    /// Builds the starting skin map: skin0 true and skin1 to skin14 false, under a "skin" wrapper.
    /// Each key has the form "skin"+number, which SkinAchieveRegistor builds to unlock one.
    /// </summary>
    string SetFirstLoginSkinInfo() {
        JSONObject _jo1 = new JSONObject(JSONObject.Type.OBJECT);
        JSONObject _jo2 = new JSONObject(JSONObject.Type.ARRAY);

        /*Default*/
        _jo2.AddField("skin0", true);

        /*Free Category 5*/
        _jo2.AddField("skin1", false);
        _jo2.AddField("skin2", false);
        _jo2.AddField("skin3", false);
        _jo2.AddField("skin4", false);
        _jo2.AddField("skin5", false);

        /*Free Continue GamePlay 5 - Once*/
        _jo2.AddField("skin6", false);

        /*Achieve Audio Block*/
        _jo2.AddField("skin7", false);

        _jo2.AddField("skin8", false);
        /*Item UseHistory 50 - Once*/
        _jo2.AddField("skin9", false);

        /*Rank 50 - Once*/
        _jo2.AddField("skin10", false);

        /*Keep*/
        _jo2.AddField("skin11", false);

        /*Limit Limit*/
        //Hold On to me
        _jo2.AddField("skin12", false);

        //Good-Bye
        _jo2.AddField("skin13", false);

        //For You
        _jo2.AddField("skin14", false);

        _jo1.AddField(CROSSSKIN, _jo2);

        return _jo1.ToString();
    }
    #endregion

    /// <summary>
    /// The base quit handling runs first, then the local save is written.
    /// </summary>
    protected override void OnApplicationQuit() {
        base.OnApplicationQuit();
        GameDatabase.GetInstance().SaveData();
    }

    private void OnApplicationFocus(bool focusStatus) {
    }

    /// <summary>
    /// Marks that a pause happened, so a focus or resume call without a prior pause does not reload
    /// ads.
    /// </summary>
    bool bPaused = false;

    /// <summary>
    /// Each pause clears isCallAds. The first resume after a pause with the network reachable
    /// requests a reward video, a banner and an interstitial once, unless isCallAds was set in
    /// between.
    /// </summary>
    void OnApplicationPause(bool pause) {
        if (pause) {
            bPaused = true;
            isCallAds = false;
        } else if (bPaused) {
            bPaused = false;

            if(!isCallAds) {
                if (Application.internetReachability != NetworkReachability.NotReachable) {
                    isCallAds = true;
                    Singleton<AdsManager>.Instance.RequestRewardBasedVideo();
                    Singleton<AdsManager>.Instance.InitAdmobBanner();
                    Singleton<AdsManager>.Instance.InitAdmobInterstitial();
                }
            }
        }
    }
}
