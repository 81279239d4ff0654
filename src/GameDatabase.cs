/*
 * Keeps the player's profile in an AES-encrypted JSON file under Unity's persistent data path,
 * through one lazily created instance. LoadData reads and decrypts the file into localUserData.
 * When the device is offline, it also rebuilds FirebaseManager's shared UserData from the same
 * text. A missing, empty or unreadable file falls back to DefaultSetting, which resets that shared
 * UserData and loads MainScene. SaveData reads every value it writes from
 * FirebaseManager.Instance.mUserData, so that object must exist before SaveData is called.
 */
using UnityEngine;
using System;

using System.Collections.Generic;

using System.IO;
public class GameDatabase
{

	static GameDatabase m_Instance;
	/// <summary>
	/// Stays null until LoadData decrypts and parses a file. DefaultSetting never assigns it, so on
	/// a first run it remains null.
	/// </summary>
	public JSONObject localUserData = null;
	/// <summary>
	/// Built once, when GetInstance first constructs the instance, so every later load and save
	/// uses the same file.
	/// </summary>
	string m_sPath = Application.persistentDataPath + "/system.sdt";

    /// <summary>
    /// Private, so GetInstance is the only way to obtain an instance.
    /// </summary>
    private GameDatabase()
    {
	}


	/// <summary>
	/// Gets the instance.
	/// </summary>
	/// <returns>The instance.</returns>
	public static GameDatabase GetInstance()
	{
		if (m_Instance == null) {
			m_Instance = new GameDatabase ();
		}
		return m_Instance;
	}

	public void LoadData()
	{
		Debug.Log ("LoadData");
		// A missing file is handled as a first run: the profile gets default values and the method
		// returns without reading anything.
		if (File.Exists (m_sPath) == false) {
			Debug.Log ("File Not Exist");
			DefaultSetting ();
			return;
		}

		try {            
			byte[] FileToArr = File.ReadAllBytes(m_sPath);
			// A zero-length file is handled like a missing one, rather than being passed to
			// decryption.
			if(FileToArr.Length <= 0){
				DefaultSetting ();
				return;
			}

			string StrLoadData = AesEncrypt.Instance.DecryptStringFromBytes_Aes(FileToArr);

			localUserData = new JSONObject (StrLoadData);
			// Only when offline is the shared UserData replaced from the local copy. When online,
			// mUserData is left as it was.
			if(Application.internetReachability == NetworkReachability.NotReachable){
				FirebaseManager.Instance.mUserData = new UserData(StrLoadData);
			}
		} catch (Exception e) {
			Debug.Log (e);
			DefaultSetting ();
		}

	}

	public void SaveData()
	{

		Debug.Log ("SaveData : ");
	
		// Only these keys plus the item and skin objects are written. gpgsToken, userLanguage and
		// userCalrendarJsonInfo are set by DefaultSetting but are never stored in the file.
		JSONObject dicObj = new JSONObject ();
		dicObj.AddField ("adPlay", FirebaseManager.Instance.mUserData.adsVideoPlayCount);
		dicObj.AddField ("country", FirebaseManager.Instance.mUserData.userCountry);
		dicObj.AddField ("countrycode", FirebaseManager.Instance.mUserData.userCountryCode);
		dicObj.AddField ("googleEmail", FirebaseManager.Instance.mUserData.userEmail);
		dicObj.AddField ("googleName", FirebaseManager.Instance.mUserData.userName);
		dicObj.AddField ("inuseskin", FirebaseManager.Instance.mUserData.userInUseSkin);
		dicObj.AddField ("isAdBlock", FirebaseManager.Instance.mUserData.isAdBlock);
		dicObj.AddField ("number", FirebaseManager.Instance.mUserData.userHighNumber);
		dicObj.AddField ("singlenumber", FirebaseManager.Instance.mUserData.userSingleHighNumber);
		dicObj.AddField ("score", FirebaseManager.Instance.mUserData.userHighScore);
		dicObj.AddField ("singlescore", FirebaseManager.Instance.mUserData.userSingleHighScore);
		dicObj.AddField ("key", FirebaseManager.Instance.mUserData.rankKey);
		dicObj.AddField ("rankgameplay",FirebaseManager.Instance.mUserData.rankgamePlay);
		dicObj.AddField ("ticketDatetime", FirebaseManager.Instance.mUserData.userDateTime);
		dicObj.AddField ("useditemCount", FirebaseManager.Instance.mUserData.usedItemCount);
		dicObj.AddField ("replay", FirebaseManager.Instance.mUserData.userReplay);
		dicObj.AddField ("replayNumber", FirebaseManager.Instance.mUserData.userReplayNumber);

		// The item entries are added with AddField and then wrapped twice, so the saved layout is
		// "item": {"item": {name: count, ...}}. The skin block below uses the same shape under
		// "skin".
		JSONObject useritem = new JSONObject (JSONObject.Type.ARRAY);
		foreach (KeyValuePair<string,string> tempInfo in FirebaseManager.Instance.mUserData.userHasItemDic) {
			useritem.AddField (tempInfo.Key, tempInfo.Value);
		}

		JSONObject useritemObj = new JSONObject ();
		useritemObj.AddField("item", useritem);
		dicObj.AddField ("item", useritemObj);
			


		JSONObject userskin = new JSONObject(JSONObject.Type.ARRAY);
		foreach (KeyValuePair<string,string> tempInfo in FirebaseManager.Instance.mUserData.userSkinInfoDic) {
			userskin.AddField (tempInfo.Key, tempInfo.Value);
		}

		JSONObject dicObjUserskinObj = new JSONObject ();
		dicObjUserskinObj.AddField("skin", userskin);
		dicObj.AddField ("skin", dicObjUserskinObj);
		byte[] Encrypted = AesEncrypt.Instance.EncryptStringToBytes_Aes(dicObj.ToString());
	
		// The file is overwritten as a whole with the newly encrypted JSON text.
		File.WriteAllBytes(m_sPath, Encrypted);
	}

	/// <summary>
	/// Reuses an existing UserData and overwrites its fields, and creates one only if none exists.
	/// Country and language are copied from FirebaseManager, so they should already be set when
	/// this runs.
	/// </summary>
	void DefaultSetting()
	{
		Debug.Log ("DefaultSetting ==>");
		if (FirebaseManager.Instance.mUserData == null) {
			FirebaseManager.Instance.mUserData = new UserData ();
		}

		FirebaseManager.Instance.mUserData.adsVideoPlayCount = 0;
		FirebaseManager.Instance.mUserData.userCountry = FirebaseManager.Instance.uCountry;
		FirebaseManager.Instance.mUserData.userCountryCode = FirebaseManager.Instance.uCountryCode;
		FirebaseManager.Instance.mUserData.userEmail = string.Empty;
		FirebaseManager.Instance.mUserData.userName = string.Empty;
		FirebaseManager.Instance.mUserData.gpgsToken = string.Empty;
		FirebaseManager.Instance.mUserData.userInUseSkin = 0;
		FirebaseManager.Instance.mUserData.isAdBlock = false;

		FirebaseManager.Instance.mUserData.rankKey = 5;
		FirebaseManager.Instance.mUserData.userLanguage = FirebaseManager.Instance.uLanguageCode;
		FirebaseManager.Instance.mUserData.userHighNumber = 0;
		FirebaseManager.Instance.mUserData.rankgamePlay = 0;
		FirebaseManager.Instance.mUserData.userReplay = string.Empty;
		FirebaseManager.Instance.mUserData.userReplayNumber = string.Empty;
		FirebaseManager.Instance.mUserData.userHighScore = 0;
		FirebaseManager.Instance.mUserData.userSingleHighNumber = 0;
		FirebaseManager.Instance.mUserData.userSingleHighScore = 0;
		// DateTime.ToString() formats the current local time in the current culture's format.
		FirebaseManager.Instance.mUserData.userDateTime = DateTime.Now.ToString();
		FirebaseManager.Instance.mUserData.usedItemCount = 0;
		FirebaseManager.Instance.mUserData.userCalrendarJsonInfo = new JSONObject ();
		FirebaseManager.Instance.mUserData.userHasItemDic = new Dictionary<string, string> ();
		FirebaseManager.Instance.mUserData.userHasItemDic.Add ("hammer", "0");
		FirebaseManager.Instance.mUserData.userHasItemDic.Add ("magicstick", "0");
		FirebaseManager.Instance.mUserData.userHasItemDic.Add ("undo", "0");
		Dictionary<string, string> tempSkinInfoDic = new Dictionary<string, string> ();
		// Builds 15 entries: "skin0" is "true", and "skin1" through "skin14" are "false".
		for(int i = 0 ; i < 15; i ++){
			if(i == 0){
				tempSkinInfoDic.Add ("skin"+i, "true");
			}else {
				tempSkinInfoDic.Add ("skin"+i, "false");
			}
		}
		FirebaseManager.Instance.mUserData.userSkinInfoDic = tempSkinInfoDic;
		// Every default path ends in a scene load, whereas a successful LoadData loads no scene.
		LoadingSceneManager.LoadScene ("MainScene");
	}

}
