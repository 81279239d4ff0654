using System;
using System.Linq;
using Firebase.Database;
using UnityEngine;
using Xunit;

/// <summary>A signed-in user whose profile lives in the database file under the data folder.</summary>
static class Online
{
    public static void Start(bool keepData = false) { Session.Start(offline: false, keepData: keepData); }


    /// <summary>A registered user with these item counts, starting a single game.</summary>
    public static void SingleGameWithItems(int count)
    {
        Start();
        Session.Do("TutorialController TutoEnd");
        FirebaseDatabase.DefaultInstance.GetReference(Session.Me + "item/item").SetValueAsync(new[] { "hammer", "magicstick", "undo" }.ToDictionary(k => k, k => (object)count));
        Start(keepData: true);
        Session.Do("MainUIManager PlayModeViewOpen", "PlayMode SinglePlayClick");
    }
}

public class OnlineGameTests
{
    [Fact]
    public void ItemsUndoDoubleAndRemoveEachSpendingOneInTheDatabase()
    {
        Online.SingleGameWithItems(1);
        Game.Lay(2, 2);
        Session.Do("ItemManager ItemButtonClick UndoButton", "Cell0 CellClick");
        Assert.Equal(new[] { 4, 0 }, Game.Numbers.Take(2));
        Assert.Equal(1L, Session.Db(Session.Me + "item/item/magicstick"));
        Game.Lay(2, 0, 8, 0, 4);
        Session.Do("Cell1 CellClick");
        Assert.Equal(2, Game.Board.boardCell[1].number);
        Session.Do("ItemManager ItemButtonClick UndoButton");
        Assert.Equal(new[] { 2, 0, 8, 0, 4 }, Game.Numbers.Take(5));
        Assert.Equal(0L, Session.Db(Session.Me + "item/item/undo"));
        Assert.Equal("0", Game.Label("UndoCount"));

        Session.Do("ItemManager ItemButtonClick X2Button", "Cell4 CellClick");
        Assert.Equal(8, Game.Board.boardCell[4].number);
        Session.Do("ItemManager ItemButtonClick HammerButton", "Cell2 CellClick");
        Assert.Equal(0, Game.Board.boardCell[2].number);
        Assert.Equal(0L, Session.Db(Session.Me + "item/item/magicstick"));
        Assert.Equal(0L, Session.Db(Session.Me + "item/item/hammer"));
        Assert.Equal(3L, Session.Db(Session.Me + "useditemCount"));

        Session.Do("ItemManager ItemButtonClick HammerButton");
        Assert.Contains("ShopTitle", Session.Screen);
    }

    [Fact]
    public void RewardsContinueRefillPredictionsAndGrantTheHighNumberStart()
    {
        Online.SingleGameWithItems(0);
        Session.Do("UIManager ExpectNumberClick", "UIManager ExpectNumberClick");
        Game.Board.expectCount = 0;
        Session.Do("UIManager GetAddExpectNumberAds");
        Assert.Equal("100/100", Game.Label("ExpectLabel"));

        int[] board = (int[])Game.Stuck.Clone();
        board[0] = 16;
        Game.Lay(board);
        Session.Do("Cell0 CellClick", "RemoveRestart RemoveShowAds");
        Assert.DoesNotContain("ContinueLabel", Session.Screen);
        Assert.True(Game.Board.isContinue);
        Assert.Equal(new[] { 16 }, Game.Numbers.Where(n => n != 0));

        Session.User.userSingleHighNumber = 256;
        Session.Do("GameViewController HighNumberPopupOpen", "HighNumberPopup OkClick");
        Assert.Equal(256, Game.Board.boardCell[12].number);
        Assert.Equal(3, Game.Numbers.Count(n => n != 0));
    }

    [Fact]
    public void TheResetButtonWithoutAdBlockFallsBackToTheRestartViewAndAnAdBlockedInterstitialIsSkipped()
    {
        Online.SingleGameWithItems(0);
        Session.Do("UIManager ResetButtonClick");
        Assert.Contains("RESTART?", Session.Screen);

        FirebaseDatabase.DefaultInstance.GetReference(Session.Me + "isAdBlock").SetValueAsync(true);
        Online.Start(keepData: true);
        Assert.Equal("", Session.Do("MainUIManager ShowInterstitialAds"));
        Assert.Contains("MAIN MENU", Session.Screen);

        Game.StartSingle();
        Assert.Equal("", Session.Do("online", "UIManager ResetButtonClick"));
        Assert.Contains("RESTART?", Session.Screen);
    }

    [Fact]
    public void AGameEndDrawsItemsTheAdGrantsThemAndGreatResultsRegisterSkins()
    {
        Online.SingleGameWithItems(0);
        Game.Lay(Game.Stuck.Select(n => n * 2048).ToArray());
        Session.Do("Cell0 CellClick", "RemoveRestart CancelClick");
        Assert.Equal(true, Session.Db(Session.Me + "skin/skin/skin1"));
        Assert.Equal(true, Session.Db(Session.Me + "skin/skin/skin4"));
        Assert.Equal(true, Session.Db(Session.Me + "skin/skin/skin5"));
        Assert.Equal(false, Session.Db(Session.Me + "skin/skin/skin2"));

        int drawn = Game.Board.getkeyCnt + Game.Board.getundoCnt + Game.Board.getmagicstickCnt + Game.Board.gethammerCnt;
        Assert.Equal(Math.Min(3, Game.Board.getItemList.Count), drawn);
        int keys = Game.Board.getkeyCnt, undos = Game.Board.getundoCnt;
        Session.Do("RankGameOverView GetItemAds");
        Assert.Equal(5L + keys, Session.Db(Session.Me + "key"));
        Assert.Equal((long)undos, Session.Db(Session.Me + "item/item/undo"));
        Assert.Equal(undos.ToString(), Game.Label("UndoCount"));

        Session.Do("RankGameOverView GoHome");
        Assert.Contains("NewSkin", Session.Screen);
    }
}
