using UnityEngine;

public class ItemSlotManager : MonoBehaviour
{
    public ItemSlot[] mItemSlot;

    /// <summary>
    /// Done in Awake so indexes are set and all slots are empty before any Start runs.
    /// </summary>
    void Awake()
    {
        InitSlot();
    }

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    /// <summary> 슬롯 초기화 </summary>
    public void InitSlot()
    {
        for(int i = 0; i < mItemSlot.Length; ++i)
        {
            mItemSlot[i].slotIdx = i;
            mItemSlot[i].UsedItem();
        }
    }

    /// <summary> 아이템 쌓기 </summary>
    public void GetItem(ItemType _it)
    {
        // Fills the first empty slot in array order; the row shifts only when none is empty.
        bool isAllFull = true;

        for(int i = 0; i < mItemSlot.Length; ++i)
        {
            if (mItemSlot[i].isSlotEmpty)
            {
                mItemSlot[i].SetItemInfo(_it);
                isAllFull = false;
                break;
            }
        }

        //전체 슬롯이 채워져있으면 배열 순서대로 한칸씩 당기기
        if (isAllFull)
        {
            MoveItemSlot(_it);
        }
    }

    /// <summary> 아이템 슬롯 순서대로 땡겨오기 </summary>
    private void MoveItemSlot(ItemType _it)
    {
        Debug.Log(mItemSlot.Length);
        // Walks from the last slot down so each slot copies its neighbour before that one is
        // overwritten; the last item is dropped. E.g. [A,B,C] plus D gives [D,A,B].
        for(int i = mItemSlot.Length - 1; i >= 0; --i)
        {
            if (i == 0)
            {
                mItemSlot[i].SetItemInfo(_it);
            }
            else
            {
                mItemSlot[i].SetItemInfo(mItemSlot[i - 1].mItemType);
            }
        }
    }

    /// <summary> 아이템 사용 </summary>
    public void UsedItemCheck(int _idx)
    {
        mItemSlot[_idx].UsedItem();
    }
}
