using System;
using System.Text.RegularExpressions;
using UnityEngine;

/// <summary>
/// The player's own line on the ranking screen: rank, name, best result and country flag for the
/// ranking type RankView shows. It fills itself whenever the ranking screen is shown.
/// </summary>
public class MyRankInfo : MonoBehaviour
{
	public UILabel rankLabel;
	public UISprite countryFlagSpr;
	public UILabel nameLabel;
	public UILabel scoreLabel;

	void OnEnable()
	{
		InfoInit();
	}

	/// <summary>
	/// A rank of 0 means the player is not in the loaded ranking and is shown as "-".
	/// </summary>
	public void InfoInit()
	{
		UserData user = Singleton<FirebaseManager>.Instance.mUserData;
		int rank = 0;
		int value = 0;

		if (Singleton<RankView>.Instance.rankViewRankType == RankType.SCORE) {
			rank = Singleton<FirebaseManager>.Instance.GetMyScoreRank();
			value = user.userHighScore;
		} else if (Singleton<RankView>.Instance.rankViewRankType == RankType.NUMBER) {
			rank = Singleton<FirebaseManager>.Instance.GetMyNumberRank();
			value = user.userHighNumber;
		}

		rankLabel.text = rank > 0 ? rank + "" : "-";
		nameLabel.text = String.IsNullOrEmpty(user.userName) ? String.Empty : Regex.Unescape(user.userName);
		// The ###,# format gives an empty string for zero, as in RankItem.
		scoreLabel.text = value == 0 ? "0" : String.Format("{0:###,#}", value);
		countryFlagSpr.spriteName = String.IsNullOrEmpty(user.userCountryCode) ? String.Empty : user.userCountryCode.ToLower();
	}
}
