/// <summary>
/// Indexes into SoundManager.mainAudioClipArr: 0 main, 1 game, 2 skin.
/// </summary>
public static class mainBgmType
{
	public const int MAIN = 0;
	public const int SKIN = 2;
}
