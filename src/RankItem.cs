/*
 * Fills one leaderboard row from a ranking JSON entry and keeps that entry so a later replay click
 * can pass it to a reward ad. The shared RankView's rankViewRankType decides whether the "score"
 * or the "number" field is shown and checked.
 */
using System;
using System.Text.RegularExpressions;
using UnityEngine;

public class RankItem : MonoBehaviour {

    public UILabel rankLabel;
    public UISprite countryFlagSpr;
    public UILabel nameLabel;
    public UILabel rankScoreLabel;
    public UISprite rankBG;

    JSONObject rankJson = new JSONObject();
    // Use this for initialization
    void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}


    public void SetRankItem(int idx , JSONObject _rJsItem) {

        rankJson = _rJsItem;

        // idx is zero-based, so the first row shows rank 1; the own-row checks below compare
        // against the same idx+1.
        rankLabel.text = (idx+1) + "";
        string nickName = string.Empty;

        if (rankJson["googleName"] != null && !String.IsNullOrEmpty(rankJson["googleName"].str)) {
            nickName = rankJson["googleName"].str;
            nickName = Regex.Unescape(nickName);
        } else {
            nickName = String.Empty;
        }

        nameLabel.text = nickName;

        if (Singleton<RankView>.Instance.rankViewRankType == RankType.SCORE) {
            // Zero is written out directly because "###,#" prints nothing for 0; other values get
            // group separators, e.g. 12345 shows as 12,345.
            if((int)rankJson["score"].n == 0) {
                rankScoreLabel.text = "0";
            } else {
                rankScoreLabel.text = String.Format("{0:###,#}", rankJson["score"].n);
            }

            // The row whose position equals the player's own rank gets the highlight background.
            if((idx+1) == Singleton<FirebaseManager>.Instance.GetMyScoreRank()) {
                rankBG.spriteName = "rankBGMy";
            } else {
                rankBG.spriteName = "ranking-bg";
            }
        } else if (Singleton<RankView>.Instance.rankViewRankType == RankType.NUMBER) {

            if ((int)rankJson["number"].n == 0) {
                rankScoreLabel.text = "0";
            } else {
                rankScoreLabel.text = String.Format("{0:###,#}", rankJson["number"].n);
            }

            if ((idx + 1) == Singleton<FirebaseManager>.Instance.GetMyNumberRank()) {
                rankBG.spriteName = "rankBGMy";
            } else {
                rankBG.spriteName = "ranking-bg";
            }
        }

        

        // The lowercased country code is used directly as the flag sprite name.
        string countryCode = _rJsItem["countrycode"].str.ToLower();
        countryFlagSpr.spriteName = countryCode;
    }


    public void ReplayClick() {
        if(Singleton<RankView>.Instance.rankViewRankType == RankType.SCORE) {
            // A row with no positive value starts no replay ad.
            if ((int)rankJson["score"].n <= 0) {
                return;
            }
            Singleton<AdsManager>.Instance.ShowRewardBaseAd("replay", rankJson);
        } else if(Singleton<RankView>.Instance.rankViewRankType == RankType.NUMBER) {
            if ((int)rankJson["number"].n <= 0) {
                return;
            }
            Singleton<AdsManager>.Instance.ShowRewardBaseAd("replay", rankJson);
        }
        
    }
}
