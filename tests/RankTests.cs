/*
 * Seed a database with three other players and, optionally, the player's own record, then test
 * ranked play on it. The tests cover tickets being spent, refilled and shown with countdowns, the
 * stored best score, number and replay after a ranked game, the ranking lists, and replay
 * playback. Entry produces each user as a raw JSON member and ReplayJson builds the replay it
 * embeds. Rank.Start writes them to the file GAME_DB names before starting online, so every seeded
 * value is in place when the game first reads the database. Stored re-reads that file on each
 * access, so asserts see what the game persisted rather than its in-memory state.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

/// <summary>An online start with a GAME_DB holding other players (and, if given, the player's own entry).</summary>
static class Rank
{
    /// <summary>
    /// The same db.json path that Session.Start hands the game as GAME_DB.
    /// </summary>
    public static string Db { get { return Path.Combine(Session.Data, "db.json"); } }

    // Alice's replay: a start with 2s at 0 and 2, a tap placing a 2 at 13, a tap on 2 pulling 0 in, a 4 spawned at 0.
    public static readonly string Replay = ReplayJson(new[] { 2, 0, 2 }, Step(1, 3, 0), Step(2, 0, 2), Step(0, 0, 4, true));

    /// <summary>
    /// Three fixed rivals: by score Alice 12345, Bob 1200, Carol 0, and by number Bob 1024, Alice
    /// 512, Carol 0. Carol's replay is an empty JSON string, which the tests use as a row whose
    /// replay does not open.
    /// </summary>
    public static readonly string[] Others =
    {
        Entry("alice", "Alice", 12345, 512, "KR", 2, Replay),
        Entry("bob", "Bob", 1200, 1024, "JP", 0, Replay),
        Entry("carol", "Carol", 0, 0, "FR", 0, "\"\""),
    };

    /// <summary>
    /// The player's record under the local-user id. With a positive score it carries Alice's replay
    /// so there are steps to show, otherwise an empty one. key defaults to the full 5 tickets and
    /// due defaults to now.
    /// </summary>
    public static string Me(int score, int number, int key = 5, DateTime? due = null, int plays = 0, string replay = null)
    {
        return Entry("local-user", "Player", score, number, "US", 0, replay ?? (score > 0 ? Replay : "\"\""), key, due, plays, "player@localhost");
    }

    /// <summary>
    /// Returns one "id":{...} member rather than a whole object, so callers join entries with
    /// commas inside Users. replay is inserted raw, must already be valid JSON, and fills both
    /// replay and replayNumber. ticketDatetime is DateTime.ToString in the current culture, the
    /// form the tests later read back with Convert.ToDateTime.
    /// </summary>
    static string Entry(string id, string name, int score, int number, string cc, int skin, string replay, int key = 5, DateTime? due = null, int plays = 0, string email = null)
    {
        // Gives "skin0":true,"skin1":false,… up to "skin14":false, so only the first skin is
        // owned.
        string skins = string.Join(",", Enumerable.Range(0, 15).Select(i => "\"skin" + i + "\":" + (i == 0 ? "true" : "false")));
        return "\"" + id + "\":{\"googleName\":\"" + name + "\",\"googleEmail\":\"" + (email ?? id + "@example.com") + "\",\"countrycode\":\"" + cc
            + "\",\"score\":" + score + ",\"number\":" + number + ",\"singlescore\":0,\"singlenumber\":0,\"adPlay\":0,\"inuseskin\":" + skin
            + ",\"key\":" + key + ",\"ticketDatetime\":\"" + (due ?? DateTime.Now) + "\",\"rankgameplay\":" + plays + ",\"useditemCount\":0"
            + ",\"item\":{\"item\":{\"undo\":0,\"magicstick\":0,\"hammer\":0}},\"skin\":{\"skin\":{" + skins + "}},\"replay\":" + replay + ",\"replayNumber\":" + replay + "}";
    }

    /// <summary>A replay as a ranked game writes it: the starting board, then one item a step.</summary>
    static string ReplayJson(int[] start, params ReplayCellData[] steps)
    {
        // A row-major 4x4 grid where cell i sits at posX i % 4 and posY i / 4, so i = 13 is (1,
        // 3). The start values fill the first cells and the rest are 0.
        ReplayCellData[] cells = Enumerable.Range(0, 16).Select(i => new ReplayCellData { posX = i % 4, posY = i / 4, number = i < start.Length ? start[i] : 0 }).ToArray();
        // Each item is itself a JSON string: the first holds the whole board and each later one
        // holds a single step. The stored replay exposes them under an items array.
        return JsonHelper.ToJson(new[] { JsonHelper.ToJson(cells) }.Concat(steps.Select(s => JsonUtility.ToJson(s))).ToArray(), true);
    }

    static ReplayCellData Step(int x, int y, int number, bool random = false)
    {
        return new ReplayCellData { posX = x, posY = y, number = number, isRandom = random };
    }

    /// <summary>
    /// Deletes the data folder first, so no save file or database from an earlier test survives.
    /// Without a given entry, the player is registered fresh with 5 keys.
    /// </summary>
    public static void Start(params string[] users)
    {
        if (Directory.Exists(Session.Data)) Directory.Delete(Session.Data, true);
        Directory.CreateDirectory(Session.Data);
        File.WriteAllText(Db, "{\"Users\":{" + string.Join(",", Others.Concat(users)) + "}}");
        Session.Start(offline: false, keepData: true);
        Session.Do("TutorialController TutoEnd");
    }

    /// <summary>
    /// Enters a ranked game, which spends one ticket.
    /// </summary>
    public static void StartGame(params string[] users)
    {
        Start(users);
        Session.Do("MainUIManager PlayModeViewOpen", "PlayMode RankPlayClick");
    }

    /// <summary>Ends the ranked game as a user does on a board with no merge left.</summary>
    public static void EndGame()
    {
        // Game.Stuck is the board the tests treat as having no merge, so tapping a cell ends the
        // game. The tests read a result of 48 points and number 4 from it.
        Game.Lay(Game.Stuck);
        Session.Do("Cell0 CellClick");
    }

    /// <summary>
    /// Parses db.json anew on every call, so each read sees the latest write.
    /// </summary>
    public static JsonElement Stored { get { return JsonDocument.Parse(File.ReadAllText(Db)).RootElement.GetProperty("Users").GetProperty("local-user"); } }

    /// <summary>
    /// Row i of the ranking list, counted from the top.
    /// </summary>
    public static RankItem Row(int i) { return GameObject.Find("RankItem" + i).GetComponent<RankItem>(); }

    /// <summary>
    /// The 16 cell numbers of the replay board, in index order.
    /// </summary>
    public static int[] Replayed { get { return ReplayCellManager.Instance.boardCell.Select(c => c.number).ToArray(); } }

    public static FirebaseManager Firebase { get { return Singleton<FirebaseManager>.Instance; } }
}

public class RankTests
{
    /// <summary>
    /// Entering from the play-mode view spends one of 5 tickets and sets the next due time 9 to 10
    /// minutes ahead. The lists count the three rivals plus the newly registered player. With no
    /// ticket left, the same click opens the shop and stays in the main scene.
    /// </summary>
    [Fact]
    public void ARankedGameStartsFromThePlayModeViewWithATicketAndTheRankingOrOpensTheShopWithoutOne()
    {
        Rank.StartGame();
        Assert.Contains("[GameScene]", Session.Screen);
        Assert.True(BoardCellManager.isRankMode);
        Assert.Equal(4, Rank.Stored.GetProperty("key").GetInt32());
        Assert.InRange((Convert.ToDateTime(Rank.Stored.GetProperty("ticketDatetime").GetString()) - DateTime.Now).TotalMinutes, 9, 10);
        Assert.Equal(4, Rank.Firebase.rankSortList.Count);
        Assert.Equal("SCORE RANKING - 4", Game.Label("ScoreRankLabel"));
        Assert.Equal("NUMBER RANKING - 4", Game.Label("NumberRankLabel"));

        Rank.Start(Rank.Me(0, 0, key: 0, due: DateTime.Now.AddMinutes(5)));
        Session.Do("MainUIManager PlayModeViewOpen", "PlayMode RankPlayClick");
        Assert.Contains("ShopTitle", Session.Screen);
        Assert.Contains("[MainScene]", Session.Screen);
    }

    /// <summary>
    /// Starting with 2 tickets due in 8 minutes, each view shows the count and a countdown of 07 or
    /// 08 minutes, since a few seconds pass before it is read.
    /// </summary>
    [Fact]
    public void TicketViewsShowTheCountAndCountdownAndRestartsSpendOneOrOpenTheShop()
    {
        Rank.Start(Rank.Me(0, 0, key: 2, due: DateTime.Now.AddMinutes(8)));
        Session.Do("MainUIManager PlayModeViewOpen");
        Assert.Equal("2/5", Game.Label("TicketLabel"));
        Assert.Equal(new[] { "playmode_checkon", "playmode_checkoff" }, new[] { "Ticket1", "Ticket2" }.Select(t => GameObject.Find(t).GetComponent<UISprite>().spriteName));
        Assert.Matches("^0[78]:\\d\\d$", Game.Label("TicketTimeLabel"));

        // Entering the game spends one ticket, so the pause and restart views show 1/5.
        Session.Do("PlayMode RankPlayClick", "UIManager PauseBtnClick");
        Assert.Equal("1/5", Game.Label("PauseTicketLabel"));
        Assert.Matches("^0[78]:\\d\\d$", Game.Label("PauseTicketTime"));
        Session.Do("back", "UIManager ResetButtonClick");
        Assert.Equal("1/5", Game.Label("RestartTicketLabel"));
        Assert.Matches("^0[78]:\\d\\d$", Game.Label("RestartTicketTime"));
        Game.Lay(2);
        // RestartGame spends the last ticket, leaving 0 in the record.
        Session.Do("RestartView RestartGame");
        Assert.Equal(0, Rank.Stored.GetProperty("key").GetInt32());
        Assert.Equal(3, Game.Numbers.Count(n => n == 2));

        Rank.EndGame();
        Assert.Equal("0/5", Game.Label("ResultTicketLabel"));
        Assert.Matches("^0[78]:\\d\\d$", Game.Label("ResultTicketTime"));
        // At 0 tickets, restarting from the result view opens the shop and spends nothing.
        Session.Do("RankGameOverView RestartRankMode");
        Assert.Contains("ShopTitle", Session.Screen);
        Assert.Equal(0, Rank.Stored.GetProperty("key").GetInt32());
    }

    /// <summary>
    /// The stored 10 points and number 2 are beaten by the stuck board's 48 and 4. The replay is
    /// compared after reserializing both sides, so only content must match, not whitespace.
    /// rankgameplay goes from 49 to 50, the count at which skin10 is found owned.
    /// </summary>
    [Fact]
    public void ARankedGameOverStoresABetterScoreAndNumberWithTheReplayAndCountsTheGame()
    {
        Rank.StartGame(Rank.Me(10, 2, plays: 49));
        Rank.EndGame();
        Assert.Contains("ResultScore \"48\"", Session.Screen);
        JsonElement me = Rank.Stored;
        Assert.Equal(48, me.GetProperty("score").GetInt32());
        Assert.Equal(4, me.GetProperty("number").GetInt32());
        Assert.Equal(JsonSerializer.Serialize(JsonDocument.Parse(Game.Board.resultReplayJson).RootElement), JsonSerializer.Serialize(me.GetProperty("replay")));
        Assert.Equal(me.GetProperty("replay").GetRawText(), me.GetProperty("replayNumber").GetRawText());
        Assert.True(me.GetProperty("replay").GetProperty("items").GetArrayLength() >= 1);
        Assert.Equal(50, me.GetProperty("rankgameplay").GetInt32());
        Assert.True(me.GetProperty("skin").GetProperty("skin").GetProperty("skin10").GetBoolean());
        Assert.Equal(48, Session.User.userHighScore);
    }

    /// <summary>
    /// The player, with 388 and 600, ranks third by score after 12,345 and 1,200, and second by
    /// number after 1,024. Scores show thousands separators, flags show lower-case country codes,
    /// and the player's row has its own background.
    /// </summary>
    [Fact]
    public void TheRankingListsPlayersByScoreOrNumberMarksThePlayerAndClosesToWhereItOpened()
    {
        Rank.Start(Rank.Me(388, 600));
        Session.Do("MainUIManager GetReadRankingJson");
        Assert.Equal(new[] { "Alice", "Bob", "Player", "Carol" }, Enumerable.Range(0, 4).Select(i => Rank.Row(i).nameLabel.text));
        Assert.Equal(new[] { "12,345", "1,200", "388", "0" }, Enumerable.Range(0, 4).Select(i => Rank.Row(i).rankScoreLabel.text));
        Assert.Equal(new[] { "1", "kr" }, new[] { Rank.Row(0).rankLabel.text, Rank.Row(0).countryFlagSpr.spriteName });
        Assert.Equal(new[] { "ranking-bg", "ranking-bg", "rankBGMy", "ranking-bg" }, Enumerable.Range(0, 4).Select(i => Rank.Row(i).rankBG.spriteName));
        Assert.Equal(new[] { "3", "Player", "388" }, new[] { Game.Label("MyPlace"), Game.Label("MyName"), Game.Label("MyValue") });
        Assert.Contains("MyFlag [us]", Session.Screen);
        Assert.Contains("ScoreTab [rankBG1]", Session.Screen);

        Session.Do("NumberTab RankTypeClick NUMBER");
        Assert.Equal(new[] { "Bob", "Player", "Alice", "Carol" }, Enumerable.Range(0, 4).Select(i => Rank.Row(i).nameLabel.text));
        Assert.Equal("1,024", Rank.Row(0).rankScoreLabel.text);
        Assert.Equal("rankBGMy", Rank.Row(1).rankBG.spriteName);
        Assert.Equal(new[] { "2", "600" }, new[] { Game.Label("MyPlace"), Game.Label("MyValue") });
        Assert.Contains("NumberTab [rankBG1]", Session.Screen);
        Assert.Contains("ScoreTab [game_bg]", Session.Screen);
        Session.Do("ScoreTab RankTypeClick SCORE");
        Assert.Equal("Alice", Rank.Row(0).nameLabel.text);

        // Closing returns to whichever scene opened the ranking: the main menu, or the game whose
        // score label was hidden meanwhile.
        Session.Do("RankView CloseRankView");
        Assert.Contains("MAIN MENU", Session.Screen);
        Assert.DoesNotContain("RankingTitle", Session.Screen);

        Session.Do("MainUIManager PlayModeViewOpen", "PlayMode RankPlayClick", "GameViewController RankingViewOpen");
        Assert.Equal("Alice", Rank.Row(0).nameLabel.text);
        Assert.DoesNotContain("ScoreLabel \"", Session.Screen);
        Session.Do("RankView CloseRankView");
        Assert.DoesNotContain("RankingTitle", Session.Screen);
        Assert.Contains("ScoreLabel \"", Session.Screen);
    }

    /// <summary>
    /// Alice's replay has three steps. At 0/3 it shows her start board in her skin 2, and one step
    /// places the 2 at cell 13. Holding the next button through a wait runs to 3/3, where the score
    /// reads 10.
    /// </summary>
    [Fact]
    public void ReplaysOpenFromTheRankingStepHoldAndGoBackAndCloseToTheRankingInBothScenes()
    {
        Rank.Start(Rank.Me(388, 32));
        Session.Do("MainUIManager GetReadRankingJson", "RankItem0 ReplayClick");
        Assert.Equal("Alice's REPLAY", Game.Label("ReplayName"));
        Assert.Contains("ReplayTile0 [skin_2]", Session.Screen);
        Assert.Equal("0/3", Game.Label("ReplayCount"));
        Assert.Equal(new[] { 2, 0, 2 }, Rank.Replayed.Take(3));
        Assert.DoesNotContain("RankingTitle", Session.Screen);

        Session.Do("ReplayCellManager NextReplay");
        Assert.Equal("1/3", Game.Label("ReplayCount"));
        Assert.Equal(2, Rank.Replayed[13]);
        Session.Do("press ReplayNextButton down", "wait 1", "press ReplayNextButton up");
        Assert.Equal("3/3", Game.Label("ReplayCount"));
        Assert.Equal(new[] { 4, 0, 4 }, Rank.Replayed.Take(3));
        Assert.Equal("SCORE : 10", Game.Label("ReplayScore"));
        // Stepping back from 3/3 shows step 2's board, again 2, 0, 2 in the first cells.
        Session.Do("ReplayCellManager PrevReplay");
        Assert.Equal("2/3", Game.Label("ReplayCount"));
        Assert.Equal(new[] { 2, 0, 2 }, Rank.Replayed.Take(3));

        Session.Do("ReplayCellManager CloseReplay");
        Assert.Contains("RankingTitle", Session.Screen);
        Assert.DoesNotContain("ReplayName", Session.Screen);
        // Carol's empty replay opens nothing, while MyRankReplay shows the player's own replay in
        // skin 0.
        Session.Do("RankItem3 ReplayClick");
        Assert.DoesNotContain("ReplayName", Session.Screen);
        Session.Do("RankView MyRankReplay");
        Assert.Equal("Player's REPLAY", Game.Label("ReplayName"));
        Assert.Contains("ReplayTile0 [skin_0]", Session.Screen);

        // The same flow from the game scene: Bob's replay opens over the game, and closing returns
        // to the ranking, not to the game.
        Session.Do("ReplayCellManager CloseReplay", "RankView CloseRankView", "MainUIManager PlayModeViewOpen", "PlayMode RankPlayClick");
        Session.Do("GameViewController RankingViewOpen", "RankItem1 ReplayClick");
        Assert.Equal("Bob's REPLAY", Game.Label("ReplayName"));
        Assert.DoesNotContain("ScoreLabel \"", Session.Screen);
        Session.Do("ReplayCellManager NextReplay");
        Assert.Equal("1/3", Game.Label("ReplayCount"));
        Session.Do("ReplayCellManager CloseReplay");
        Assert.Contains("RankingTitle", Session.Screen);
        Assert.DoesNotContain("ReplayName", Session.Screen);
    }
}

public class RankRuleTests
{
    /// <summary>
    /// A real ranked game must be replayed cell for cell: its start board at 0/3, the board after
    /// the first tap at 1/3, and the merged board at 3/3.
    /// </summary>
    [Fact]
    public void TheReplayARankedGameWritesOpensOnItsStartingBoardAndRepeatsItsSteps()
    {
        Rank.StartGame();
        int[] start = Game.Numbers;
        // Picks the first empty cell that shares a column (j % 4 == i % 4) or a row (j / 4 == i /
        // 4) with a non-empty cell. Tapping it places a number, and tapping again merges into at
        // least 4.
        int tap = Enumerable.Range(0, 16).First(i => start[i] == 0 && Enumerable.Range(0, 16).Any(j => start[j] > 0 && (j % 4 == i % 4 || j / 4 == i / 4)));
        Session.Do("Cell" + tap + " CellClick");
        int[] placed = Game.Numbers;
        Session.Do("Cell" + tap + " CellClick");
        int[] merged = Game.Numbers;
        Assert.True(merged[tap] >= 4);
        Rank.EndGame();

        // With 48 points the player ranks below 12,345 and 1,200 and above 0, so the third row,
        // RankItem2, is the player's.
        Session.Do("RankGameOverView GoHome", "MainUIManager GetReadRankingJson", "RankItem2 ReplayClick");
        Assert.Equal("Player's REPLAY", Game.Label("ReplayName"));
        Assert.Equal("0/3", Game.Label("ReplayCount"));
        Assert.Equal(start, Rank.Replayed);
        Session.Do("ReplayCellManager NextReplay");
        Assert.Equal(placed, Rank.Replayed);
        Session.Do("ReplayCellManager NextReplay", "ReplayCellManager NextReplay");
        Assert.Equal(merged, Rank.Replayed);
    }

    /// <summary>
    /// Places are 3 by score and 2 by number. With gEmail set to an address no entry has, both
    /// lookups give 0.
    /// </summary>
    [Fact]
    public void MyRanksArePlacesInTheScoreAndNumberOrdersOrZeroWhenAbsent()
    {
        Rank.Start(Rank.Me(388, 600));
        Session.Do("MainUIManager GetReadRankingJson");
        Assert.Equal(3, Rank.Firebase.GetMyScoreRank());
        Assert.Equal(2, Rank.Firebase.GetMyNumberRank());
        Rank.Firebase.gEmail = "nobody@example.com";
        Assert.Equal(0, Rank.Firebase.GetMyScoreRank());
        Assert.Equal(0, Rank.Firebase.GetMyNumberRank());
    }

    /// <summary>
    /// Each case resets to 2 tickets, sets the due time the given minutes in the past, and opens
    /// the play-mode view, which refills and writes the count back. The rule is the due ticket plus
    /// one per ten full minutes past: 0.02 or 5 minutes add 1, 15 minutes add 2, and 61 minutes
    /// would add 7 but stop at 5 tickets, adding 3.
    /// </summary>
    [Fact]
    public void TicketsRefillTheDueOneAndOnePerTenMinutesPastAndAllAfterAnHourWithinZeroToFive()
    {
        Rank.Start(Rank.Me(0, 0, key: 2, due: DateTime.Now.AddMinutes(8)));
        int[] added = new[] { -0.02, -5, -15, -61 }.Select(minutes =>
        {
            Session.User.rankKey = 2;
            Session.User.userDateTime = DateTime.Now.AddMinutes(minutes).ToString();
            Session.Do("MainUIManager MainViewOpen", "MainUIManager PlayModeViewOpen");
            // The refill must be persisted, not only held in memory.
            Assert.Equal(Session.User.rankKey, Rank.Stored.GetProperty("key").GetInt32());
            return Session.User.rankKey - 2;
        }).ToArray();
        Assert.Equal(new[] { 1, 1, 2, 3 }, added);
        Assert.Equal("5/5", Game.Label("TicketLabel"));

        // With 0 tickets, UseRankAdmissionTicket leaves both the local 0 and the stored 5 alone
        // and stays in the main scene.
        Session.User.rankKey = 0;
        Engine.OnLoop(Rank.Firebase.UseRankAdmissionTicket);
        Session.Do("wait 1");
        Assert.Equal(0, Session.User.rankKey);
        Assert.Equal(5, Rank.Stored.GetProperty("key").GetInt32());
        Assert.Contains("[MainScene]", Session.Screen);
    }

    /// <summary>
    /// With 5 tickets, the restart and result views hide the countdown. With 2 tickets and one due
    /// 5 minutes ago, opening either view adds one, stores 3 and shows the countdown again, at 09
    /// minutes on the result view.
    /// </summary>
    [Fact]
    public void TheRestartAndResultViewsAddATicketDueMinutesAgoAndShowTheCountdownAgainAfterAFullOpen()
    {
        Rank.StartGame();
        Session.User.rankKey = 5;
        Session.Do("UIManager ResetButtonClick");
        Assert.DoesNotContain("RestartTicketTime", Session.Screen);
        Session.Do("RestartView CloseView");
        Session.User.rankKey = 2;
        Session.User.userDateTime = DateTime.Now.AddMinutes(-5).ToString();
        Session.Do("UIManager ResetButtonClick");
        Assert.Equal(3, Rank.Stored.GetProperty("key").GetInt32());
        Assert.Contains("RestartTicketTime", Session.Screen);

        Session.Do("RestartView CloseView");
        Session.User.rankKey = 5;
        Rank.EndGame();
        Assert.DoesNotContain("ResultTicketTime", Session.Screen);
        Session.Do("RankGameOverView RestartRankMode");
        Session.User.rankKey = 2;
        Session.User.userDateTime = DateTime.Now.AddMinutes(-5).ToString();
        Rank.EndGame();
        Assert.Equal(3, Rank.Stored.GetProperty("key").GetInt32());
        Assert.Matches("ResultTicketTime \"09:\\d\\d\"", Session.Screen);
    }

    /// <summary>
    /// Lower results in ranked or single mode change neither the stored 500 and 64 nor the local
    /// highs, including the single highs 300 and 32.
    /// </summary>
    [Fact]
    public void SetScoreAndSetNumberLeaveALowerResultAlone()
    {
        Rank.Start(Rank.Me(500, 64));
        string stored = Rank.Stored.GetRawText();
        Session.User.userSingleHighScore = 300;
        Session.User.userSingleHighNumber = 32;
        foreach (bool ranked in new[] { true, false })
        {
            BoardCellManager.isRankMode = ranked;
            // Both coroutines are started on the game loop and given one wait to run.
            Engine.OnLoop(() => { Rank.Firebase.StartCoroutine(Rank.Firebase.SetScore(48)); Rank.Firebase.StartCoroutine(Rank.Firebase.SetNumber(4)); });
            Session.Do("wait 1");
        }
        Assert.Equal(stored, Rank.Stored.GetRawText());
        Assert.Equal(new[] { 500, 64, 300, 32 }, new[] { Session.User.userHighScore, Session.User.userHighNumber, Session.User.userSingleHighScore, Session.User.userSingleHighNumber });
    }
}
