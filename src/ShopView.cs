using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Fills the shop labels with price text and bundle sizes from the price list held by
/// FirebaseManager.
/// </summary>
public class ShopView : MonoBehaviour
{
    //상점용 ui표시및 구매버튼, 텍스트 초기화및 변경
    public UILabel key10Label; //열쇠 10개 가격라벨
    public UILabel key30Label; //열쇠 30개 가격라벨
    public UILabel undo10Label; //되돌리기 10개 가격라벨
    public UILabel undo30Label; //되돌리기 30개 가격라벨
    public UILabel hammer10Label; //망치 10개 가격라벨
    public UILabel hammer30Label; //망치 30개 가격라벨
    public UILabel magicstick10Label; //요술봉 10개 가격라벨
    public UILabel magicstick30Label; //요술봉 30개 가격라벨
    public UILabel specialPackLabel; //특별 패키지 가격라벨
    public UILabel adsPackLabel; //제품광고 가격라벨

    public UILabel key10CntLabel;
    public UILabel key30CntLabel;
    public UILabel undo10CntLabel;
    public UILabel undo30CntLabel;
    public UILabel hammer10CntLabel;
    public UILabel hammer30CntLabel;
    public UILabel magicstick10CntLabel;
    public UILabel magicstick30CntLabel;

    //Start 함수
    void Start()
    {

    }

    // Update 함수
    void Update()
    {

    }

    //상점 초기화
    public void InitShop()
    {
        //열쇠 10개 가격라벨 텍스트를 열쇠 가격 리스트 딕터너리에 저장된 텍스트로 변경
        key10Label.text = Singleton<FirebaseManager>.Instance.priceList["key"]["10"].str;
        //열쇠 30개 가격라벨 텍스트를 열쇠 가격 리스트 딕터너리에 저장된 텍스트로 변경
        key30Label.text = Singleton<FirebaseManager>.Instance.priceList["key"]["30"].str;
        //되돌리기 10개 가격라벨 텍스트를 되돌리기 리스트 딕터너리에 저장된 텍스트로 변경
        undo10Label.text = Singleton<FirebaseManager>.Instance.priceList["undo"]["10"].str;
        //되돌리기 30개 가격라벨 텍스트를 되돌리기 리스트 딕터너리에 저장된 텍스트로 변경
        undo30Label.text = Singleton<FirebaseManager>.Instance.priceList["undo"]["30"].str;
        //망치 10개 가격라벨 텍스트를 망치 리스트 딕터너리에 저장된 텍스트로 변경
        hammer10Label.text = Singleton<FirebaseManager>.Instance.priceList["hammer"]["5"].str;
        //망치 30개 가격라벨 텍스트를 망치 리스트 딕터너리에 저장된 텍스트로 변경
        hammer30Label.text = Singleton<FirebaseManager>.Instance.priceList["hammer"]["15"].str;
        //요술봉 10개 가격라벨 텍스트를 요술봉 리스트 딕터너리에 저장된 텍스트로 변경
        magicstick10Label.text = Singleton<FirebaseManager>.Instance.priceList["magicstick"]["3"].str;
        //요술봉 30개 가격라벨 텍스트를 요술봉 리스트 딕터너리에 저장된 텍스트로 변경
        magicstick30Label.text = Singleton<FirebaseManager>.Instance.priceList["magicstick"]["9"].str;
        //특별 패키지 가격라벨 텍스트를 특별 패키지 리스트 딕터너리에 저장된 텍스트로 변경
        specialPackLabel.text = Singleton<FirebaseManager>.Instance.priceList["specialpack"].str;
        //제품광고 가격라벨 텍스트를 제품광고 리스트 딕터너리에 저장된 텍스트로 변경
        adsPackLabel.text = Singleton<FirebaseManager>.Instance.priceList["adspack"].str;
        //열쇠 10개 스프라이트 구매버튼에 열쇠 개수 텍스트를 텍스트를 열쇠 개수 리스트 딕터너리에 저장된 텍스트로 변경
        key10CntLabel.text = string.Format("x{0}", Singleton<FirebaseManager>.Instance.priceList["key"].keys[0]);
        key30CntLabel.text = string.Format("x{0}", Singleton<FirebaseManager>.Instance.priceList["key"].keys[1]);
        undo10CntLabel.text = string.Format("x{0}", Singleton<FirebaseManager>.Instance.priceList["undo"].keys[0]);
        undo30CntLabel.text = string.Format("x{0}", Singleton<FirebaseManager>.Instance.priceList["undo"].keys[1]);
        hammer10CntLabel.text = string.Format("x{0}", Singleton<FirebaseManager>.Instance.priceList["hammer"].keys[0]);
        hammer30CntLabel.text = string.Format("x{0}", Singleton<FirebaseManager>.Instance.priceList["hammer"].keys[1]);
        magicstick10CntLabel.text = string.Format("x{0}", Singleton<FirebaseManager>.Instance.priceList["magicstick"].keys[0]);
        magicstick30CntLabel.text = string.Format("x{0}", Singleton<FirebaseManager>.Instance.priceList["magicstick"].keys[1]);
    }

    //상점 닫기 버튼 클릭 함수
    public void CloseShop()
    {
        // The shop is reached from two scenes, so closing it returns to the main view or the game
        // view depending on the active scene.
        var activeScene = SceneManager.GetActiveScene();

        if (activeScene.name.Equals("MainScene"))
        {
            MonoSingletonBase<MainUIManager>.Instance.MainViewOpen();
        }
        else if (SceneManager.GetActiveScene().name.Equals("GameScene"))
        {
            MonoSingletonBase<GameViewController>.Instance.GoGameView();
        }
    }
}
