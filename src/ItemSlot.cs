using UnityEngine;

/// <summary>
/// One slot in the collected-item row; isSlotEmpty tells ItemSlotManager whether it can take a new
/// item.
/// </summary>
public class ItemSlot : MonoBehaviour
{
    /// <summary> 슬롯 인덱스값 </summary>
    public int slotIdx;
    /// <summary> 아이템 이미지 </summary>
    public UISprite itemSpr;
    public UILabel itemNameLabel;

    /// <summary> 아이템타입 </summary>
    public ItemType mItemType;
    /// <summary>
    /// Reset in Awake so every slot starts empty whatever the inspector value is.
    /// </summary>
    public bool isSlotEmpty = true;

    void Awake()
    {
        isSlotEmpty = true;
    }

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    /// <summary> 아이템 사용 </summary>
    public void ItemButtonClick()
    {
        // slotIdx is assigned by ItemSlotManager.InitSlot, so the board side gets this slot's
        // position in the row.
        BoardCellManager.Instance.UseItem(mItemType, slotIdx);
    }
    /// <summary> 해당 슬롯에 아이템 정보 셋팅 </summary>
    public void SetItemInfo(ItemType _setIT)
    {
        // Overwrites whatever the slot held; used both for new items and when the row shifts.
        isSlotEmpty = false;
        mItemType = _setIT;

        NGUITools.SetActive(itemSpr.gameObject, true);
        NGUITools.SetActive(itemNameLabel.gameObject, true);

        itemNameLabel.text = ItemTypeName(_setIT); 
    }
    /// <summary> 슬롯 비우기. 아이템 사용 </summary>
    public void UsedItem()
    {
        // Only the empty flag and visibility change; mItemType keeps its last value.
        isSlotEmpty = true;

        NGUITools.SetActive(itemSpr.gameObject, false);
        NGUITools.SetActive(itemNameLabel.gameObject, false);
    }

    /// <summary> 아이템종류에 따른 이름 반환 </summary>
    private string ItemTypeName(ItemType _it)
    {
        // A type without a case below gets an empty name.
        string r = string.Empty;
        switch (_it)
        {
            case ItemType.MULTIPLY2:
                r = "x2";
                break;
            case ItemType.MULTIPLY3:
                r = "x3";
                break;
            case ItemType.MULTIPLY4:
                r = "x4";
                break;
            case ItemType.MULTIPLY5:
                r = "x5";
                break;
            case ItemType.REMOVECROSS:
                r = "RmCross";
                break;
            case ItemType.REMOVEHEIGHT:
                r = "RmHeight";
                break;
            case ItemType.REMOVEONE:
                r = "RmOne";
                break;
            case ItemType.REMOVEWIDTH:
                r = "RmWidth";
                break;
            case ItemType.DRAGNUMBER:
                r = "drag";
                break;
            case ItemType.BACKUP:
                r = "back";
                break;
        }

        return r;
    }
}
