using UnityEngine;

/// <summary>
/// The player's own line on the ranking screen.
/// </summary>
public class MyRankInfo : MonoBehaviour
{
	public void InfoInit()
	{
	}
}
