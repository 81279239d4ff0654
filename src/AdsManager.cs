using UnityEngine;
using GoogleMobileAds.Api;
using UnityEngine.SceneManagement;
using System;

public class AdsManager : Singleton<AdsManager> {

	public string android_banner_id;
	public string ios_banner_id;
	public string android_interstitial_id;
	public string ios_interstitial_id;

	public string android_adUnitVideoId;
	public string iod_adUnitVideoId;

  	private BannerView bannerView;
	private InterstitialAd interstitialAd;
	private RewardBasedVideoAd rewardBasedVideo;

	private string adsVideoType;

	private JSONObject adsJson;

	// The rewarded video unit of the platform the game runs on.
	private string adUnitVideoId {
		get {
			#if UNITY_IPHONE
			return iod_adUnitVideoId;
			#else
			return android_adUnitVideoId;
			#endif
		}
	}


	// 전면배너 사용시 카운트
	private static int interstitialCount = 0;

	protected AdsManager() { //초기화


	}

	// Use this for initialization
	void Start () {
	
	}

	public void InitAdmobBanner() {
		if (!Singleton<FirebaseManager>.Instance.mUserData.isAdBlock){
			this.RequestBannerAd();
			ShowBannerAd();
		}
	}

	public void InitAdmobInterstitial() {
		if (!Singleton<FirebaseManager>.Instance.mUserData.isAdBlock) {
			this.RequestInterstitialAd();
		}
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	// -----------------  Ads RewardBasedVideo -----------------
	public void RequestRewardBasedVideo(){
		if(rewardBasedVideo != null){
			if(rewardBasedVideo.IsLoaded())
				return;
		}
		
	 	// 광고 객체 생성
		this.rewardBasedVideo = RewardBasedVideoAd.Instance;
		// The instance is shared, so each handler is taken off before it is added again.

		// Called when an ad request has successfully loaded.
		rewardBasedVideo.OnAdLoaded -= HandleRewardBasedVideoLoaded;
   		rewardBasedVideo.OnAdLoaded += HandleRewardBasedVideoLoaded;
		// Called when an ad request failed to load.
        rewardBasedVideo.OnAdFailedToLoad -= HandleRewardBasedVideoFailedToLoad;
        rewardBasedVideo.OnAdFailedToLoad += HandleRewardBasedVideoFailedToLoad;
        // Called when an ad is shown.
        rewardBasedVideo.OnAdOpening -= HandleRewardBasedVideoOpened;
        rewardBasedVideo.OnAdOpening += HandleRewardBasedVideoOpened;
        // Called when the ad starts to play.
        rewardBasedVideo.OnAdStarted -= HandleRewardBasedVideoStarted;
        rewardBasedVideo.OnAdStarted += HandleRewardBasedVideoStarted;
        // Called when the user should be rewarded for watching a video.
        rewardBasedVideo.OnAdRewarded -= this.HandleRewardBasedVideoRewarded;
        rewardBasedVideo.OnAdRewarded += this.HandleRewardBasedVideoRewarded;
        // Called when the ad is closed.
        rewardBasedVideo.OnAdClosed -= HandleRewardBasedVideoClosed;
        rewardBasedVideo.OnAdClosed += HandleRewardBasedVideoClosed;
        // Called when the ad click caused the user to leave the application.
        rewardBasedVideo.OnAdLeavingApplication -= HandleRewardBasedVideoLeftApplication;
        rewardBasedVideo.OnAdLeavingApplication += HandleRewardBasedVideoLeftApplication;

		AdRequest request = new AdRequest.Builder().Build();

		rewardBasedVideo.LoadAd(request, adUnitVideoId);

		Debug.Log("RequestRewardBasedVideo Call  -----");
	}

	public void ShowRewardBaseAd(string _type , JSONObject _json = null) {
		if (Application.internetReachability == UnityEngine.NetworkReachability.NotReachable) {
			Scene currentScene = SceneManager.GetActiveScene();
			if (currentScene.name.Equals("MainScene")) {
				Debug.Log("GetRankingJson Call Not Connect Internet");

				MonoSingletonBase<MainUIManager>.Instance.QuitPrefOpen();
				return;
			}

			currentScene = SceneManager.GetActiveScene();
			if (currentScene.name.Equals("GameScene")) {
				MonoSingletonBase<GameViewController>.Instance.QuitPrefOpen();
				return;
			}
		}


		adsVideoType = _type;

		if (_json != null) {
			adsJson = _json;
		}

		Debug.Log("rewardBasedVideo.IsLoaded : " + _type);
		Debug.Log("adUnitVideoId : " + adUnitVideoId);

		if (rewardBasedVideo.IsLoaded()) {
			Debug.Log("Play Admob Show Video");
			rewardBasedVideo.Show();

		} else if (!rewardBasedVideo.IsLoaded()) {
			Debug.Log("No Show");
			AdRequest request = new AdRequest.Builder().Build();
			rewardBasedVideo.LoadAd(request, adUnitVideoId);

			switch(adsVideoType) {
				case "replay": {
					Debug.Log("replay Json : " + adsJson.Print());
					Scene currentScene = SceneManager.GetActiveScene();
					if (currentScene.name.Equals("MainScene")) {
						Debug.Log("MainScene Replay View Open");

						UnityMainThreadDispatcher.Instance().Enqueue(MonoSingletonBase<MainUIManager>.Instance.ReplayViewOpen(adsJson));
					} else {
						currentScene = SceneManager.GetActiveScene();
						if (currentScene.name.Equals("GameScene")) {
							Debug.Log("GameScene Replay View Open");

							UnityMainThreadDispatcher.Instance().Enqueue(MonoSingletonBase<GameViewController>.Instance.ReplayViewOpen(adsJson));
						}
					}
				} break;
				case "expect": {
					MonoSingletonBase<BoardCellManager>.Instance.expectCount = 100;
					MonoSingletonBase<BoardCellManager>.Instance.mUIManager.SetExpectLabel();
					MonoSingletonBase<BoardCellManager>.Instance.SetExpectNumber();
				}
				break;
				case "highnumber": {
					MonoSingletonBase<BoardCellManager>.Instance.isHighNumberAds = true;
				}
				break;
				case "remove": {
					MonoSingletonBase<BoardCellManager>.Instance.isContinue = true;
					MonoSingletonBase<BoardCellManager>.Instance.RemoveBasicNumber();
				}
				break;
				case "getitem": {
					StartCoroutine(MonoSingletonBase<BoardCellManager>.Instance.CallGetItemSend());
				}
				break;
			}
		}
	}

	public void HandleRewardBasedVideoRewarded(object sender, Reward args) {
		Debug.Log(
			string.Format("You just got {0} , {1} !",
				args.Amount,
				args.Type));

		switch(adsVideoType) {
			case "replay": {
				Debug.Log("replay Json : " + adsJson.Print());
				Scene currentScene = SceneManager.GetActiveScene();
				if (currentScene.name.Equals("MainScene")) {
					Debug.Log("MainScene Replay View Open");
					UnityMainThreadDispatcher.Instance().Enqueue(MonoSingletonBase<MainUIManager>.Instance.ReplayViewOpen(adsJson));
				} else {
					currentScene = SceneManager.GetActiveScene();
					if (currentScene.name.Equals("GameScene")) {
						Debug.Log("GameScene Replay View Open");
						
						UnityMainThreadDispatcher.Instance().Enqueue(MonoSingletonBase<GameViewController>.Instance.ReplayViewOpen(adsJson));
					}
				}
			}
			break;
			case "expect": {
				MonoSingletonBase<BoardCellManager>.Instance.expectCount = 100;
				MonoSingletonBase<BoardCellManager>.Instance.mUIManager.SetExpectLabel();
				MonoSingletonBase<BoardCellManager>.Instance.SetExpectNumber();
			}
			break;
			case "highnumber": {
				MonoSingletonBase<BoardCellManager>.Instance.isHighNumberAds = true;
			}
			break;
			case "remove": {
				MonoSingletonBase<BoardCellManager>.Instance.isContinue = true;
				MonoSingletonBase<BoardCellManager>.Instance.RemoveBasicNumber();
			}
			break;
			case "getitem": {
				StartCoroutine(MonoSingletonBase<BoardCellManager>.Instance.CallGetItemSend());
			}
			break;
		}

		InitAdmobBanner();

		if (Singleton<FirebaseManager>.Instance.mUserData.adsVideoPlayCount < 5) {
			Debug.Log("GEt AdsPlayCpund : " + Singleton<FirebaseManager>.Instance.mUserData.adsVideoPlayCount);

			UnityMainThreadDispatcher.Instance().Enqueue(Singleton<FirebaseManager>.Instance.CheckAdsPlayCount());
		}
	}

	// -----------------  Ads RewardBasedVideo Callback! -----------------
    public void HandleRewardBasedVideoLoaded(object sender, EventArgs args)
    {
        Debug.Log("HandleRewardBasedVideoLoaded");
    }

    public void HandleRewardBasedVideoFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
		Debug.Log("HandleRewardBasedVideoFailedToLoad");
    }

    public void HandleRewardBasedVideoOpened(object sender, EventArgs args)
    {
		Debug.Log("HandleRewardBasedVideoOpened");
    }

    public void HandleRewardBasedVideoStarted(object sender, EventArgs args)
    {
		Debug.Log("HandleRewardBasedVideoStarted");
    }

    public void HandleRewardBasedVideoClosed(object sender, EventArgs args)
    {
		if(rewardBasedVideo.IsLoaded() == false) {
			Debug.Log("Video is Close.. load go");
			AdRequest request = new AdRequest.Builder().Build();
			rewardBasedVideo.LoadAd(request, adUnitVideoId);
		}


		Debug.Log("HandleRewardBasedVideoClosed: "+ adsVideoType);

	}

    public void HandleRewardBasedVideoLeftApplication(object sender, EventArgs args)
    {
      	Debug.Log("HandleRewardBasedVideoLeftApplication");
    }

	// -----------------  Show Banner -----------------
	public void RequestBannerAd() {
		if(bannerView != null) {
			return;
		}


		string adUnitId = string.Empty;
		adUnitId= android_banner_id;
		#if UNITY_ANDROID
		adUnitId = android_banner_id;
        if( string.IsNullOrEmpty(adUnitId) )
            adUnitId = "ANDROID_BANNER_AD_UNIT_ID";
		#elif UNITY_IPHONE
		adUnitId = ios_banner_id;
		if( string.IsNullOrEmpty(adUnitId) )
			adUnitId = "IOS_BANNER_AD_UNIT_ID";
		#else
		adUnitId = "unexpected_platform";
		#endif


        // Create a smart banner at the bottom of the screen.
		bannerView = new BannerView(adUnitId, AdSize.SmartBanner, AdPosition.Bottom);

		AdRequest request = new AdRequest.Builder().Build();

		bannerView.LoadAd(request);
	}

	// -----------------  Ads Full Pop -----------------
	private void RequestInterstitialAd() {
		if(interstitialAd != null) {
			if(interstitialAd.IsLoaded())
				return;
		}

		string adUnitId = string.Empty;
		adUnitId= android_interstitial_id;
		#if UNITY_ANDROID
		adUnitId = android_interstitial_id;
		if( string.IsNullOrEmpty(adUnitId) )
			adUnitId = "ANDROID_INTERSTITIAL_AD_UNIT_ID";
		#elif UNITY_IPHONE
		adUnitId = ios_interstitial_id;
		if( string.IsNullOrEmpty(adUnitId) )
			adUnitId = "IOS_INTERSTITIAL_AD_UNIT_ID";
		#else
		adUnitId = "unexpected_platform";
		#endif

        // Create an interstitial.
        interstitialAd = new InterstitialAd(adUnitId);

        // Create empty ad request.
		AdRequest request = new AdRequest.Builder().Build();

        // Register for ad events.
        interstitialAd.OnAdClosed += HandleOnInterstitialAdClosed;

        // Load the interstitial with the request.
        interstitialAd.LoadAd(request);
	}

	public void ShowInterstitialAd() {

		Debug.Log("=== ShowInterstitialAd");

		if (Application.internetReachability == UnityEngine.NetworkReachability.NotReachable) {
			Scene currentScene = SceneManager.GetActiveScene();
			if (currentScene.name.Equals("MainScene")) {
				Debug.Log("GetRankingJson Call Not Connect Internet");

				MonoSingletonBase<MainUIManager>.Instance.QuitPrefOpen();
				return;
			}

			currentScene = SceneManager.GetActiveScene();
			if (currentScene.name.Equals("GameScene")) {
				currentScene = SceneManager.GetActiveScene();
				if (currentScene.name.Equals("GameScene")) {
					MonoSingletonBase<BoardCellManager>.Instance.mUIManager.RestartViewOpen();
				}
				return;
			}
		}
		if (Singleton<FirebaseManager>.Instance.mUserData.isAdBlock) {
			Scene currentScene = SceneManager.GetActiveScene();
			if (currentScene.name.Equals("GameScene")) {
				MonoSingletonBase<BoardCellManager>.Instance.mUIManager.RestartViewOpen();
			}
			return;
		}

		// None is made yet when the ads were first asked for offline.
		if (interstitialAd == null)
			RequestInterstitialAd();
		if (!interstitialAd.IsLoaded()) {
			AdRequest request = new AdRequest.Builder().Build();
			interstitialAd.LoadAd(request);
			interstitialCount++;
			Scene currentScene = SceneManager.GetActiveScene();
			if (currentScene.name.Equals("GameScene")) {
				MonoSingletonBase<BoardCellManager>.Instance.mUIManager.RestartViewOpen();
			}
			return;
		}

		interstitialCount++;
		if (interstitialCount >= 3){
			interstitialAd.Show();
		} else {
			Scene currentScene = SceneManager.GetActiveScene();
			if (currentScene.name.Equals("GameScene")) {
				MonoSingletonBase<BoardCellManager>.Instance.mUIManager.RestartViewOpen();
			}
		}
	}


	public void AdBannerClosed() {
		Debug.Log("HandleOnAdClosed");
		bannerView.Destroy();
		bannerView = null;
	}

	public void HandleOnInterstitialAdClosed(object sender, EventArgs args)
	{
		MonoBehaviour.print("HandleOnInterstitialAdClosed event received.");
		interstitialCount = 0;
		Scene currentScene = SceneManager.GetActiveScene();
		if (currentScene.name.Equals("GameScene")) {
			MonoSingletonBase<BoardCellManager>.Instance.mUIManager.RestartViewOpen();
		}

		interstitialAd.Destroy();
		RequestInterstitialAd();
	}

	// Show Banner
	public void ShowBannerAd() {
		bannerView.Show();
	}

}
