/*
 * Fills the single-game-over labels from the current board each time the view is enabled, taking
 * the best values from the rank or single records according to the mode.
 */
using UnityEngine;

public class SingleGameOverView : MonoBehaviour
{
    public UILabel NumberLabel;
    public UILabel scoreLabel;
    public UILabel bestScoreLabel;
    public UILabel bestNumberLabel;

    void OnEnable()
    {
        NumberLabel.text = MonoSingletonBase<BoardCellManager>.Instance.FindHighNumber() + string.Empty;
        // The score is the board sum plus the combo bonus, the same formula the replay uses.
        scoreLabel.text = (MonoSingletonBase<BoardCellManager>.Instance.GetAllNumber() + MonoSingletonBase<BoardCellManager>.Instance.comboValue).ToString();

        if (BoardCellManager.isRankMode)
        {
            bestScoreLabel.text = Singleton<FirebaseManager>.Instance.mUserData.userHighScore + string.Empty;
            bestNumberLabel.text = Singleton<FirebaseManager>.Instance.mUserData.userHighNumber + string.Empty;
        }
        else
        {
            bestScoreLabel.text = Singleton<FirebaseManager>.Instance.mUserData.userSingleHighScore + string.Empty;
            bestNumberLabel.text = Singleton<FirebaseManager>.Instance.mUserData.userSingleHighNumber + string.Empty;
        }
    }

    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
