using UnityEngine;

///<summary>
/// 아이템 UI 스크립트
///</summary>
public class Item : MonoBehaviour
{
    ///<summary>
    /// 아이템 종류
    ///</summary>
    public ItemType BtnItemType;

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
}
