/*
 * Opens the skin panel and passes the ownership dictionary on to the list. On close, it hands the
 * in-use skin index chosen in the list to FirebaseManager.SelectInUseSkinNumber.
 */
using System.Collections.Generic;
using UnityEngine;

public class SkinView : MonoSingletonBase<SkinView> { 

    public GameObject skinScrollViewBody;
    public SkinScroll skinScroll;

    // Use this for initialization
    void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

    public void SkinScrollView(Dictionary<string, string> _rDic)
    {
        NGUITools.SetActive(skinScrollViewBody.gameObject, true);
        skinScroll.InitSkinScroll(_rDic);
    }

    public void CloseSkinView()
    {
        int useSkinNum = Singleton<FirebaseManager>.Instance.mUserData.userInUseSkin;

        Singleton<FirebaseManager>.Instance.SelectInUseSkinNumber(useSkinNum);
    }
}
