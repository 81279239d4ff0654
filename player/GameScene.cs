// GameScene, built as the Unity editor would have saved them: the
// board's 16 cells (Cell0..Cell15, index i = y * 4 + x) with their tweens, faces and effects, the game
// UI, the item buttons and every panel GameViewController opens. Art is blank placeholders.
using System.Linq;
using Spine.Unity;
using UnityEngine;
using static Build;

static class GameScene
{
    // Frames of each cell face animation, 0-8 idle faces, 9 back (undo), 10 x2, 11 remove.
    static readonly int[] FaceFrames = { 32, 34, 34, 30, 36, 30, 30, 36, 36, 16, 20, 20 };

    public static void Register()
    {
        Engine.RegisterScene("GameScene", Build);
    }

    static void Build()
    {
        GameObject root = Obj("GameViewController");
        GameObject ui = Obj("GameUIView", root);
        GameObject boardView = Obj("GameBoard", ui);
        GameObject top = Obj("GameUITop", ui);
        GameObject bottom = Obj("GameUIBottom", ui);

        BoardCellManager board = boardView.Add<BoardCellManager>(
            "boardCell", Array(16, i => Cell(boardView, i)),
            "comboSK", Obj("ComboAnimation", boardView, false).Add<SkeletonAnimation>());

        GameObject single = Obj("SingleMode", top);
        GameObject rank = Obj("RankMode", top);
        GameObject expectBtn = Obj("ExpectButton", top);
        Sprite("ExpectSprite", expectBtn, "game_ranking");
        expectBtn.Add<BoxCollider>();
        GameObject onOff = Obj("OnOffExpect", top);
        onOff.Add<TweenPosition>("enabled", false, "to", new Vector3(0, 10), "duration", 0.3f);
        GameObject getBtn = Button("ExpectNumGetButton", top, "game_expect_get", false).gameObject;
        getBtn.Add<TweenPosition>("enabled", false, "to", new Vector3(0, 10), "duration", 0.3f);
        GameObject restart = Obj("RestartView", root);
        GameObject pause = Obj("PauseView", root);
        UIManager uiManager = top.Add<UIManager>(
            "popupView", new[] { restart, pause },
            "scoreLabel", Label("ScoreLabel", top),
            "countLabel", Label("CountLabel", top, "count : 0"),
            "numberLabel", Label("NumberLabel", top),
            "bestScoreLabel", Label("BestScoreLabel", single),
            "bestNumberLabel", Label("BestNumberLabel", single),
            "adSpr", Sprite("AdBanner", bottom, "game_ad").gameObject,
            "onOffExpectObj", onOff,
            "expectNumGetBtn", getBtn,
            "singleModeObj", single,
            "rankModeObj", rank,
            "scoreRankLabel", Label("ScoreRankLabel", rank),
            "numberRankLabel", Label("NumberRankLabel", rank),
            "expectBtn", expectBtn.Add<UIButton>("normalSprite", "game_ranking"),
            "expectLabel", Label("ExpectLabel", onOff));
        Button("PauseButton", top, "game_pause");
        Button("ResetButton", top, "game_reset");
        Set(board, "mUIManager", uiManager);

        bottom.Add<ItemManager>(
            "itemList", new[] { ItemButton(bottom, "UndoButton", ItemType.BACKUP), ItemButton(bottom, "X2Button", ItemType.MULTIPLY2), ItemButton(bottom, "HammerButton", ItemType.REMOVEONE) },
            "itemSelectRingSpr", Array(3, i => Sprite("Ring" + i, bottom, "game_item_ring", false)),
            "undoCntLabel", Label("UndoCount", bottom),
            "magicstickCntLabel", Label("X2Count", bottom),
            "hammerCntLabel", Label("HammerCount", bottom));

        GameObject restartRank = Label("RestartRank", restart, "RANK RESTART?").gameObject;
        restart.Add<RestartView>(
            "singelObj", Label("RestartSingle", restart, "RESTART?").gameObject,
            "rankObj", restartRank,
            "playValueSpr", Array(5, i => Sprite("RestartTicket" + i, restartRank, "playmode_checkoff")),
            "playValueLabel", Label("RestartTicketLabel", restartRank),
            "playValueTimeLabel", Label("RestartTicketTime", restartRank),
            "NumberLabel", Label("RestartNumber", restart),
            "scoreLabel", Label("RestartScore", restart),
            "bestScoreLabel", Label("RestartBestScore", restart),
            "bestNumberLabel", Label("RestartBestNumber", restart));

        Label("PauseTitle", pause, "PAUSE");
        GameObject pauseTickets = Obj("PauseTickets", pause);
        PauseView pauseView = pause.Add<PauseView>("rankPauseStats", pauseTickets.Add<RankPauseStats>(
            "playValueSpr", Array(5, i => Sprite("PauseTicket" + i, pauseTickets, "playmode_checkoff")),
            "playValueLabel", Label("PauseTicketLabel", pauseTickets),
            "playValueTimeLabel", Label("PauseTicketTime", pauseTickets)));

        GameObject gameOver = Obj("GameOverView", root, false);
        gameOver.Add<SingleGameOverView>(
            "NumberLabel", Label("OverNumber", gameOver), "scoreLabel", Label("OverScore", gameOver),
            "bestScoreLabel", Label("OverBestScore", gameOver), "bestNumberLabel", Label("OverBestNumber", gameOver));

        GameObject rankOver = Obj("RankGameOverView", root, false);
        GameObject rankValue = Obj("ResultTickets", rankOver);
        RankGameOverView rankOverView = rankOver.Add<RankGameOverView>(
            "rankValueObj", rankValue,
            "singleRestartObj", Button("RestartSingleModeButton", rankOver, "over_restart").gameObject,
            "homeObj", Button("HomeButton", rankOver, "over_home").gameObject,
            "shareObj", Button("ShareButton", rankOver, "over_share").gameObject,
            "adsBlock", Sprite("ItemAdsBlock", rankOver, "over_ads_block").gameObject,
            "playValueSpr", Array(5, i => Sprite("ResultTicket" + i, rankValue, "playmode_checkoff")),
            "playValueLabel", Label("ResultTicketLabel", rankValue),
            "playValueTimeLabel", Label("ResultTicketTime", rankValue),
            "endNumberLabel", Label("EndNumber", rankOver), "endScoreLabel", Label("EndScore", rankOver),
            "NumberLabel", Label("ResultNumber", rankOver), "scoreLabel", Label("ResultScore", rankOver),
            "bestScoreLabel", Label("ResultBestScore", rankOver), "bestNumberLabel", Label("ResultBestNumber", rankOver),
            "keyCntLabel", Label("GetKeyCount", rankOver), "undoCntLabel", Label("GetUndoCount", rankOver),
            "hammerCntLabel", Label("GetHammerCount", rankOver), "magicstickCntLabel", Label("GetX2Count", rankOver));

        GameObject cont = Obj("ContinuePopup", root, false);
        cont.Add<RemoveRestart>();
        Label("ContinueLabel", cont, "CONTINUE?");

        GameObject high = Obj("HighNumberPopup", root, false);
        high.Add<HighNumberPopup>("agreeLabel", Label("HighNumberLabel", high));

        GameObject other = Obj("OtherPanel", root);

        root.Add<GameViewController>(
            "otherPanel", other, "gameUIView", ui, "gameUITopView", top, "gameUIBottomView", bottom,
            "gameBoardView", boardView, "gameOverView", gameOver, "rankGameOverView", rankOver,
            "mRankGameoverView", rankOverView, "adsContinueObj", cont, "highNumberPopup", high,
            "pauseView", pause, "mPauseView", pauseView);
    }

    static UIButton ItemButton(GameObject parent, string name, ItemType type)
    {
        UIButton button = Button(name, parent, "item_" + type.ToString().ToLower());
        button.gameObject.Add<Item>("BtnItemType", type);
        return button;
    }

    static AnimationSprite[] faces;

    /// <summary>A board cell; a replay cell ("Replay" names, isReplayMode) is saved inactive.</summary>
    public static Cell Cell(GameObject board, int i, bool replay = false)
    {
        if (faces == null)
            faces = FaceFrames.Select((n, f) => new AnimationSprite { sprArr = Array(n, k => Blank("face" + f)) }).ToArray();
        string p = replay ? "Replay" : "";
        GameObject cell = Obj(p + "Cell" + i, board, !replay);
        cell.transform.localPosition = new Vector3((i % 4 - 1.5f) * 170, (1.5f - i / 4) * 170);
        GameObject tile = Obj(p + "Tile" + i, cell);
        GameObject face = Obj(p + "Face" + i, cell);
        GameObject num = Obj(p + "Num" + i, cell, false);
        tile.Add<BoxCollider>();
        return cell.Add<Cell>(
            "isReplayMode", replay,
            "mainSpr", tile.Add<UISprite>("spriteName", "skin_0"),
            "mainBtn", tile.Add<UIButton>(),
            "CellObj", tile,
            "moveCellTS", tile.Add<TweenScale>("enabled", false),
            "numLabel", num.Add<UILabel>(),
            "cellLabelTS", num.Add<TweenScale>("enabled", false),
            "expectNumLabel", Label(p + "Expect" + i, cell, "-"),
            "coverCellSpr", Sprite(p + "Cover" + i, cell, "skin_0", false),
            "cellTP", cell.Add<TweenPosition>("enabled", false),
            "cellTS", cell.Add<TweenScale>("enabled", false),
            "cellTR", cell.Add<TweenRotation>("enabled", false),
            "magicStickEff1", Particles(cell, p + "MagicStickA" + i),
            "magicStickEff2", Particles(cell, p + "MagicStickB" + i),
            "faceUISpr", face.Add<UI2DSprite>(),
            "faceUI2dSprAni", face.Add<UI2DSpriteAnimation>(),
            "faceSprite", faces);
    }

    static ParticleSystem Particles(GameObject parent, string name)
    {
        GameObject go = Prefabs.Particles(name);
        go.transform.parent = parent.transform;
        go.SetActive(false);
        return go.GetComponent<ParticleSystem>();
    }
}
