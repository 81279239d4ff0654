/// <summary>
/// メイン画面UI管理クラス
/// Main UI management class
/// </summary>
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Switches the main screen between its views: each open method first calls InitView to hide
/// everything, then shows one entry of viewObjArr or a panel prefab. Panel prefabs are loaded from
/// Resources the first time and reused afterwards. The methods below reach this class through
/// MonoSingletonBase&lt;MainUIManager&gt;.Instance.
/// </summary>
public class MainUIManager : MonoSingletonBase<MainUIManager>
{

    // 画面Object情報取得用配列
    // Array for acquiring screen Object information
    public GameObject[] viewObjArr;

    public GameObject mainView;

    /// <summary>
    /// Filled on the first RankingViewOpen when left null, then kept and only reactivated on later
    /// opens.
    /// </summary>
    public GameObject rankingObj;
    public RankView rankingView;

    public GameObject otherPanel;

    /// <summary>
    /// Hidden by MainAchieveCheck when the user data has isAdBlock set.
    /// </summary>
    public GameObject adBlockBtnObj;

    // 플레이모드 관련
    public PlayMode playMode;

    // Bottom UI
    public GameObject bottomUIObj;

    public GameObject facebookBtnObj;

    // Option관련
    public OptionView optionViewCS;

    // 스킨 관련
    public GameObject skinPref;
    public SkinView skinView;
    public GameObject newSkin;

    public GameObject shopPrefObj;
    public ShopView shopView;

    /// <summary>
    /// MakeLoadingPref builds it hidden, and LoadingViewOn and LoadingViewOff then only toggle it.
    /// </summary>
    public GameObject loadingPref;

    public GameObject calrendarPref;
    public CalrendarController calrendarControl;


    /// <summary>
    /// Private, so only QuitPrefOpen creates it, parented under otherPanel; later calls reactivate
    /// the same instance.
    /// </summary>
    private GameObject quitPref;

    /// <summary>
    /// InitView hides this board, but ReplayViewOpen never reaches InitView while the board is
    /// already active.
    /// </summary>
    public GameObject replayPref;


    private void OnEnable()
    {
        // Resets the back-key counter each time this component is enabled, so presses counted on
        // another screen do not carry over.
        Singleton<FirebaseManager>.Instance.backKeyClick = 0;
    }

    // Awake
    public override void Awake()
    {
        // Bass클래스 Awake 함수 수행
        // Bass class Perform Awake function
        base.Awake();


        // Fisrt
        int first = PlayerPrefs.GetInt("first");
        // PlayerPrefs.GetInt returns 0 for a missing key, so a fresh install takes the tutorial
        // branch; any other stored value goes to the achievement check, which ends by opening the
        // main view.
        if (int.Equals(first, 0))
        {
            // NPC Talking
            TutorialViewOpen();
        }
        else
        {
            // Achievement도 체크
            StartCoroutine(MainAchieveCheck());
        }

        // StartCoroutine runs MainAchieveCheck only up to its first yield, so SaveData is called
        // before that coroutine's body continues on the next frame.
        GameDatabase.GetInstance().SaveData();

    }

    // Use this for initialization
    void Start () {
       
    }


    private void MakeLoadingPref()
    {
        if (loadingPref == null)
        {
            // Resources.Load returns null when nothing is found at this path, and Instantiate then
            // throws, so the prefab must stay under Resources/Pref.
            GameObject prefabObj = Resources.Load("Pref/nLoadingPref") as GameObject;
            loadingPref = Instantiate(prefabObj);
            // Assigning transform.parent keeps the world position, so local position and scale are
            // reset next to place the panel in otherPanel's own space.
            loadingPref.transform.parent = otherPanel.transform;
            loadingPref.transform.localPosition = new Vector3(0, 0, 0);
            loadingPref.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
            // Created hidden so that building it never shows it; LoadingViewOn activates it right
            // after.
            loadingPref.gameObject.SetActive(false);
        }

    }

    public void LoadingViewOn()
    {
        if (loadingPref == null)
        {
            MakeLoadingPref();
        }

        loadingPref.gameObject.SetActive(true);
    }

    public void LoadingViewOff()
    {
        if (loadingPref == null)
        {
            // Nothing to hide if the loading panel was never built.
            return;
        }

        loadingPref.gameObject.SetActive(false);
    }

    // 전체화면 초기화.
    public void InitView()
    {
        // 일단 OFF
        for (int i = 0; i < viewObjArr.Length; i++)
        {
            // The open methods use index 0 for main, 1 for option, 2 for play mode and 3 for
            // tutorial; a null entry here throws and stops the rest of InitView.
            viewObjArr[i].gameObject.SetActive(false);
        }

        // Lazily created panels stay null until first opened, hence the null checks before hiding
        // them.
        if (skinPref != null && skinPref.gameObject.activeSelf)
        {
            skinPref.SetActive(false);
        }

        if (calrendarPref != null && calrendarPref.gameObject.activeSelf)
        {
            calrendarPref.SetActive(false);
        }

        if (shopPrefObj != null && shopPrefObj.gameObject.activeSelf)
        {
            shopPrefObj.gameObject.SetActive(false);
        }

        if (rankingObj != null && rankingObj.gameObject.activeSelf)
        {
            rankingObj.gameObject.SetActive(false);
        }

        if (replayPref != null && replayPref.gameObject.activeSelf)
        {
            replayPref.gameObject.SetActive(false);
        }

        // New Skin 이미지 처리
        if (Singleton<FirebaseManager>.Instance.isNewSkin)
        {
            // Set on every InitView call, so the new-skin badge follows FirebaseManager.isNewSkin
            // whenever any view opens.
            newSkin.gameObject.SetActive(true);
        }
        else
        {
            newSkin.gameObject.SetActive(false);
        }

        // isCallAds guards the ad setup, so it runs at most once while the flag stays set.
        if (!Singleton<FirebaseManager>.Instance.isCallAds)
        {
            //광고 호출
            // The flag is set only once the ads are requested, so an offline call leaves them to a
            // later call made online.
            if (Application.internetReachability != NetworkReachability.NotReachable)
            {
                Singleton<FirebaseManager>.Instance.isCallAds = true;
                Singleton<AdsManager>.Instance.InitAdmobBanner();
                Singleton<AdsManager>.Instance.InitAdmobInterstitial();
                Singleton<AdsManager>.Instance.RequestRewardBasedVideo();
            }

        }
    }

    // Main 화면 설정
    public void MainViewOpen()
    {
        InitView();
        // InitView has already hidden every view, so only the main view and the bottom bar end up
        // visible.
        viewObjArr[0].SetActive(true);
        bottomUIObj.gameObject.SetActive(true);

        //main bgm
        Singleton<SoundManager>.Instance.MainSoundPlay(mainBgmType.MAIN);
    }


    // 업적을 체크하여 달성되었는지 여부와 기달성건인지 체크 
    public IEnumerator MainAchieveCheck()
    {
        // Yielding a plain object only makes the coroutine resume on the next frame; it does not
        // wait for mUserData to finish loading.
        yield return Singleton<FirebaseManager>.Instance.mUserData;

        if (Singleton<FirebaseManager>.Instance.mUserData.isAdBlock == true)
        {
            // 클릭 안함.
            adBlockBtnObj.gameObject.SetActive(false);
            // Moves the bottom bar to y -100.5, z -5 once the ad-block button is gone.
            bottomUIObj.gameObject.transform.localPosition = new Vector3(0, -100.5f, -5);
        }

        // 인벤토리 체크
        for (int i = 0; i < Singleton<FirebaseManager>.Instance.mUserData.GetUserSkinList().Count; i++)
        {
            string checkString = Singleton<FirebaseManager>.Instance.mUserData.GetPossessSkin(i);

            // bool.Parse accepts only "true" or "false" in any letter case and throws
            // FormatException otherwise, which would end this coroutine before the main view
            // opens.
            bool isCheck = bool.Parse(checkString);
            if (isCheck)
            {

            }
        }

        // Queued on the dispatcher before the lambda below, so the mute coroutine is handed over
        // ahead of the main view opening.
        UnityMainThreadDispatcher.Instance().Enqueue(Singleton<SoundManager>.Instance.SetSoundMute());

        UnityMainThreadDispatcher.Instance().Enqueue(() =>
        {

            // 메인 화면 출력
            MainViewOpen();

        });




    }

    // Option 화면 설정
    public void OptionViewOpen()
    {
        Singleton<SoundManager>.Instance.NormalButtonClickSound();
        InitView();
        viewObjArr[1].SetActive(true);
    }

    // Tutorial View Open
    public void TutorialViewOpen()
    {
        int first = PlayerPrefs.GetInt("first");
        // On first launch Awake calls this before anything else is shown, so InitView is skipped;
        // later calls clear the other views first.
        if (!int.Equals(first, 0))
        {
            InitView();
        }
        viewObjArr[3].gameObject.SetActive(true);

    }


    public void GetReadRankingJson()
    {
        // 인터넷 연결 체크
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            // When offline, the quit popup is shown instead of requesting the ranking, and no
            // click sound plays.
            MonoSingletonBase<MainUIManager>.Instance.QuitPrefOpen();
            return;
        }

        // インターネット接続
        Singleton<SoundManager>.Instance.NormalButtonClickSound();

        // The argument is 1 here and 2 in GetRankingJson; it is passed to CallRankingJson as is.
        UnityMainThreadDispatcher.Instance().Enqueue(Singleton<FirebaseManager>.Instance.CallRankingJson(1));


    }
    public void GetRankingJson()
    {
        // 인터넷 연결 체크
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            Scene activeSceneName = SceneManager.GetActiveScene();
            
            // When offline, the popup comes from whichever controller owns the active scene; in a
            // scene with neither name, both checks fall through and the request below is still
            // queued.
            if (activeSceneName.name.Equals("MainScene"))
            {
                MonoSingletonBase<MainUIManager>.Instance.QuitPrefOpen();
                return;
            }
                

            if (SceneManager.GetActiveScene().name.Equals("GameScene"))
            {
                MonoSingletonBase<GameViewController>.Instance.QuitPrefOpen();
                return;
            }
            
        }

        // Queued without a click sound, unlike GetReadRankingJson.
        UnityMainThreadDispatcher.Instance().Enqueue(Singleton<FirebaseManager>.Instance.CallRankingJson(2));

       
    }

    // PlayMode View Open
    public void PlayModeViewOpen()
    {
        Singleton<SoundManager>.Instance.NormalButtonClickSound();
        InitView();
        viewObjArr[2].SetActive(true);
    }

    // ReplayView Open
    public IEnumerator ReplayViewOpen(JSONObject js)
    {
      
        // Resumes one frame later before the JSON is read, as with any plain object that is
        // yielded.
        yield return js;

        Singleton<SoundManager>.Instance.NormalButtonClickSound();
        if (replayPref != null)
        {
            // The float field n is cast to int with truncation, so 3.0 gives skin 3; a null js
            // throws here.
            Singleton<ReplayCellManager>.Instance.selectSkinNum = (int)js["inuseskin"].n;

            if (replayPref.gameObject.activeSelf)
            {
                // When the board is already showing, only the skin number above changes and the
                // board is not set up again.
                yield break;
            }

   
        }

        InitView();
        // The bottom bar stays hidden while the replay board is on screen, and MainViewOpen turns
        // it back on.
        bottomUIObj.gameObject.SetActive(false);

        if (replayPref == null)
        {
            GameObject prefabObj = Resources.Load("Pref/ReplayCellBoard") as GameObject;
            replayPref = Instantiate(prefabObj);
            replayPref.name = "replayPref";
            replayPref.transform.parent = otherPanel.gameObject.transform;
            replayPref.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
            replayPref.gameObject.SetActive(true);
        }
        else
        {
            replayPref.gameObject.SetActive(true);
        }

        // Set again because the first-creation path skipped the assignment above; ReplayInit then
        // builds the board from the same JSON.
        Singleton<ReplayCellManager>.Instance.selectSkinNum = (int)js["inuseskin"].n;
        Singleton<ReplayCellManager>.Instance.ReplayInit(js);
    }

    // QuitPref Open
    public void QuitPrefOpen()
    {
        // 체크해서 이미 켜져있으면 다시 실행하면 안됨.
        if (quitPref != null && quitPref.gameObject.activeSelf)
        {
            // An already visible popup is left as it is, so repeated offline actions do not stack
            // popups.
            return;
        }

        if (quitPref == null)
        {
            GameObject prefabObj = Resources.Load("Pref/QuitPref") as GameObject;
            quitPref = Instantiate(prefabObj);
            quitPref.name = "RankingPref";
            // Parented under otherPanel like the loading and replay panels, while the ranking,
            // shop, calendar and skin panels go under this object.
            quitPref.transform.parent = otherPanel.gameObject.transform;
            quitPref.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
            quitPref.gameObject.SetActive(true);
        }
        else
        {
            quitPref.gameObject.SetActive(true);
        }
    }

    // Ranking View Open
    public void RankingViewOpen()
    {
        // 만약에 랭킹이 있다면 있는경우면 다시 그리면 안된다.
        if (rankingObj != null && rankingObj.gameObject.activeSelf)
        {
            // Keeps an open ranking from being redrawn, since InitView below would otherwise hide
            // it and the list would be rebuilt.
            return;
        }

        InitView();

        if (rankingObj == null)
        {
            GameObject prefabObj = Resources.Load("Pref/RankingPref") as GameObject;
            rankingObj = Instantiate(prefabObj);
            rankingObj.name = "RankingPref";
            rankingObj.transform.parent = this.gameObject.transform;
            rankingObj.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
            rankingObj.gameObject.SetActive(true);
        }
        else
        {
            rankingObj.gameObject.SetActive(true);
        }

        if (rankingView == null)
        {
            rankingView = rankingObj.GetComponent<RankView>();
        }

        // Hides the loading panel, if one was built, before the list is drawn from
        // FirebaseManager.rankSortList.
        MonoSingletonBase<MainUIManager>.Instance.LoadingViewOff();
        rankingView.RankingScrollView(Singleton<FirebaseManager>.Instance.rankSortList);
    }

    // Shop View Open
    public void ShopViewOpen()
    {
        if (shopPrefObj != null && shopPrefObj.gameObject.activeSelf)
        {
            return;
        }

        InitView();

        if (shopPrefObj == null)
        {
            GameObject prefabObj = Resources.Load("Pref/ShopPref") as GameObject;
            shopPrefObj = Instantiate(prefabObj);
            shopPrefObj.name = "shopPref";
            shopPrefObj.transform.parent = this.gameObject.transform;
            // A new instance keeps the active state saved in the prefab, since only the else
            // branch calls SetActive(true).
            shopPrefObj.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);


        }
        else
        {
            shopPrefObj.gameObject.SetActive(true);
        }

        if (shopView == null)
        {
            shopView = shopPrefObj.GetComponent<ShopView>();

        }

        // InitShop runs on every open, not only when the panel is first created.
        shopView.InitShop();
    }

    // Calrendar View Open
    public void CalrendarViewOpen()
    {
        // 인터넷 연결 체크
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            // The network check comes before the already-open check, so the popup appears even
            // while the calendar is showing.
            QuitPrefOpen();
            return;
        }

        if (calrendarPref != null && calrendarPref.gameObject.activeSelf)
        {
            return;
        }

        InitView();

        if (calrendarPref == null)
        {
            GameObject prefabObj = Resources.Load("Pref/CalrendarPref") as GameObject;
            calrendarPref = Instantiate(prefabObj);
            calrendarPref.name = "calrendarPref";
            calrendarPref.transform.parent = this.gameObject.transform;
            // As with the shop, a fresh instance keeps the prefab's saved active state.
            calrendarPref.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);

        }
        else
        {
            calrendarPref.gameObject.SetActive(true);
        }

        if (calrendarControl == null)
        {
            calrendarControl = calrendarPref.GetComponent<CalrendarController>();
        }
        calrendarControl.CalrendarInit();
    }

    // Skin View Open
    public void SkinViewOpen()
    {
        // The skin music starts before the already-open check, so it is requested even when the
        // skin view is already showing.
        Singleton<SoundManager>.Instance.MainSoundPlay(mainBgmType.SKIN);

        if (skinPref != null && skinPref.gameObject.activeSelf)
        {
            return;
        }

        InitView();

        if (skinPref == null)
        {
            GameObject prefabObj = Resources.Load("Pref/SkinScrollPref") as GameObject;
            skinPref = Instantiate(prefabObj);
            skinPref.name = "SkinScroll";
            skinPref.transform.parent = this.gameObject.transform;
            skinPref.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);

        }
        else
        {
            skinPref.gameObject.SetActive(true);
        }

        if (skinView == null)
        {
            skinView = skinPref.GetComponent<SkinView>();

        }

        // Each open passes the whole skin dictionary from mUserData to the scroll view.
        Dictionary<string, string> skinList = Singleton<FirebaseManager>.Instance.mUserData.GetUserSkinList();
        skinView.SkinScrollView(skinList);
    }

    // 비디오 광고보기.
    public void ShowVideoAds()
    {
    }

    // 長告表示
    public void ShowInterstitialAds()
    {
        // 電面全体長告
        Singleton<AdsManager>.Instance.ShowInterstitialAd();
    }

    // フェイスブックいいね
    public void FaceBookLike()
    {
        Application.OpenURL("https://www.facebook.com/examplegamestudio/");
        // The coroutine is started on this component, so it stops if this object is disabled or
        // destroyed; 7 is passed to SkinAchieveRegistor as is.
        StartCoroutine(Singleton<FirebaseManager>.Instance.SkinAchieveRegistor(7));
    }

    // レビューを書く
    public void ReviewLink()
    {
        Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.puzzleplus");
    }

    public void TestClick()
    {
       // Opens the same page as FaceBookLike but starts no achievement coroutine.
       Application.OpenURL("https://www.facebook.com/examplegamestudio/");
    }
}
