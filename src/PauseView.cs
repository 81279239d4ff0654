using UnityEngine;

/// <summary>
/// The pause view. Its RankPauseStats shows the entry tickets.
/// </summary>
public class PauseView : MonoBehaviour
{
	public RankPauseStats rankPauseStats;
}
