/*
 * Feeds the leaderboard list view with rows from FirebaseManager's sorted score or number list,
 * chosen by RankView's current type. The list view asks for the count and fills each row through
 * the two callbacks.
 */
using System.Collections.Generic;
using UnityEngine;

public class RankingScroll : MonoBehaviour {

    public CUIListView m_ListView;
    
    List<JSONObject> rankJsonList = new List<JSONObject>();

    void Start () {

        
    }


    public void InitRankingScroll( ) {

        if (Singleton<RankView>.Instance.rankViewRankType == RankType.SCORE) {
            // The field refers to FirebaseManager's list object itself, not a copy; a type
            // matching neither branch keeps the previous list.
            rankJsonList = Singleton<FirebaseManager>.Instance.rankSortList;
        } else if (Singleton<RankView>.Instance.rankViewRankType == RankType.NUMBER) {
            rankJsonList = Singleton<FirebaseManager>.Instance.numRankSortList;
        }
        // Callbacks are assigned before Init so the list view has them when it builds rows.
        m_ListView.OnGetItemCount = OnGetItemCount;
        m_ListView.OnUpdateItem = OnUpdateItem;
        m_ListView.Init();
       
    }


    public void OnUpdateItem(int index, GameObject go) {
        RankItem rankItem = go.GetComponent<RankItem>();
        rankItem.SetRankItem(index, rankJsonList[index]);
    }

    public int OnGetItemCount() {
        return rankJsonList.Count;
    }



    public void ResetRankScroll() {
        InitRankingScroll();
    }


    // Update is called once per frame
    void Update () {
		
	}
}
