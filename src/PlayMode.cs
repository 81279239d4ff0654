using UnityEngine;

/// <summary>
/// The play-mode view: single play, rank play with its entry tickets and refill countdown.
/// </summary>
public class PlayMode : MonoBehaviour
{
	// Shows the tickets and the countdown; its OnEnable fills them when the view opens.
	public RankPauseStats rankPauseStats;

	public void SinglePlayClick()
	{
		Singleton<SoundManager>.Instance.NormalButtonClickSound();
		BoardCellManager.isRankMode = false;
		LoadingSceneManager.LoadScene("GameScene");
	}

	public void RankPlayClick()
	{
		Singleton<SoundManager>.Instance.NormalButtonClickSound();
		// A ticket is spent when one is left; with none, the shop opens.
		if (Singleton<FirebaseManager>.Instance.mUserData.rankKey > 0)
		{
			Singleton<FirebaseManager>.Instance.UseRankAdmissionTicket();
		}
		else
		{
			MonoSingletonBase<MainUIManager>.Instance.ShopViewOpen();
		}
	}

	public void InitRankMode()
	{
		rankPauseStats.InitRankMode();
	}

	public void StartRankMode()
	{
		BoardCellManager.isRankMode = true;
		LoadingSceneManager.LoadScene("GameScene");
	}
}
