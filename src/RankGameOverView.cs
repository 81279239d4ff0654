/*
 * Fills the end-of-game panel from BoardCellManager and FirebaseManager state each time it is
 * enabled, and wires its buttons to restart, home, share, shop and reward-ad actions. OnEnable
 * always runs InitStats, which tallies the first three collected items into BoardCellManager's
 * counters and prints the final and best scores. In rank mode, InitRankMode runs first to draw the
 * admission-ticket slots and set isMaxTicket. While isMaxTicket is false in rank mode, Update
 * polls CheckTicket every frame to show the countdown and grant tickets once the stored time has
 * passed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography.X509Certificates;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class RankGameOverView : MonoBehaviour {


    public GameObject rankValueObj;
    public GameObject singleRestartObj;
    public GameObject homeObj;
    public GameObject shareObj;
    public GameObject adsBlock;

    public UISprite[] playValueSpr;
    public UILabel playValueLabel;
    public UILabel playValueTimeLabel;

    public UILabel endNumberLabel;
    public UILabel endScoreLabel;
    public UILabel NumberLabel;
    public UILabel scoreLabel;
    public UILabel bestScoreLabel;
    public UILabel bestNumberLabel;
    public UILabel keyCntLabel;
    public UILabel undoCntLabel;
    public UILabel hammerCntLabel;
    public UILabel magicstickCntLabel;

    /// <summary>
    /// Read by Update each frame; false means the ticket slots are not full, so CheckTicket keeps
    /// polling.
    /// </summary>
    public bool isMaxTicket = true;

    private void OnEnable()
    {
        // Only rank mode runs InitRankMode, and it must come before InitStats; the other two
        // branches behave the same.
        if (BoardCellManager.isRankMode) {
            InitRankMode();
            InitStats();
        } else if (BoardCellManager.isCalrendarPlay) {
            InitStats();
        } else {
            InitStats();
        }
    }
    
    void Awake () {
    }

	void Start () {
    }

    void InitStats() {

        // Rank mode shows the ticket row and hides the single-mode restart button; otherwise the
        // restart button shows and the ticket row is hidden.
        if (BoardCellManager.isRankMode) {
            rankValueObj.gameObject.SetActive(true);
            homeObj.gameObject.SetActive(true);
            shareObj.gameObject.SetActive(true);
            singleRestartObj.gameObject.SetActive(false);
        } else {
            rankValueObj.gameObject.SetActive(false);
            homeObj.gameObject.SetActive(true);
            shareObj.gameObject.SetActive(true);
            singleRestartObj.gameObject.SetActive(true);
        }


        // Strips null or empty names in place; i is stepped back after each RemoveAt so the entry
        // that shifted into slot i is checked too, e.g. ["key","","","undo"] becomes
        // ["key","undo"].
        for(int i = 0; i< MonoSingletonBase<BoardCellManager>.Instance.getItemList.Count; i++) {
            string itemName = MonoSingletonBase<BoardCellManager>.Instance.getItemList[i];
            if (String.IsNullOrEmpty(itemName)) {
                MonoSingletonBase<BoardCellManager>.Instance.getItemList.RemoveAt(i);
                i--;
            }
        }

        int itemCnt = MonoSingletonBase<BoardCellManager>.Instance.getItemList.Count;
        // The four counters are reset so that reopening the panel recounts from zero rather than
        // adding to the last totals.
        MonoSingletonBase<BoardCellManager>.Instance.getkeyCnt = 0;
        MonoSingletonBase<BoardCellManager>.Instance.getundoCnt = 0;
        MonoSingletonBase<BoardCellManager>.Instance.getmagicstickCnt = 0;
        MonoSingletonBase<BoardCellManager>.Instance.gethammerCnt = 0;

        int itemSetCnt = 0;

        if (itemCnt > 0) {
            adsBlock.gameObject.SetActive(false);
            for (int i = 0; i < itemCnt; i++) {

                // Only the first three entries are counted, and a name matching no case still uses
                // up one of the three, e.g. ["key","coin","undo","hammer"] yields key 1, undo 1,
                // hammer 0.
                if (itemSetCnt == 3) {
                    break;
                }

                string itemStr = MonoSingletonBase<BoardCellManager>.Instance.getItemList[i];
                if (!String.IsNullOrEmpty(itemStr)) {
                    switch (itemStr) {
                        case "key":
                            MonoSingletonBase<BoardCellManager>.Instance.getkeyCnt++;
                            break;
                        case "undo":
                            MonoSingletonBase<BoardCellManager>.Instance.getundoCnt++;
                            break;
                        case "magicstick":
                            MonoSingletonBase<BoardCellManager>.Instance.getmagicstickCnt++;
                            break;
                        case "hammer":
                            MonoSingletonBase<BoardCellManager>.Instance.gethammerCnt++;
                            break;
                    }
                    itemSetCnt++;
                }
            }
        } else {
            // An empty item list shows adsBlock, and all four counters stay at zero.
            adsBlock.gameObject.SetActive(true);
        }
        keyCntLabel.text = string.Format("x{0}", MonoSingletonBase<BoardCellManager>.Instance.getkeyCnt);
        undoCntLabel.text = string.Format("x{0}", MonoSingletonBase<BoardCellManager>.Instance.getundoCnt);
        hammerCntLabel.text = string.Format("x{0}", MonoSingletonBase<BoardCellManager>.Instance.gethammerCnt);
        magicstickCntLabel.text = string.Format("x{0}", MonoSingletonBase<BoardCellManager>.Instance.getmagicstickCnt);
      
        // The final score is the board total plus comboValue, e.g. 3000 on the board with a 250
        // combo shows 3250; the same values fill endNumberLabel and endScoreLabel below.
        NumberLabel.text = MonoSingletonBase<BoardCellManager>.Instance.FindHighNumber() + "";
        scoreLabel.text = (MonoSingletonBase<BoardCellManager>.Instance.GetAllNumber() + MonoSingletonBase<BoardCellManager>.Instance.comboValue).ToString();

        // Best values come from the rank fields or the single-play fields of mUserData, depending
        // on the mode.
        if (BoardCellManager.isRankMode) {
            bestScoreLabel.text = Singleton<FirebaseManager>.Instance.mUserData.userHighScore+ "";
            bestNumberLabel.text = Singleton<FirebaseManager>.Instance.mUserData.userHighNumber + "";
        } else {
            bestScoreLabel.text = Singleton<FirebaseManager>.Instance.mUserData.userSingleHighScore + "";
            bestNumberLabel.text = Singleton<FirebaseManager>.Instance.mUserData.userSingleHighNumber + "";
        }

        endNumberLabel.text = MonoSingletonBase<BoardCellManager>.Instance.FindHighNumber().ToString();
        endScoreLabel.text = (MonoSingletonBase<BoardCellManager>.Instance.GetAllNumber() + MonoSingletonBase<BoardCellManager>.Instance.comboValue).ToString();
    }

    // Update is called once per frame
    void Update () {
        // Polling stops once isMaxTicket turns true, either from InitRankMode or from a grant in
        // CheckTicket.
        if (!isMaxTicket && BoardCellManager.isRankMode) {
            CheckTicket();
        }
    }

    /// <summary>
    /// timeSpan is the stored userDateTime minus now, so it turns negative once that time has
    /// passed. Each granting branch sets isMaxTicket, so AddRankAdmissionTicket starts only once
    /// until InitRankMode runs again.
    /// </summary>
    void CheckTicket() {
        string dateTimeString = Singleton<FirebaseManager>.Instance.mUserData.userDateTime;
        System.DateTime loadedDateTime = System.Convert.ToDateTime(dateTimeString);
        TimeSpan timeSpan = loadedDateTime - System.DateTime.Now;
        int comp = System.DateTime.Compare(loadedDateTime, System.DateTime.Now);

        // An hour or more past grants five tickets at once.
        if (timeSpan.Days < 0 || timeSpan.Hours < 0) {
            StartCoroutine(Singleton<FirebaseManager>.Instance.AddRankAdmissionTicket(5));
            isMaxTicket = true;
        } else if (timeSpan.Minutes < 0) {
            // Less than an hour past, the ticket that was due comes with one more for each
            // addDateTime minutes elapsed since. The cast to int drops any fraction.
            float cntTicket = 1 + timeSpan.Minutes / -(Singleton<FirebaseManager>.Instance.addDateTime);
            Debug.Log("minu : " + cntTicket);

            // With 25 minutes past and an addDateTime of 10, timeSpan.Minutes is -25 and the count
            // comes to 3.
            StartCoroutine(Singleton<FirebaseManager>.Instance.AddRankAdmissionTicket((int)cntTicket));
            isMaxTicket = true;
        } else if (comp < 0 ) {
            isMaxTicket = true;
            StartCoroutine(Singleton<FirebaseManager>.Instance.AddRankAdmissionTicket(1));
        } else if (comp > 0 ) {
            playValueTimeLabel.text = string.Format("{0:00}:{1:00}", timeSpan.Minutes, timeSpan.Seconds );
        }
    }

    public void InitRankMode() {
        // Every slot is cleared first, so a smaller rankKey than last time leaves no stale checks.
        for(int i = 0; i< playValueSpr.Length; i++) {
            playValueSpr[i].spriteName = "playmode_checkoff";
        }

        int userKey = Singleton<FirebaseManager>.Instance.mUserData.rankKey;
        int maxKeyCnt = userKey;
        // At most five slots are lit, but the label keeps the raw count: with five slots, a
        // rankKey of 7 lights all five and reads "7/5".
        if (userKey >= 5) {
            userKey = 5;
        }

        for (int i = 0; i < userKey; i++) {
            playValueSpr[i].spriteName = "playmode_checkon";
        }

        playValueLabel.text = string.Format("{0}/{1}",maxKeyCnt,playValueSpr.Length);


        // A full row hides the countdown and stops polling; otherwise Update starts polling
        // CheckTicket.
        if (userKey >= playValueSpr.Length) {
            isMaxTicket = true;
            playValueTimeLabel.gameObject.SetActive(false);
        } else {
            isMaxTicket = false;
            playValueTimeLabel.gameObject.SetActive(true);
        } 
    }

    public void RestartRankMode() {
        MonoSingletonBase<BoardCellManager>.Instance.isOver = false;
        // With no tickets left the shop opens instead of a restart; either way isOver is cleared
        // and the panel hides.
        if (Singleton<FirebaseManager>.Instance.mUserData.rankKey <= 0) {
            MonoSingletonBase<GameViewController>.Instance.ShopViewOpen();
            this.gameObject.SetActive(false);
            return;
        }
        Singleton<FirebaseManager>.Instance.UseRankAdmissionTicket();
        this.gameObject.SetActive(false);
    }

    public void RestartSingleMode() {
        MonoSingletonBase<BoardCellManager>.Instance.isOver = false;
        MonoSingletonBase<BoardCellManager>.Instance.mUIManager.RestartViewOpen();
        this.gameObject.SetActive(false);

    }

    public void GoHome() {
        SceneManager.LoadSceneAsync("MainScene");
    }

    /// <summary>
    /// The coroutine is queued on UnityMainThreadDispatcher rather than started here, so it runs
    /// from the dispatcher's main-thread loop.
    /// </summary>
    public void ShareClick() {
        UnityMainThreadDispatcher.Instance().Enqueue(ShareScreenShot());
    }
    
    private IEnumerator ShareScreenShot()
    {
        // The timestamped name gives each capture its own file. CaptureScreenshot gets the bare
        // name, while imagePath prefixes persistentDataPath, where Unity writes relative names on
        // mobile platforms.
        string fileName = System.DateTime.Now.ToString("ScreenShot yyyy-MM-dd HH.mm.ss") + ".png";
        string imagePath = Application.persistentDataPath + "/" + fileName;
        
        //  스크린샷 찍기
        Application.CaptureScreenshot(fileName);

        //  프레임 끝까지 기다리기
        yield return new WaitForEndOfFrame();

        // 나누고자 하는 message.
        string message = "Cross2048";
        string URL = "https://play.google.com/store/apps/details?id=com.example.cross2048plus";
        
        //  딜레이 잠깐주기
        yield return new WaitForSeconds(1f);
        // The share call comes after the end-of-frame wait plus one second, which gives the
        // capture time to reach imagePath.
        SocialConnector.Share(message,URL,imagePath);
    }

    public void GetItemAds() {
        // No ad is offered if the item reward was already played or the item list is empty;
        // otherwise a "getitem" reward ad is requested.
        if (MonoSingletonBase<BoardCellManager>.Instance.isGetItemPlay) {
            return;
        }

        if (MonoSingletonBase<BoardCellManager>.Instance.getItemList.Count <= 0) {
            return;
        }
        Singleton<AdsManager>.Instance.ShowRewardBaseAd("getitem", null);
    }

    public void CallShopView() {
        MonoSingletonBase<GameViewController>.Instance.ShopViewOpen();
        this.gameObject.SetActive(false);
    }
}
