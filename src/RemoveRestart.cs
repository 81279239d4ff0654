/*
 * Handles a prompt's two buttons: one requests a "remove" reward ad, and cancel runs
 * BoardCellManager's single-mode end check and hides the prompt.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class RemoveRestart : MonoBehaviour {


    // Use this for initialization
    void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

    public void RemoveShowAds() {
        
        // When offline in MainScene or GameScene, that scene's quit prompt opens and the ad is
        // skipped; offline in any other scene, the ad is still requested.
        if (Application.internetReachability == NetworkReachability.NotReachable) {
            Scene currentScene = SceneManager.GetActiveScene();
            if (currentScene.name.Equals("MainScene")) {
                Debug.Log("GetRankingJson Call Not Connect Internet");
                MonoSingletonBase<MainUIManager>.Instance.QuitPrefOpen();
                return;
            } else if(SceneManager.GetActiveScene().name.Equals("GameScene")) {
                MonoSingletonBase<GameViewController>.Instance.QuitPrefOpen();
                return;
            }
        }
        Singleton<AdsManager>.Instance.ShowRewardBaseAd("remove", null);
    }

    public void CancelClick() {
        MonoSingletonBase<BoardCellManager>.Instance.CheckSingleModeEndGame();
        this.gameObject.SetActive(false);
    }
}
