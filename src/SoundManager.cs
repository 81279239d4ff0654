/*
 * Plays music and effects through three audio sources: looping background tracks on mainAudio,
 * effects on normalAudio, and pitch-scaled combo sounds on comboAudio. Each effect method swaps
 * the clip on its source, so a new effect on normalAudio cuts off the one already playing. Start
 * mutes every source, and SetSoundMute, run as a coroutine, applies the stored user setting a
 * short delay later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SoundManager : Singleton<SoundManager>
{

    public AudioSource mainAudio;
    public AudioSource normalAudio;
    public AudioSource comboAudio;

    public AudioClip[] mainAudioClipArr;

    public AudioClip[] audioClipArr;

    public bool isMute = false;

    void Awake()
    {
        // Only the first instance is kept across scene loads; any later copy destroys its own
        // GameObject.
        if (Singleton<SoundManager>.Instance != this)
            Destroy(this.gameObject);

        DontDestroyOnLoad(this.gameObject);

    }

    // Use this for initialization
    void Start()
    {
        mainAudio.mute = true;
        normalAudio.mute = true;
        comboAudio.mute = true;
    }

    // Update is called once per frame
    void Update()
    {

    }

    public IEnumerator SetSoundMute()
    {
        yield return new WaitForSeconds(0.05f);
        // Each source's mute is set to the inverse of the stored isMute value.
        mainAudio.mute = !Singleton<FirebaseManager>.Instance.mUserData.isMute;
        normalAudio.mute = !Singleton<FirebaseManager>.Instance.mUserData.isMute;
        comboAudio.mute = !Singleton<FirebaseManager>.Instance.mUserData.isMute;
    }

    public void MainSoundPlay(int sd)
    {
        mainAudio.Stop();
        // sd indexes mainAudioClipArr, so a value outside the array throws.
        mainAudio.clip = mainAudioClipArr[sd];
        mainAudio.loop = true;
        mainAudio.Play();
    }

    public void NormalButtonClickSound()
    {
        // Effect clips are fixed by position in audioClipArr: 0 click, 1 move, 2 explode, 3
        // backup, 4 hammer, 5 multiply, 6 combo.
        normalAudio.clip = audioClipArr[0];
        normalAudio.pitch = 1;
        normalAudio.loop = false;
        normalAudio.Play();
    }

    public void CellMoveSoundOn()
    {
        normalAudio.clip = audioClipArr[1];
        normalAudio.pitch = 1;
        // The move sound loops until CellMoveSoundOff stops it or another effect replaces the clip
        // on normalAudio.
        normalAudio.loop = true;
        normalAudio.Play();
    }

    public void CellMoveSoundOff()
    {
        // Stops whatever normalAudio is playing, not only the move sound.
        normalAudio.Stop();
    }

    public void CellExplodeSound()
    {
        normalAudio.clip = audioClipArr[2];
        normalAudio.pitch = 1;
        normalAudio.loop = false;
        normalAudio.Play();
    }

    public void BackupItemSound()
    {
        normalAudio.clip = audioClipArr[3];
        normalAudio.pitch = 1;
        normalAudio.loop = false;
        normalAudio.Play();
    }

    public void HammerItemSound()
    {
        normalAudio.clip = audioClipArr[4];
        normalAudio.pitch = 1;
        normalAudio.loop = false;
        normalAudio.Play();
    }

    public void Multiply2ItemSound()
    {
        normalAudio.clip = audioClipArr[5];
        normalAudio.pitch = 1;
        normalAudio.loop = false;
        normalAudio.Play();
    }

    public void ComboSound(int comCnt)
    {
        comboAudio.clip = audioClipArr[6];
        comboAudio.loop = false;
        // Pitch rises by 0.15 for each combo step above 2: comCnt 2 gives 1.0, 4 gives 1.3, and 1
        // gives 0.85.
        comboAudio.pitch = 1 + (0.15f * (comCnt - 2));
        comboAudio.Play();
    }
}
