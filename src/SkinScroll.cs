/*
 * Drives the skin list view from a dictionary that maps "skin{n}" keys to "true"/"false" ownership
 * strings. InitSkinScroll must run before the list builds: it stores the dictionary, wires the
 * count and update callbacks, sets the owned-count label, and then calls Init. The keys must run
 * without gaps from skin0 to skin{Count-1}, because both GetMySkin and OnUpdateItem build each key
 * from an index.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SkinScroll : MonoBehaviour { 
    [SerializeField]
    private CUIListView m_skinListView = null;

    private Dictionary<string, string> skinJsonDic;

    [SerializeField]
    private UILabel mMySkinCntLabel = null;

    void Awake(){
    }

    void OnEnable()
    {
        // Clears the new-skin flag each time this list becomes active.
        Singleton<FirebaseManager>.Instance.isNewSkin = false;
    }

    private void GetMySkin()
    {
        int num = 0;
        for (var i = 0; i < skinJsonDic.Count; i++)
        {
            bool possessSkin = bool.Parse(skinJsonDic["skin" + i.ToString()]);

            if (possessSkin)
            {
                num++;
            }
        }

        // For example, 3 owned out of 15 entries shows "3/15".
        mMySkinCntLabel.text = string.Format("{0}/{1}", num, skinJsonDic.Count);
    }

    // Use this for initialization
    void Start () {
		
	}

    // Update is called once per frame
    void Update()
    {

    }


    public void InitSkinScroll(Dictionary<string, string> _skinDic)
    {
        skinJsonDic = _skinDic;
        // The callbacks are set before Init so the list can ask for its count and rows while it
        // builds.
        m_skinListView.OnGetItemCount = OnGetItemCount;
        m_skinListView.OnUpdateItem = OnUpdateItem;

        GetMySkin();
        m_skinListView.Init();
    }

    public void OnUpdateItem(int index, GameObject go)
    {
        SkinItem mSkinItem = go.GetComponent<SkinItem>();
        mSkinItem.SetSkinItem(index, skinJsonDic["skin" + index.ToString()]);
    }

    public int OnGetItemCount()
    {
        return skinJsonDic.Count;
    }

    public void RefreshSkinScroll()
    {
        m_skinListView.Refresh();
        // Focuses the list on the in-use skin after the redraw.
        m_skinListView.SetFocus(Singleton<FirebaseManager>.Instance.mUserData.userInUseSkin);
    }
}
