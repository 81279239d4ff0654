/*
 * Steps through three Spine tutorial animations, tuto_1 to tuto_3, with a row of page dots. Start
 * shows the first page after one second. TouchNext advances and wraps from 3 back to 1, updating
 * the dots and playing that page's animation once. TutoEnd uses the "first" PlayerPrefs flag to
 * tell the first finish from later ones.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Spine.Unity;

public class TutorialController : MonoBehaviour
{
    [SerializeField]
    private SkeletonAnimation tutorialSK = null;

    [SpineAnimation("", "", true)]
    private string tutoStr;
    
    public UISprite[] dotSpr;

    private int tutoCount = 1;
    // Use this for initialization
    void Start()
    {
        StartCoroutine(TutoPlay());
    }

    void SetDotSpr()
    {
        for (int i = 0; i < dotSpr.Length; i++)
        {
            dotSpr[i].spriteName = "playmode_checkoff";
        }

        // Pages 1 to 3 map to dotSpr[0] to dotSpr[2], so the array needs at least three entries.
        dotSpr[tutoCount -1].spriteName = "playmode_checkon";
    }

    // Update is called once per frame
    void Update()
    {

    }

    IEnumerator TutoPlay()
    {
        yield return new WaitForSeconds(1f);

        tutoStr = "tuto_" + tutoCount;
        SetDotSpr();
        // Plays on track 0 without looping, replacing any animation already on that track.
        tutorialSK.state.SetAnimation(0, tutoStr, false);
    }

    public void TouchNext()
    {
        tutoCount++;
        if(tutoCount > 3)
        {
            tutoCount = 1;
        }

        SetDotSpr();

        tutoStr = "tuto_" + tutoCount;
        tutorialSK.state.SetAnimation(0, tutoStr, false);
    }

    public void TutoEnd()
    {
        // GetInt returns 0 when the key is absent, so the first finish reads 0.
        int iFirstP = PlayerPrefs.GetInt("first");

        if(iFirstP == 0)
        {
            PlayerPrefs.SetInt("first", 1);
            // The first finish stores 1 and runs the achievement check; every later finish opens
            // the option view instead.
            StartCoroutine(MonoSingletonBase<MainUIManager>.Instance.MainAchieveCheck());
        }
        else
        {
            MonoSingletonBase<MainUIManager>.Instance.OptionViewOpen();
        }
    }
}
