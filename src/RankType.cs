/// <summary>
/// Picks the ranking RankView shows: SCORE uses userHighScore and NUMBER uses userHighNumber, as
/// MyRankInfo reads them.
/// </summary>
public enum RankType
{
	SCORE, NUMBER
}
