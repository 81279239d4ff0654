// The ranking and replay prefabs the scripts load with Resources.Load, built as the Unity editor would
// have saved them: the ranking screen with its list row, and the replay board. Art is blank placeholders.
using Spine.Unity;
using UnityEngine;
using static Build;

static class RankPrefabs
{
    public static void Register()
    {
        Engine.RegisterPrefab("Pref/RankItem", RankItem);
        Engine.RegisterPrefab("Pref/RankingPref", RankingPref);
        Engine.RegisterPrefab("Pref/ReplayCellBoard", ReplayCellBoard);
    }

    static GameObject RankItem()
    {
        GameObject go = Obj("RankItem");
        go.Add<RankItem>(
            "rankBG", Sprite("RankBG", go, "ranking-bg"),
            "rankLabel", Label("Place", go),
            "countryFlagSpr", Sprite("Flag", go, ""),
            "nameLabel", Label("Name", go),
            "rankScoreLabel", Label("Value", go));
        Button("ReplayButton", go, "rank_replay");
        return go;
    }

    static GameObject RankingPref()
    {
        GameObject go = Obj("RankingPref");
        Label("RankingTitle", go, "RANKING");
        UILabel[] scoreLabels, numberLabels;
        UIButton score = Tab(go, "ScoreTab", RankType.SCORE, "rankBG1", out scoreLabels);
        UIButton number = Tab(go, "NumberTab", RankType.NUMBER, "game_bg", out numberLabels);

        GameObject body = Obj("RankScrollViewBody", go);
        GameObject list = Obj("RankList", body);
        CUIListView listView = list.Add<CUIListView>("itemTemplate", Resources.Load("Pref/RankItem") as GameObject);
        RankingScroll scroll = list.Add<RankingScroll>("m_ListView", listView);

        GameObject mine = Obj("MyRankInfo", go);
        MyRankInfo info = mine.Add<MyRankInfo>(
            "rankLabel", Label("MyPlace", mine),
            "countryFlagSpr", Sprite("MyFlag", mine, ""),
            "nameLabel", Label("MyName", mine),
            "scoreLabel", Label("MyValue", mine));
        Button("MyReplayButton", mine, "rank_replay");
        Button("RankCloseButton", go, "common_close");

        go.Add<RankView>(
            "rankScrollViewBody", body, "rankingScroll", scroll, "myRankInfo", info,
            "scoreBtn", score, "numberBtn", number,
            "scoreSpr", score.GetComponent<UISprite>(), "numberSpr", number.GetComponent<UISprite>(),
            "scoreLabel", scoreLabels, "numberLabel", numberLabels);
        return go;
    }

    // A ranking tab: its sprite and button, the CrossButtonManager that switches to its type, two labels.
    static UIButton Tab(GameObject parent, string name, RankType type, string spriteName, out UILabel[] labels)
    {
        UIButton tab = Button(name, parent, spriteName);
        tab.gameObject.Add<CrossButtonManager>("mRankType", type);
        labels = new[] { Label(name + "Label", tab.gameObject, type.ToString()), Label(name + "Sub", tab.gameObject, "RANKING") };
        return tab;
    }

    static GameObject ReplayCellBoard()
    {
        GameObject go = Obj("ReplayCellBoard");
        GameObject board = Obj("ReplayBoard", go);
        Cell[] cells = Array(16, i => GameScene.Cell(board, i, true));
        go.Add<ReplayCellManager>(
            "boardCell", cells,
            "comboSK", Obj("ReplayComboAnimation", board, false).Add<SkeletonAnimation>(),
            "selectNameLabel", Label("ReplayName", go),
            "replayCountLabel", Label("ReplayCount", go),
            "scoreLabel", Label("ReplayScore", go),
            "nextBtn", Button("ReplayNextButton", go, "replay_next"));
        Button("ReplayPrevButton", go, "replay_prev");
        Button("ReplayCloseButton", go, "common_close");
        return go;
    }
}
