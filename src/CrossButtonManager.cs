/*
 * Passes a clicked rank type on to RankView's singleton to set its scroll; NUMBER and SCORE take
 * the same call and any other value does nothing.
 */
using UnityEngine;

public class CrossButtonManager : MonoBehaviour
{
    // Use this for initialization
    public RankType mRankType;

    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    public void RankTypeClick(RankType _rt)
    {
        switch (_rt)
        {
            case RankType.NUMBER:
                RankView.Instance.SetRankTypeScroll(_rt);
                break;
            case RankType.SCORE:
                RankView.Instance.SetRankTypeScroll(_rt);
                break;
        }
    }
}
