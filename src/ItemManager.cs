using UnityEngine;
using UnityEngine.Events;

///<summary>
/// 아이템 버튼 관리자
///</summary>
public class ItemManager : MonoSingletonBase<ItemManager>
{
    ///<summary>
    /// 아이템을 사용하는중인가?
    ///</summary>
    public bool isUseItem;

    ///<summary>
    /// 아이템리스트
    ///0 : Undo
    ///1 : X2
    ///2 : RemoveOne
    ///</summary>
    public UIButton[] itemList;

    ///<summary>
    /// 아이템활성시 Ring
    ///0->1 : X2
    ///0->2 : RemoveOne
    ///</summary>
    public UISprite[] itemSelectRingSpr;

    ///<summary> 지우기(Undo) 개수 </summary>
    public UILabel undoCntLabel;
    ///<summary> (X2) 개수 </summary>
    public UILabel magicstickCntLabel;
    ///<summary> (RemoveOne) 개수 </summary>
    public UILabel hammerCntLabel;

    /// <summary>
    /// Local copies of the profile counts, filled by ItemInfoInit; negative stored values become 0.
    /// </summary>
    private int undoCount; //Undo
    private int magicstickCount; //X2
    private int hammerCount; //RemoveOne

    ///<summary>
    /// 초기화
    ///</summary>
    public override void Awake()
    {
        base.Awake();
    }

    /// <summary>
    /// Counts are reread from the cloud profile each time this object is enabled.
    /// </summary>
    private void OnEnable()
    {
        ItemInfoInit();
    }

    // Start is called before the first frame update
    ///<summary>
    /// 초기화
    ///</summary>
    void Start()
    {
        ResetRingSpr();
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    ///<summary>
    /// 아이템 정보 초기화
    ///</summary>
    public void ItemInfoInit()
    {
        // int.Parse throws on a non-numeric value, so the profile entries "undo", "magicstick" and
        // "hammer" must hold whole-number strings.
        undoCount = int.Parse(Singleton<FirebaseManager>.Instance.mUserData.userHasItemDic["undo"]);
        magicstickCount = int.Parse(Singleton<FirebaseManager>.Instance.mUserData.userHasItemDic["magicstick"]);
        hammerCount = int.Parse(Singleton<FirebaseManager>.Instance.mUserData.userHasItemDic["hammer"]);

        if (undoCount < 0)
        {
            undoCount = 0;
        }
        if (magicstickCount < 0)
        {
            magicstickCount = 0;
        }
        if (hammerCount < 0)
        {
            hammerCount = 0;
        }

        undoCntLabel.text = $"{undoCount}";
        magicstickCntLabel.text = $"{magicstickCount}";
        hammerCntLabel.text = $"{hammerCount}";
    }

    ///<summary>
    /// 아이템 사용 모두 초기화
    ///</summary>
    public void ResetRingSpr()
    {
        for (int i = 0; i < itemSelectRingSpr.Length; ++i)
        {
            itemSelectRingSpr[i].gameObject.SetActive(false);
        }
    }

    ///<summary>
    /// 아이템 버튼이벤트
    ///1 : Undo
    ///2 : X2
    ///3 : RemoveOne
    ///</summary>
    public void ItemButtonClick(UIButton _item)
    {
        Singleton<SoundManager>.Instance.NormalButtonClickSound();
        ItemCheck(_item);
    }

    ///<summary>
    /// 아이템 정보 체크후 셋팅
    ///</summary>
    private void ItemCheck(UIButton itembtn)
    {
        // The clicked button must carry an Item component; its type picks the branch below.
        ItemType t = itembtn.GetComponent<Item>().BtnItemType;

        //아이템 개수가 없을 땐 상점 열기
        if (magicstickCount <= 0 && t == ItemType.MULTIPLY2)
        {
            GameViewController.Instance.ShopViewOpen();
            return;
        }
        if (hammerCount <= 0 && t == ItemType.REMOVEONE)
        {
            GameViewController.Instance.ShopViewOpen();
            return;
        }

        // A click while an item is active cancels it whatever button was pressed: covers are
        // cleared and both rings hidden.
        if (isUseItem)
        {
            BoardCellManager.Instance.InitCoverCell();
            itemSelectRingSpr[1].gameObject.SetActive(false);
            itemSelectRingSpr[2].gameObject.SetActive(false);
            isUseItem = false;
        }
        else
        {
            ResetRingSpr();
            
            if(undoCount <= 0 && t == ItemType.BACKUP)
            {
                GameViewController.Instance.ShopViewOpen();
                return;
            }

            if (t == ItemType.BACKUP && undoCount > 0)
            {
                // Undo is spent only while BoardCellManager.isBack is true; otherwise nothing is
                // consumed.
                if (!BoardCellManager.Instance.isBack)
                {
                    return;
                }

                // The local undoCount is not changed here; it is refreshed by the next
                // ItemInfoInit.
                StartCoroutine(Singleton<FirebaseManager>.Instance.ConsumeItem("undo"));
                return;
            }

            // Set after the undo checks, so only an armed item makes the next tap an item use.
            isUseItem = true;
            BoardCellManager.Instance.selectItemType = t;

            switch (t)
            {
                // x2 uses ring 1 and cover mode 0; remove-one uses ring 2 and cover mode 1.
                case ItemType.MULTIPLY2:
                    if (itemSelectRingSpr[1].gameObject.activeSelf)
                    {
                        BoardCellManager.Instance.InitCoverCell();
                        itemSelectRingSpr[1].gameObject.SetActive(false);
                        BoardCellManager.Instance.isx2 = false;
                    }
                    else
                    {
                        BoardCellManager.Instance.ItemUseCoverCell(0);
                        itemSelectRingSpr[1].gameObject.SetActive(true);
                        BoardCellManager.Instance.isx2 = true;
                    }

                    break;
                case ItemType.REMOVEONE:
                    if (itemSelectRingSpr[2].gameObject.activeSelf)
                    {
                        BoardCellManager.Instance.InitCoverCell();
                        itemSelectRingSpr[2].gameObject.SetActive(false);
                        BoardCellManager.Instance.isrmOne = false;
                    }
                    else
                    {
                        BoardCellManager.Instance.ItemUseCoverCell(1);
                        itemSelectRingSpr[2].gameObject.SetActive(true);
                        BoardCellManager.Instance.isrmOne = true;
                    }

                    break;
            }
        }
    }
}
