using UnityEngine;

/// <summary>
/// The option view: the sound and prediction settings held in UserData.
/// </summary>
public class OptionView : MonoBehaviour
{
	public UISprite soundSpr;
	public UISprite expectSpr;

	void OnEnable()
	{
		InitOption();
	}

	public void InitOption()
	{
		// isMute true means the sound plays; SoundManager mutes the sources when it is false.
		soundSpr.spriteName = Singleton<FirebaseManager>.Instance.mUserData.isMute ? "option_on" : "option_off";
		expectSpr.spriteName = Singleton<FirebaseManager>.Instance.mUserData.isExpect ? "option_on" : "option_off";
		StartCoroutine(Singleton<SoundManager>.Instance.SetSoundMute());
	}

	public void SoundClick()
	{
		Singleton<FirebaseManager>.Instance.SetMute();
	}

	public void ExpectClick()
	{
		Singleton<FirebaseManager>.Instance.SetExpectNumber();
	}
}
