using UnityEngine;

///<summary>
/// 한판 최고기록 등록시 팝업 버튼
///</summary>
public class HighNumberPopup : MonoBehaviour
{
    ///<summary>
    /// 한판 최고기록
    ///</summary>
    public UILabel agreeLabel;

    ///<summary>
    /// 초기화 
    ///</summary>
    private void OnEnable()
    {
        // Runs on every enable, so the label shows the stored best score each time the popup
        // reappears.
        agreeLabel.text = $"{Singleton<FirebaseManager>.Instance.mUserData.userSingleHighNumber}";
    }

    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    ///<summary>
    /// 동의 버튼
    ///</summary>
    public void OkClick()
    {
        // The popup is hidden before the reward ad is requested.
        gameObject.SetActive(false);

        //보상 광고
        Singleton<AdsManager>.Instance.ShowRewardBaseAd("highnumber", null);

    }

    ///<summary>
    /// 동의하지않음 버튼
    ///</summary>
    public void CancelClick()
    {
        gameObject.SetActive(false);
    }
}
