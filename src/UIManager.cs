/*
 * Singleton behaviour that drives the game screen's labels, buttons and popups from the user data
 * held by FirebaseManager and the board state in BoardCellManager. Awake hides every popup and
 * fills the best-score labels for the current mode. Each OnEnable refreshes the expect button.
 * Button handlers either open popups or hand work to the board, ad or Firebase managers.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIManager :MonoSingletonBase<UIManager>
{

    //windows
    public GameObject[]         popupView;

    public UILabel              scoreLabel;
    public UILabel              countLabel;
    public UILabel              numberLabel;

    public UILabel              bestScoreLabel;
    public UILabel              bestNumberLabel;

    public GameObject           adSpr;
    public GameObject           onOffExpectObj;
    public GameObject           expectNumGetBtn;

    /// <summary>
    /// Changed only by the two count methods, each of which also rewrites countLabel; it has no
    /// lower bound.
    /// </summary>
    private int                 count = 0;

    public GameObject           singleModeObj;
    public GameObject           rankModeObj;

    public UILabel              scoreRankLabel;
    public UILabel              numberRankLabel;

    public UIButton             expectBtn;
    public UILabel              expectLabel;

    void OnEnable()
    {        
        // Runs on every enable, so the expect button matches the isExpect flag whenever the object
        // is reactivated.
        UIInit();
    }

    public override void Awake()
    {
        base.Awake();        
        // Popups start hidden because InitPopupView deactivates all of them before the first
        // frame.
        InitPopupView();
    }

    void Start()
    {
        
    }
	
	void Update() 
	{

	}

    public void UIInit()
    {
        if (FirebaseManager.Instance.mUserData.isExpect)
        {
            expectBtn.GetComponentInChildren<UISprite>().spriteName = "game_ranking";
            // normalSprite is set as well as the child sprite so that NGUI's button restores this
            // sprite after hover or press.
            expectBtn.normalSprite = "game_ranking";
        } 
        else
        {
            expectBtn.GetComponentInChildren<UISprite>().spriteName = "numOff";
            expectBtn.normalSprite = "numOff";
        }
        // Called after the sprite is chosen, so the board's expect check follows the same flag.
        BoardCellManager.Instance.CheckExpect();
    }

    /// <summary>
    /// playing mode change single-rank
    /// </summary>
    public void SetPlayMode()
    {
        if(FirebaseManager.Instance.mUserData.isAdBlock)
        {
            adSpr.gameObject.SetActive(false);
        }
        // Rank mode shows the rank panel and fetches both rank positions; single mode only swaps
        // the panels.
        if (BoardCellManager.isRankMode)
        {
            singleModeObj.gameObject.SetActive(false);
            rankModeObj.gameObject.SetActive(true);

            scoreRankLabel.text = string.Format("SCORE RANKING - {0}", FirebaseManager.Instance.GetMyScoreRank());
            numberRankLabel.text = string.Format("NUMBER RANKING - {0}", FirebaseManager.Instance.GetMyNumberRank());
        } 
        else
        {
            singleModeObj.gameObject.SetActive(true);
            rankModeObj.gameObject.SetActive(false);
        }
    }

    public void CountPlusUpdate()
    {
        count++;
        countLabel.text = string.Format("count : {0}", count);
    }

    public void CountMinusUpdate()
    {
        count--;
        countLabel.text = string.Format("count : {0}", count);
    }

    public void ScoreUpdate(int val)
    {
        // The shown score includes the combo, e.g. val 120 with comboValue 30 displays "150".
        scoreLabel.text = string.Format("{0}", val + BoardCellManager.Instance.comboValue);
        numberLabel.text = string.Format("{0}", BoardCellManager.Instance.FindHighNumber());
    }

    public void ResetButtonClick()
    {
        // Rank mode asks for confirmation first; with ad block on, the board resets at once;
        // otherwise only an interstitial ad is shown here.
        if (BoardCellManager.isRankMode)
        {
            RestartViewOpen();
        }
        else if (FirebaseManager.Instance.mUserData.isAdBlock)
        {
            BoardCellManager.Instance.InitArrayCell();
        }
        else
        {
            Debug.Log("ResetButtonClick AdsManager.Instance.ShowInterstitialAd()");
            AdsManager.Instance.ShowInterstitialAd();
        }
    }

    public void RestartViewOpen()
    {
        // Index 0 of popupView is the restart popup, and index 1 is the pause popup.
        popupView[0].gameObject.SetActive(true);
    }

    /// <summary>
    /// init all elements for prepare gaming 
    /// </summary>
    private void InitPopupView()
    {
		for(int i = 0; i < popupView.Length; i++)
		{
            NGUITools.SetActive(popupView[i].gameObject, false);
		}

        // Best labels read the rank or single-mode records; adding string.Empty turns the number
        // into text.
        if (BoardCellManager.isRankMode)
        {
            bestNumberLabel.text = FirebaseManager.Instance.mUserData.userHighNumber + string.Empty;
            bestScoreLabel.text = FirebaseManager.Instance.mUserData.userHighScore + string.Empty;
        }
        else
        {
            bestNumberLabel.text = FirebaseManager.Instance.mUserData.userSingleHighNumber + string.Empty;
            bestScoreLabel.text = FirebaseManager.Instance.mUserData.userSingleHighScore + string.Empty;
        }
    }

    public void PauseBtnClick()
    {
        // Hides all popups first, so only the pause popup is left open.
        InitPopupView();
        SoundManager.Instance.NormalButtonClickSound();
        NGUITools.SetActive(popupView[1].gameObject, true);
    }

    public void ExpectNumberClick()
    {
        FirebaseManager.Instance.SetExpectNumber();
    }

    public void SetExpectLabel()
    {
        // Shows expectCount out of 100, e.g. 7 displays "7/100".
        expectLabel.text = string.Format("{0}/100", BoardCellManager.Instance.expectCount);
    }

    public void GetAddExpectNumberAds()
    {
        // Requests a rewarded ad tagged "expect" with no callback.
        AdsManager.Instance.ShowRewardBaseAd("expect", null);
    }

    public void ShopOpen()
    {
        MonoSingletonBase<GameViewController>.Instance.ShopViewOpen();
    }
}
