using UnityEngine;

///<summary>
/// 인앱결제 아이콘에 들어갈 정보
///</summary>
public class IAPInfo : MonoBehaviour
{
    ///<summary>
    /// 상품
    ///</summary>
    public ProductID itemProductID;

    // Start is called before the first frame update
    ///<summary>
    /// 초기화
    ///</summary>
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    ///<summary>
    /// IAP 버튼 클릭
    ///</summary>
    ///<param name="_pID">구매상품</param>
    public void IAPButtonClick(ProductID _pID)
    {
        Debug.Log("com.mobs.cross2048." + _pID.ToString().ToLower());

        //프리미엄 패스는 이미 프리미엄인 경우에는 클릭하여도 아무것도 하지 않음
        if(_pID == ProductID.ADBLOCK)
        {
            // Ad removal is treated as bought once; if the profile already has it, the click does
            // nothing.
            if(Singleton<FirebaseManager>.Instance.mUserData.isAdBlock)
            {
                return;
            }

            Singleton<PurchaseManager>.Instance.BuyConsumable("com.mobs.cross2048." + "adblock");
        }
        else
        {
            Debug.Log("_pID : " + _pID.ToString().ToLower());
            // The product ID is the fixed prefix plus the lowercased enum name, e.g. ADBLOCK gives
            // "com.mobs.cross2048.adblock", so enum names must match the store IDs.
            Singleton<PurchaseManager>.Instance.BuyConsumable("com.mobs.cross2048." + _pID.ToString().ToLower());
        }
    }
}
