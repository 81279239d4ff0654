/*
 * Shows the rank admission-ticket slots on the pause screen and, while they are not full, counts
 * down to the next ticket and grants it once the stored time passes. OnEnable redraws the slots
 * through InitRankMode, which sets isMaxTicket. Update polls CheckTicket only while that flag is
 * false. Unlike the game-over panel, polling here does not check rank mode.
 */
using System.Security.Cryptography.X509Certificates;
using UnityEngine;

public class RankPauseStats : MonoBehaviour {
    public UISprite[] playValueSpr;
    public UILabel playValueLabel;
    public UILabel playValueTimeLabel;
    public bool isMaxTicket = true;

    private void OnEnable() {
        InitRankMode();
    }

    // Use this for initialization
    void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
        // Once a grant or a full row sets isMaxTicket, polling stops until the panel is enabled
        // again.
        if (!isMaxTicket) {
            CheckTicket();
        }
	}

    void CheckTicket() {
        string dateTimeString = Singleton<FirebaseManager>.Instance.mUserData.userDateTime;
        System.DateTime loadedDateTime = System.Convert.ToDateTime(dateTimeString);
        System.TimeSpan timeSpan = loadedDateTime - System.DateTime.Now;
        int comp = System.DateTime.Compare(loadedDateTime, System.DateTime.Now);

        // Over an hour past grants five tickets. Under an hour grants one plus a count from
        // addDateTime, e.g. 25 minutes past with an addDateTime of 10 gives 3. Under a minute
        // grants one, and a time still ahead shows the mm:ss left.
        if (timeSpan.Days < 0 || timeSpan.Hours < 0) {
            StartCoroutine(Singleton<FirebaseManager>.Instance.AddRankAdmissionTicket(5));
            isMaxTicket = true;
        } else if (timeSpan.Minutes < 0) {
            float cntTicket = 1 + timeSpan.Minutes / -(Singleton<FirebaseManager>.Instance.addDateTime);
            Debug.Log("minu : " + cntTicket);
            StartCoroutine(Singleton<FirebaseManager>.Instance.AddRankAdmissionTicket((int)cntTicket));
            isMaxTicket = true;
        } else if (comp < 0) {
            isMaxTicket = true;
            StartCoroutine(Singleton<FirebaseManager>.Instance.AddRankAdmissionTicket(1));
        } else if (comp > 0) {
            playValueTimeLabel.text = string.Format("{0:00}:{1:00}", timeSpan.Minutes, timeSpan.Seconds);
        }
    }

    public void InitRankMode() {
        for (int i = 0; i < playValueSpr.Length; i++) {
            playValueSpr[i].spriteName = "playmode_checkoff";
        }

        int userKey = Singleton<FirebaseManager>.Instance.mUserData.rankKey;
        int maxKeyCnt = userKey;
        if (userKey >= 5) {
            userKey = 5;
        }

        for (int i = 0; i < userKey; i++) {
            playValueSpr[i].spriteName = "playmode_checkon";
        }

        playValueLabel.text = string.Format("{0}/{1}", maxKeyCnt, playValueSpr.Length);

        if (userKey >= playValueSpr.Length) {
            isMaxTicket = true;
            playValueTimeLabel.gameObject.SetActive(false);
        } else {
            isMaxTicket = false;
            playValueTimeLabel.gameObject.SetActive(true);
        }
    }
}
