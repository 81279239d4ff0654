/*
 * Fills one row of the skin list from the shared user data and handles that row's buttons. The
 * list's update callback calls SetSkinItem for each index. It stores the index, shows the get
 * button or the achievement text, and marks the in-use row. SelectSkinClick reads the stored index
 * and, if the skin is owned, records it as the in-use skin, then redraws the whole list.
 * InappSkinClick starts a purchase only for indices 12 to 14.
 */
using UnityEngine;

public class SkinItem : MonoBehaviour
{
    private JSONObject skinJson = null;

    public UILabel numLabel;
    public UISprite skinSpr;

    public UIButton getSkinBtn;
    public UISprite useSkinSpr;

    public GameObject achieveSprObj;
    public UILabel achieveDescLabel;

    private int useSkinNum = 0;
    /// <summary>
    /// Set by SetSkinItem and read by both click handlers, so a click before the first SetSkinItem
    /// acts on index 0.
    /// </summary>
    private int sIdx = 0;

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    public void SetSkinItem(int idx, string _sJsItem)
    {
        this.sIdx = idx;

        useSkinNum = Singleton<FirebaseManager>.Instance.mUserData.userInUseSkin;

        // The ownership flag is stored as a string, and bool.Parse throws on anything other than
        // "true" or "false" in any letter case.
        var possessSkin = bool.Parse(Singleton<FirebaseManager>.Instance.mUserData.GetPossessSkin(idx));

        // Index 0 takes the else branch, so it always shows the get button and never shows
        // achievement text.
        if (idx > 0)
        {
            if (possessSkin)
            {
                getSkinBtn.gameObject.SetActive(true);
                achieveSprObj.gameObject.SetActive(false);
            }
            else
            {
                getSkinBtn.gameObject.SetActive(false);
                achieveSprObj.gameObject.SetActive(true);
                // The achievement list has no entry for skin 0, so it is offset by one: idx 3
                // reads skinAchieveList[2].
                achieveDescLabel.text = Singleton<FirebaseManager>.Instance.skinAchieveList[idx - 1].str;
            }
        }
        else
        {
            achieveSprObj.gameObject.SetActive(false);
            getSkinBtn.gameObject.SetActive(true);
        }

        if (useSkinNum == idx)
        {
            useSkinSpr.spriteName = "skin_checkOn";
        }
        else
        {
            useSkinSpr.spriteName = "ckin_checkOff";
        }

        // The label is 1-based, so idx 0 shows "1".
        numLabel.text = (idx + 1).ToString();
        skinSpr.spriteName = "skin_" + idx;
        // MakePixelPerfect sets the sprite's native size first, then the fixed 82 by 96 overrides
        // it.
        skinSpr.MakePixelPerfect();
        skinSpr.width = 82;
        skinSpr.height = 96;
    }


    public void SelectSkinClick()
    {
        var possessSkin = bool.Parse(Singleton<FirebaseManager>.Instance.mUserData.GetPossessSkin(sIdx));
        Debug.Log(possessSkin);
        if (possessSkin)
        {
            Debug.Log("SelectSkinClick : " + possessSkin);

            Singleton<FirebaseManager>.Instance.mUserData.userInUseSkin = sIdx;
            // The whole list is redrawn so the previously marked row loses its in-use mark.
            MonoSingletonBase<SkinView>.Instance.skinScroll.RefreshSkinScroll();
        }
    }

    public void InappSkinClick()
    {
        Debug.Log(sIdx);
        // Any index other than 12, 13 or 14 only logs and starts no purchase.
        if (sIdx == 12)
        {
            Singleton<PurchaseManager>.Instance.BuyConsumable("com.mobs.cross2048.specialskin1");
        }
        else if (sIdx == 13)
        {
            Singleton<PurchaseManager>.Instance.BuyConsumable("com.mobs.cross2048.specialskin2");
        }
        else if (sIdx == 14)
        {
            Singleton<PurchaseManager>.Instance.BuyConsumable("com.mobs.cross2048.specialskin3");
        }
    }
}
