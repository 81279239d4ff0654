/*
 * Runs the leaderboard screen. It holds which ranking is selected, score or highest number,
 * restyles the two tab buttons to match, and has RankingScroll rebuild its list for that choice.
 * Other components read rankViewRankType through the shared Singleton instance to pick their data
 * fields. Closing returns to the main view or the game view, according to the active scene.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using UnityEngine;
using UnityEngine.SceneManagement;

public class RankView : Singleton<RankView> {

    public GameObject rankScrollViewBody;
    public RankingScroll rankingScroll;
    public MyRankInfo myRankInfo;
    
    public UIButton numberBtn;
    public UIButton scoreBtn;

    public UISprite numberSpr;
    public UISprite scoreSpr;

    public UILabel[] numberLabel;
    public UILabel[] scoreLabel;

    public RankType rankViewRankType = RankType.SCORE;
    protected RankView(){}

    void Start () {
    }

   
	
	// Update is called once per frame
	void Update () {
		
	}

    public void RankingScrollView(List<JSONObject> _rJS ) {
        NGUITools.SetActive(rankScrollViewBody.gameObject, true);
        CheckType();
        rankingScroll.InitRankingScroll();
    }

    public void SetRankTypeScroll(RankType _rts) {
        // The type is stored first because CheckType and the scroll rebuild both read it.
        rankViewRankType = _rts;
        CheckType();
        myRankInfo.InfoInit();
        rankingScroll.ResetRankScroll();
    }

    void CheckType() {
        // The selected tab gets rankBG1 with black text and the other tab gets game_bg with white
        // text; each label array must hold at least two entries.
        if(rankViewRankType == RankType.SCORE) {
            scoreBtn.normalSprite = "rankBG1";
            numberBtn.normalSprite = "game_bg";

            scoreSpr.spriteName = "rankBG1";
            numberSpr.spriteName = "game_bg";

            numberLabel[0].color = Color.white;
            numberLabel[1].color = Color.white;
            scoreLabel[0].color = Color.black;
            scoreLabel[1].color = Color.black;

        } else if(rankViewRankType == RankType.NUMBER) {
            scoreBtn.normalSprite = "game_bg";
            numberBtn.normalSprite = "rankBG1";

            scoreSpr.spriteName = "game_bg";
            numberSpr.spriteName = "rankBG1";

            numberLabel[0].color = Color.black;
            numberLabel[1].color = Color.black;
            scoreLabel[0].color = Color.white;
            scoreLabel[1].color = Color.white;
        }
    }

    public void MyRankReplay() {
        Debug.Log("MY RANK REPLAY CLICK");
        // Without a positive high score no replay is offered; otherwise the player's own JSON goes
        // to the "replay" reward ad.
        if(Singleton<FirebaseManager>.Instance.mUserData.userHighScore <= 0) {
            return;
        }

        JSONObject getReplayJson = Singleton<FirebaseManager>.Instance.mUserData.MyJson();
        Singleton<AdsManager>.Instance.ShowRewardBaseAd("replay", getReplayJson);
    }

    public void CloseRankView() {
        Scene currentScene = SceneManager.GetActiveScene();
        // In any scene other than these two, nothing happens.
        if (currentScene.name.Equals("MainScene")) {
            MonoSingletonBase<MainUIManager>.Instance.MainViewOpen();
        } else if(SceneManager.GetActiveScene().name.Equals("GameScene")) {
            MonoSingletonBase<GameViewController>.Instance.GoGameView();
        }
    }
}
