/*
 * Scene-level singleton that switches the game screen between the board UI and a set of overlay
 * panels: replay, ranking, calendar, shop, skin, quit and loading. Most overlay openers first hide
 * the pause, top, board and bottom views. They then instantiate their prefab from Resources under
 * otherPanel on first use, reuse it afterwards, and call an init method on its component.
 * GoGameView reverses this by showing the board views again and hiding the overlays. The game-over
 * and restart methods toggle the over views and hand control to BoardCellManager.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;
using System.Collections.Generic;


public class GameViewController : MonoSingletonBase<GameViewController>
{
	
	public GameObject otherPanel;
	public GameObject gameUIView;
	public GameObject gameUITopView;
	public GameObject gameUIBottomView;
	public GameObject gameBoardView;
	public GameObject gameOverView;
	public GameObject rankGameOverView;
	public RankGameOverView mRankGameoverView;
	public GameObject adsContinueObj;
	public GameObject highNumberPopup;
	public GameObject pauseView;
	public PauseView mPauseView;
	public GameObject skinPref;
	/// <summary>
	/// Private cache, filled from skinPref the first time the skin view is opened.
	/// </summary>
	SkinView skinView = null;
	public GameObject shopPrefObj;
    public ShopView shopView;
	public GameObject calrendarPref;
	public CalrendarController calrendarControl;
	public GameObject rankingObj;
	public RankView rankingView;
	public GameObject replayObj;
	public GameObject loadingPref;
	/// <summary>
	/// Created by QuitPrefOpen and reused on later calls.
	/// </summary>
	GameObject quitPref;


	/// <summary>
	/// Resets the shared back-key counter every time this component becomes enabled.
	/// </summary>
	private void OnEnable()
	{
		FirebaseManager.Instance.backKeyClick = 0;
	}

	public override void Awake ()
	{
		base.Awake ();

	}

	void Start()
	{
		SoundManager.Instance.MainSoundPlay (1);

	}

	private void Update()
	{
	}

	/// <summary>
	/// The loading panel is created inactive, so LoadingViewOn decides when it is shown.
	/// </summary>
	void MakeLoadingPref()
	{
		Debug.Log ("ENter");
		if (loadingPref == null) {
			Debug.Log ("LoadingPref make");
			GameObject prefabObj = Resources.Load ("Pref/nLoadingPref", typeof(GameObject)) as GameObject;
			loadingPref = Instantiate (prefabObj);
			loadingPref.transform.parent = otherPanel.transform;
			loadingPref.transform.localPosition = new Vector3 (0, 0, 0);
			loadingPref.transform.localScale = new Vector3 (1, 1, 1);
			loadingPref.gameObject.SetActive (false);
		}
	}

	public void LoadingViewOn()
	{
		if (loadingPref == null) {
			MakeLoadingPref ();
		}

		loadingPref.gameObject.SetActive (true);
	}

	public void LoadingViewOff()
	{
		// Calling LoadingViewOff before any LoadingViewOn does nothing, because the panel is only
		// created on demand.
		if (loadingPref == null) {
			return;
		}

		loadingPref.gameObject.SetActive (false);
	}

	public void adsContinuePopupOpen()
	{
		adsContinueObj.gameObject.SetActive (true);

	}
	public void HighNumberPopupOpen()
	{
		Debug.Log ("HighNumberPopupOpen");
		highNumberPopup.gameObject.SetActive (true);
	}

	/// <summary>
	/// A coroutine, so it must be started with StartCoroutine. Yielding the JSON object, which is
	/// not a yield instruction, only waits one frame before the replay setup continues. js must
	/// contain a numeric "inuseskin" field; its float value is truncated to an int skin number.
	/// </summary>
	public IEnumerator ReplayViewOpen(JSONObject js)
	{
		SoundManager.Instance.NormalButtonClickSound ();
		pauseView.gameObject.SetActive (false);
		gameUITopView.gameObject.SetActive (false);
		gameBoardView.gameObject.SetActive (false);
		NGUITools.SetActive (gameUIBottomView.gameObject, false);
		rankingObj.gameObject.SetActive (false);
		yield return js;
		if (replayObj != null) {
			ReplayCellManager.Instance.selectSkinNum = (int)js ["inuseskin"].n;
			// When the replay panel is already showing, only the skin number is refreshed and
			// ReplayInit is not called again.
			if (replayObj.gameObject.activeSelf == true) {
				yield break;
			}
		}

		if (replayObj == null) {
			GameObject prefabObj = Resources.Load ("Pref/ReplayCellBoard", typeof(GameObject)) as GameObject;
			replayObj = Instantiate (prefabObj);
			replayObj.name = "replayPref";
			replayObj.transform.parent = otherPanel.gameObject.transform;
			replayObj.transform.localScale = new Vector3 (1, 1, 1);
			replayObj.gameObject.SetActive (true);
		} else {
			replayObj.gameObject.SetActive (true);
		}
		ReplayCellManager.Instance.selectSkinNum = (int)js ["inuseskin"].n;
		ReplayCellManager.Instance.ReplayInit(js);

	}

	public void QuitPrefOpen()
	{
		// Returns if the quit panel is already showing. Unlike the other openers, it leaves the
		// current views visible.
		if (quitPref != null && quitPref.gameObject.activeSelf) {
			return;
		}
		if (quitPref == null) {
			GameObject prefabObj = Resources.Load ("Pref/QuitPref", typeof(GameObject)) as GameObject;
			quitPref = Instantiate (prefabObj);
			quitPref.name = "RankingPref";
			quitPref.transform.parent = otherPanel.gameObject.transform;
			quitPref.transform.localScale = new Vector3 (1, 1, 1);
			quitPref.gameObject.SetActive (true);
		} else {
			quitPref.gameObject.SetActive (true);
		}
	}

	public void RankingViewOpen()
	{
		SoundManager.Instance.NormalButtonClickSound ();
		pauseView.gameObject.SetActive (false);
		gameUITopView.gameObject.SetActive (false);
		gameBoardView.gameObject.SetActive (false);
		NGUITools.SetActive (gameUIBottomView.gameObject, false);

		// The replay panel is hidden here because it shares otherPanel with the ranking view.
		if (replayObj != null && replayObj.gameObject.activeSelf) {
			replayObj.gameObject.SetActive(false);
		}

		// When the ranking panel is already active, the method returns before the list is rebuilt
		// from rankSortList.
		if (rankingObj != null && rankingObj.gameObject.activeSelf) {
			return;
		}

		if (rankingObj == null) {
			GameObject prefabObj = Resources.Load ("Pref/RankingPref", typeof(GameObject)) as GameObject;
			rankingObj = Instantiate (prefabObj);
			rankingObj.name = "RankingPref";
			rankingObj.transform.parent = otherPanel.gameObject.transform;
			rankingObj.transform.localScale = new Vector3 (1, 1, 1);
			rankingObj.gameObject.SetActive (true);
		} else {
			rankingObj.gameObject.SetActive (true);
		}
      
        if (this.rankingView == null) {
            rankingView = rankingObj.GetComponent<RankView> ();
        }

               rankingView.RankingScrollView (FirebaseManager.Instance.rankSortList);
	}

	public void CalrendarView()
	{
		SoundManager.Instance.NormalButtonClickSound ();
		// When offline, the quit panel is shown instead, and the current views are left as they
		// are.
		if (Application.internetReachability == NetworkReachability.NotReachable) {
			QuitPrefOpen ();
			return;
		}
		pauseView.gameObject.SetActive (false);
		gameUITopView.gameObject.SetActive (false);
		gameBoardView.gameObject.SetActive (false);
		NGUITools.SetActive (gameUIBottomView.gameObject, false);

		if (calrendarPref != null && calrendarPref.gameObject.activeSelf) {
			return;
		}

		// A fresh instance is not activated explicitly; Instantiate keeps the prefab's saved
		// active state.
		if (calrendarPref == null) {
			GameObject prefabObj = Resources.Load ("Pref/CalrendarPref", typeof(GameObject)) as GameObject;
			calrendarPref = Instantiate (prefabObj);
			calrendarPref.name = "SkinScroll";
			calrendarPref.transform.parent = otherPanel.gameObject.transform;
			calrendarPref.transform.localScale = new Vector3 (1, 1, 1);
		} else {
			calrendarPref.gameObject.SetActive (true);
		}
		if (calrendarControl == null) {
			calrendarControl = calrendarPref.GetComponent<CalrendarController> ();
		}
		calrendarControl.CalrendarInit ();

	}

	public void ShopViewOpen()
	{
		SoundManager.Instance.NormalButtonClickSound ();
		pauseView.gameObject.SetActive (false);
		gameUITopView.gameObject.SetActive (false);
		gameBoardView.gameObject.SetActive (false);
		NGUITools.SetActive (gameUIBottomView.gameObject, false);

		if (shopPrefObj != null && shopPrefObj.gameObject.activeSelf) {
			return;
		}

		if (shopPrefObj == null) {
			GameObject prefabObj = Resources.Load ("Pref/ShopPref", typeof(GameObject)) as GameObject;
			shopPrefObj = Instantiate (prefabObj);
			shopPrefObj.name = "shopPref";
			shopPrefObj.transform.parent = otherPanel.gameObject.transform;
			shopPrefObj.transform.localScale = new Vector3 (1, 1, 1);
		} else {
			shopPrefObj.gameObject.SetActive (true);
		}

		// The component is looked up once and cached. It is then initialized on every open, so
		// InitShop runs each time the shop is shown.
		if(shopView == null){
			shopView = shopPrefObj.GetComponent<ShopView>();
		}

		shopView.InitShop ();
	}

	public void GoGameView()
    {
		SoundManager.Instance.NormalButtonClickSound ();
        NGUITools.SetActive(gameUIView.gameObject, true);
        NGUITools.SetActive(gameUITopView.gameObject, true);
        NGUITools.SetActive(gameBoardView.gameObject, true);
		NGUITools.SetActive (gameUIBottomView.gameObject, true);

		// Only the calendar, shop, ranking and skin overlays are hidden here; replayObj and
		// quitPref keep their current state.
		if (calrendarPref != null) {
			calrendarPref.gameObject.SetActive (false);
		}

		if (shopPrefObj != null) {
			shopPrefObj.gameObject.SetActive (false);
		}

		if (rankingObj != null) {
			rankingObj.gameObject.SetActive (false);
		}

		if (skinPref != null) {
			skinPref.gameObject.SetActive (false);
		}
    }

	public void GoHome()
    {
		SoundManager.Instance.NormalButtonClickSound ();
		// Reloads MainScene asynchronously, which replaces this scene and its lazily created
		// panels.
		SceneManager.LoadSceneAsync("MainScene");
    }

    public void GameOver()
    {
        NGUITools.SetActive(gameOverView.gameObject, true);
    }


    public void RankGameOver()
    {
		Debug.Log ("RankGameOVer");
        NGUITools.SetActive(rankGameOverView.gameObject, true);
    }

    public void RestartRankGame()
    {
        NGUITools.SetActive(rankGameOverView.gameObject, false);
        // The static flag is set first, so it is already in place when InitArrayCell runs.
        BoardCellManager.isRankMode = true;

		BoardCellManager.Instance.InitArrayCell ();
    }
    

    public void CalrendarGameOver()
    {
    }

	public void SkinChangeViewOpen()
	{
		SoundManager.Instance.NormalButtonClickSound ();
		pauseView.gameObject.SetActive (false);
		gameUITopView.gameObject.SetActive (false);
		gameBoardView.gameObject.SetActive (false);
		NGUITools.SetActive (gameUIBottomView.gameObject, false);

		if (skinPref != null && skinPref.activeSelf) {
			return;
		}

		if (skinPref == null) {
			GameObject prefabObj = Resources.Load ("Pref/SkinScrollPref", typeof(GameObject)) as GameObject;
			skinPref = Instantiate (prefabObj);
			skinPref.name = "SkinScroll";
			skinPref.transform.parent = otherPanel.gameObject.transform;
			skinPref.transform.localScale = new Vector3 (1, 1, 1);


		} else {
			skinPref.gameObject.SetActive (true);
		}
		if (skinView == null) {
			skinView = skinPref.GetComponent<SkinView> ();
		}
		// The skin list comes from the shared user data each time the view opens, so its contents
		// follow whatever mUserData holds at that moment.
		Dictionary<string, string> userSkinInfo = FirebaseManager.Instance.mUserData.GetUserSkinList ();
		skinView.SkinScrollView (userSkinInfo);
	}

	public void CompletSkinChange()
	{
		SoundManager.Instance.NormalButtonClickSound ();
		// Assumes SkinChangeViewOpen has already created skinPref. The pause view hidden on open
		// is not shown again here.
		skinPref.gameObject.SetActive (false);

		gameUITopView.gameObject.SetActive (true);
		gameBoardView.gameObject.SetActive (true);
		gameUIBottomView.gameObject.SetActive (true);

		 BoardCellManager.Instance.ChangeCellType ();

	}
}
