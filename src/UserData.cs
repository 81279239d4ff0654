/*
 * Builds a player's profile, scores, owned items, skins and settings from one JSON string and
 * exposes each value as a plain read/write property. Either data constructor fills the fields
 * through InitUserData and then switches to MainScene unless that scene is already active. The
 * parameterless constructor leaves every field at its default, and both dictionaries stay null.
 * The expect and mute flags come from PlayerPrefs, not from the JSON. The parsed JSONObject is
 * kept for MyJson, and the skin dictionary can later be swapped by SetUserSkinList or queried per
 * index by GetPossessSkin.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

public class UserData
{
	private string mUserName;
	private string mUserEmail;

	private int mUserHighNumber;
	private int mUserHighScore;

	private int mUserSingleHighNumber;
	private int mUserSingleHighScore;



	private int adPlayCount;

	//광고배너 제거 유무 
	private bool mIsAdBlock;

	private bool mIsExpect;

	private bool mIsMute;

	string countryCode;

	string mCountry;

	string mLanguage;

	int mInUseSkin;

	int mRankKey;

	string mGPGStoken;

	string mDateTime;

	int mRankgamePlay;

	int mUsedItemCount;

	/// <summary>
	/// The properties return these dictionaries by reference, so a caller's edits change this
	/// object's state directly.
	/// </summary>
	private Dictionary<string, string> userItemList;
	private Dictionary<string, string> userSkinDic;

	JSONObject skinJson;

	/// <summary>
	/// Stays null when the JSON has no "replay" key, and becomes empty when that key has no
	/// "items".
	/// </summary>
	string mReplay;
	string mReplayNumber;

	JSONObject calrendarJson;
	JSONObject replayJson;

	JSONObject mJS;

	public Dictionary<string, string> userHasItemDic {
		get {
			return userItemList;
		}
		set {
			userItemList = value;
		}
	}

	public string userCountryCode {
		get {
			return countryCode;
		}
		set {
			countryCode = value;
		}
	}

	public string userCountry {
		get {
			return mCountry;
		}
		set {
			mCountry = value;
		}
	}

	public string gpgsToken {
		get{ return mGPGStoken;}
		set { mGPGStoken = value;}
	}

	public string userLanguage {
		get{ return mLanguage;}
		set { mLanguage= value;}
	}

	public int usedItemCount {
		get{ return mUsedItemCount;}
		set { mUsedItemCount = value;
		}
	}

	public int rankgamePlay {
		get{ return mRankgamePlay;}
		set { mRankgamePlay = value;}
	}
	
	public string userEmail {
		get{return mUserEmail;}
		set{mUserEmail = value;}
	}

	public string userName{
		get{return mUserName;}
		set{mUserName = value;}
	}

	public int rankKey
	{
		get{return mRankKey;}
		set{mRankKey = value;}
	}
	
	public int userHighScore{
		get{return mUserHighScore;}
		set{mUserHighScore = value;}
	}

	public int userHighNumber
	{
		get{return mUserHighNumber;}
		set{mUserHighNumber = value;}
	}

	public int userSingleHighScore
	{
		get{return mUserSingleHighScore;}
		set{mUserSingleHighScore = value;}
	}

	public int userSingleHighNumber
	{
		get{return mUserSingleHighNumber;}
		set{mUserSingleHighNumber = value;}
	}

	public int userInUseSkin
	{
		get{return mInUseSkin;}
		set{mInUseSkin = value;}
	}


	public bool isAdBlock {
		get{ return mIsAdBlock; }
		set{ mIsAdBlock = value; }
	}

	public bool isExpect {
		get{ return mIsExpect; }
		set{ mIsExpect = value; }
	}

	public bool isMute {
		get{ return mIsMute;}
		set{ mIsMute = value;}
	}

	public string userDateTime {
		get{ return mDateTime; }
		set{ mDateTime = value; }
	}

	public JSONObject userCalrendarJsonInfo {
		get{ return calrendarJson; }
		set{ calrendarJson = value; }
	}

	public string userReplay {
		get{ return mReplay;}
		set{mReplay = value;}
	}

	public string userReplayNumber {
		get{ return mReplayNumber;}
		set{ mReplayNumber = value;}
	}

	public int adsVideoPlayCount {
		get{ return adPlayCount; }
		set{ adPlayCount = value; }
	}

	public Dictionary<string, string> userSkinInfoDic {
		get{ return userSkinDic; }
		set{ userSkinDic = value; }
	}

	public UserData() {}


	/// <summary>
	/// Parsing runs before the scene check, so a malformed string throws before any scene load is
	/// requested.
	/// </summary>
	public UserData(string _data)
	{
		InitUserData (_data);

		if (!SceneManager.GetActiveScene().name.Equals ("MainScene")) {
			LoadingSceneManager.LoadScene ("MainScene");
		}
	}

	public UserData(JSONObject _json)
	{
		InitUserData (_json.ToString ());
		if (!SceneManager.GetActiveScene().name.Equals ("MainScene")) {
			LoadingSceneManager.LoadScene ("MainScene");
		}
	}

	public JSONObject MyJson(){ return mJS; }

	private void InitUserData(string getUserDBStr){

		// Fresh dictionaries mean a profile without "item" or "skin" data ends up with empty
		// dictionaries rather than null ones.
		userItemList = new Dictionary<string, string>();
		userSkinDic = new Dictionary<string, string>();

		userItemList.Clear();
		userSkinDic.Clear();

		mJS = new JSONObject(getUserDBStr, -2, false, false);

		// A missing name becomes an empty string, while a missing token, country code, email or
		// ticket datetime leaves that field null.
		if (mJS["googleName"] != null) {
			mUserName = mJS ["googleName"].str;
		} else {
			mUserName = string.Empty;
		}

		if (mJS ["googleToken"] != null) {
            mGPGStoken = mJS ["googleToken"].str;
		}

		// These numeric keys are read without a null check, so the JSON must contain each of them
		// or reading .n fails; the cast truncates, so 12.9 becomes 12.
		mUserHighScore = (int)mJS ["score"].n;

		adPlayCount = (int)mJS ["adPlay"].n;

		mUserHighNumber = (int)mJS ["number"].n;
		mUserSingleHighNumber = (int)mJS ["singlenumber"].n;
		mUserSingleHighScore = (int)mJS ["singlescore"].n;

		// Only the inner "item" is checked, so the outer "item" object must exist; the same holds
		// for "skin" below.
		if (mJS ["item"] ["item"] != null) {
			userItemList = mJS ["item"] ["item"].ToDictionary ();
		}

		if (mJS ["skin"] ["skin"] != null) {
			skinJson = mJS ["skin"] ["skin"];
		}

		if (skinJson != null) {
			userSkinDic = skinJson.ToDictionary ();
		}

		if (mJS ["countrycode"] != null) {
			countryCode = mJS ["countrycode"].str;
		}

		if (mJS ["googleEmail"] != null) {
			userEmail = mJS ["googleEmail"].str;
		}

		mInUseSkin = (int)mJS ["inuseskin"].n;
		mRankKey = (int)mJS ["key"].n;
		mRankgamePlay = (int)mJS ["rankgameplay"].n;
		mUsedItemCount = (int)mJS ["useditemCount"].n;

		if (mJS ["ticketDatetime"] != null) {
			mDateTime = mJS ["ticketDatetime"].str;
		}

		// A missing key counts as not blocked.
		if (mJS ["isAdBlock"] == null) {
			mIsAdBlock = false;
		} else {
			mIsAdBlock = mJS ["isAdBlock"].b;
		}

		// An absent or empty PlayerPrefs value defaults to true; any other value must parse as a
		// boolean, such as "True" or "false", or bool.Parse throws.
		if (string.IsNullOrEmpty (PlayerPrefs.GetString ("expect"))) {
			mIsExpect = true;
		} else {
			mIsExpect = bool.Parse (PlayerPrefs.GetString ("expect"));
		}

		if (string.IsNullOrEmpty (PlayerPrefs.GetString ("mute"))) {
			mIsMute = true;
		} else {
			mIsMute= bool.Parse (PlayerPrefs.GetString ("mute"));
		}

		if (mJS ["carlendarInfo"] != null) {
			calrendarJson = mJS ["carlendarInfo"];
		}

		if (mJS ["replay"] != null) {
			if (mJS ["replay"] ["items"] != null) {
				mReplay = ReplaceString (mJS ["replay"] ["items"].ToString ());
			} else {
				mReplay = string.Empty;
			}
		}

		if (mJS ["replayNumber"] != null) {
			if (mJS ["replayNumber"] ["items"] != null) {
				mReplayNumber = ReplaceString (mJS ["replayNumber"] ["items"].ToString ());
			} else {
				mReplayNumber = string.Empty;
			}
		}
	}

	/// <summary>
	/// Replaces the whole dictionary, so earlier references held by callers keep the old entries;
	/// skinJson is left unchanged.
	/// </summary>
	public void SetUserSkinList(JSONObject obj)
	{
		userSkinDic = obj.ToDictionary();
	}

	public Dictionary<string, string> GetUserSkinList()
	{
		return userSkinDic;
	}

	/// <summary>
	/// Index 3 looks up "skin3"; the dictionary indexer throws when that key is absent.
	/// </summary>
	public string GetPossessSkin(int skinIdx)
	{
		string key = "skin"+skinIdx;

		return userSkinDic[key];
	}

	private string ReplaceString(string str)
	{
		// Unwraps objects stored as quoted strings: "{\"a\":1}" becomes {"a":1}.
		return str.Replace ("\"{", "{").Replace ("}\"", "}").Replace("\\\"", "\"");
	}
}
