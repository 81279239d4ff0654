/*
 * Test the calendar, skin, shop, option and share views, opened from the main menu and from a
 * running game. Shop.Online gives each test a fresh online run past the tutorial. Shop.Db reads
 * the player's record back as raw JSON text, so expected values are written as JSON literals.
 * Shop.Cell maps a date to its index in the calendar grid so tests can address day cells by name.
 * The online and offline commands switch connectivity mid-test, which decides whether results
 * reach the database or stay in the local user data and save file.
 */
using System;
using System.IO;
using System.Linq;
using Firebase.Database;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

/// <summary>An online run past the tutorial, the user's database record, the log, and calendar cells.</summary>
static class Shop
{
    /// <summary>
    /// Session.Start deletes the data folder, so each call begins with a newly registered user
    /// holding 5 keys.
    /// </summary>
    public static void Online()
    {
        Session.Start(offline: false);
        Session.Do("TutorialController TutoEnd");
    }

    /// <summary>
    /// An empty path returns the whole record. Values come back as raw JSON, so "4" is the number 4
    /// and "true" is the boolean.
    /// </summary>
    public static string Db(string path = "")
    {
        return FirebaseDatabase.DefaultInstance.GetReference("Users/local-user/" + path).GetValueAsync().Result.GetRawJsonValue();
    }

    /// <summary>Types the lines and returns what the game logged meanwhile.</summary>
    public static string Logged(params string[] lines)
    {
        return Session.Logged(() => Session.Do(lines));
    }

    /// <summary>The grid cell of a day: Sunday-first column of the 1st, plus the day.</summary>
    public static int Cell(DateTime day) { return (int)day.AddDays(1 - day.Day).DayOfWeek + day.Day - 1; }

    public static CalrendarController Calendar { get { return MonoSingletonBase<CalrendarController>.Instance; } }

    /// <summary>
    /// Row i of the skin list; SkinItem n is the row the tests use for skin n.
    /// </summary>
    public static SkinItem Row(int i) { return GameObject.Find("SkinItem" + i).GetComponent<SkinItem>(); }
}

public class CalendarTests
{
    /// <summary>
    /// Today is selected on opening and plays without a key, while a past day shows the key count
    /// x5 and no today button. A stuck board scores 48, which is stored under year, month and day
    /// keys. The next opening marks that day cleared with 48.
    /// </summary>
    [Fact]
    public void TheCalendarFromTheMainViewPlaysTodayAndShowsTheDaysBestScoreTheNextTime()
    {
        DateTime now = DateTime.Now, last = now.AddMonths(-1);
        // If the 1st of this month is a Wednesday (column 3), the 10th is cell 3 + 10 - 1 = 12.
        int today = Shop.Cell(now);
        Shop.Online();
        Session.Do("MainUIManager CalrendarViewOpen");
        Assert.Contains("CalendarHeader \"" + now.Month + " . " + now.Year + "\"", Session.Screen);
        Assert.Contains("DaySelect" + today + " [calendar_select]", Session.Screen);
        Assert.Contains("DayNum" + today + " \"" + now.Day + "\"", Session.Screen);
        Session.Do("CalrendarController YearPrev");
        Assert.Contains("CalendarHeader \"" + now.Month + " . " + (now.Year - 1) + "\"", Session.Screen);
        // YearNext undoes YearPrev before MonthPrev, so the selected day is the 1st of last month.
        Session.Do("CalrendarController YearNext", "CalrendarController MonthPrev", "Day" + Shop.Cell(last.AddDays(1 - last.Day)) + " SelectDayBtn");
        Assert.Contains("CalendarHeader \"" + last.Month + " . " + last.Year + "\"", Session.Screen);
        Assert.Contains("KeyCountLabel \"x5\"", Session.Screen);
        Assert.DoesNotContain("TodayStartButton", Session.Screen);

        Session.Do("CalrendarController MonthNext", "Day" + today + " SelectDayBtn", "CalrendarController PlayStart");
        Assert.Contains("[GameScene]", Session.Screen);
        Assert.True(BoardCellManager.isCalrendarPlay);
        Assert.Equal(5, Session.User.rankKey);
        Game.Lay(Game.Stuck);
        // The RemoveRestart offer shown after the game over is cancelled before the result is
        // read.
        Session.Do("Cell0 CellClick", "RemoveRestart CancelClick");
        Assert.Equal("{\"" + now.Year + "year\":{\"" + now.Month + "month\":{\"" + now.Day + "day\":48}}}", Shop.Db("carlendarInfo"));

        Session.Do("RankGameOverView GoHome", "MainUIManager CalrendarViewOpen");
        Assert.Contains("DayMark" + today + " [calendar_clear]", Session.Screen);
        Assert.Contains("DayScore" + today + " \"48\"", Session.Screen);
    }

    /// <summary>
    /// The first game, played online, stores 48 for today. Two offline games on a doubled stuck
    /// board then score 96 for today and for the 1st of last month. Both must be in the local
    /// calendar data, and today's 96 must show once the game is online again.
    /// </summary>
    [Fact]
    public void ACalendarGameEndedOfflineKeepsTheScoresOfEveryDayAndAddsItsOwn()
    {
        DateTime now = DateTime.Now, first = DateTime.Today.AddMonths(-1);
        first = first.AddDays(1 - first.Day);
        Shop.Online();
        Session.Do("MainUIManager CalrendarViewOpen", "CalrendarController PlayStart");
        Game.Lay(Game.Stuck);
        Session.Do("Cell0 CellClick", "RemoveRestart CancelClick", "RankGameOverView GoHome");
        // Opens the calendar online, picks a day if one is given, starts, and only then goes
        // offline, so the game ends and saves without a connection.
        void PlayOffline(params string[] pick)
        {
            Session.Do("online", "MainUIManager CalrendarViewOpen");
            Session.Do(pick.Concat(new[] { "CalrendarController PlayStart", "offline" }).ToArray());
            Game.Lay(Game.Stuck.Select(n => n * 2).ToArray());
            Session.Do("Cell0 CellClick", "RemoveRestart CancelClick", "RankGameOverView GoHome");
        }
        PlayOffline();
        PlayOffline("CalrendarController MonthPrev", "Day" + Shop.Cell(first) + " SelectDayBtn");
        JSONObject days = Session.User.userCalrendarJsonInfo;
        Assert.Equal(96, days[now.Year + "year"][now.Month + "month"][now.Day + "day"].n);
        Assert.Equal(96, days[first.Year + "year"][first.Month + "month"][first.Day + "day"].n);
        Session.Do("online", "MainUIManager CalrendarViewOpen");
        Assert.Contains("DayScore" + Shop.Cell(now) + " \"96\"", Session.Screen);
    }

    /// <summary>
    /// From a single game, a past day costs one key (5 to 4), stored together with a ticket time,
    /// and the calendar closes over a new board. Offline, opening the calendar from the game or the
    /// main menu shows only the quit panel.
    /// </summary>
    [Fact]
    public void TheCalendarFromAGameSpendsAKeyOnAPastDayAndRestartsTheBoardAndOfflineShowsTheQuitPanel()
    {
        // Today at midnight moved to the 1st of last month, so it equals the selected date
        // exactly.
        DateTime first = DateTime.Today.AddMonths(-1);
        first = first.AddDays(1 - first.Day);
        Shop.Online();
        Session.Do("MainUIManager PlayModeViewOpen", "PlayMode SinglePlayClick", "GameViewController CalrendarView");
        Assert.Contains("CalendarHeader", Session.Screen);
        Assert.DoesNotContain("ScoreLabel", Session.Screen);

        Session.Do("CalrendarController MonthPrev", "Day" + Shop.Cell(first) + " SelectDayBtn", "CalrendarController PlayStart");
        Assert.Equal(4, Session.User.rankKey);
        Assert.Equal("4", Shop.Db("key"));
        Assert.NotNull(Shop.Db("ticketDatetime"));
        Assert.True(BoardCellManager.isCalrendarPlay);
        Assert.Equal(first, BoardCellManager.selectDayDate);
        Assert.DoesNotContain("CalendarHeader", Session.Screen);
        Assert.Contains("ScoreLabel \"6\"", Session.Screen);

        Session.Do("offline", "GameViewController CalrendarView");
        Assert.Contains("QuitLabel", Session.Screen);
        Session.Do("GameViewController GoHome", "MainUIManager CalrendarViewOpen");
        Assert.Contains("[MainScene]", Session.Screen);
        Assert.Contains("QuitLabel", Session.Screen);
        Assert.DoesNotContain("CalendarHeader", Session.Screen);
    }

    /// <summary>
    /// For 14 months from the current one, only the cells from the 1st's weekday column through the
    /// last day are active in the 42-cell grid, numbered 1 to the month's length. The test requires
    /// all seven starting weekdays to have occurred.
    /// </summary>
    [Fact]
    public void TheGridPutsDayOneUnderItsWeekdayAndFillsTheMonthWhateverWeekdayItStartsOn()
    {
        Shop.Online();
        Session.Do("MainUIManager CalrendarViewOpen");
        var starts = new System.Collections.Generic.HashSet<DayOfWeek>();
        for (int m = 0; m < 14; m++)
        {
            DateTime shown = Shop.Calendar.calrendarDateTime;
            int start = Shop.Cell(shown.AddDays(1 - shown.Day)), days = DateTime.DaysInMonth(shown.Year, shown.Month);
            DayItem[] cells = Shop.Calendar.dayItemArr;
            // For a 30-day month starting on a Tuesday (column 2), cells 2 to 31 are active.
            Assert.Equal(Enumerable.Range(start, days), Enumerable.Range(0, 42).Where(i => cells[i].gameObject.activeSelf));
            Assert.Equal(Enumerable.Range(1, days).Select(d => d.ToString()), cells.Skip(start).Take(days).Select(c => c.dayNumLabel.text));
            starts.Add(shown.AddDays(1 - shown.Day).DayOfWeek);
            Session.Do("CalrendarController MonthNext");
        }
        Assert.Equal(7, starts.Count);
    }

    /// <summary>
    /// A future day never starts. A past day with the local key count at 0 does not start and
    /// leaves the stored 5. Today starts with 5 keys and spends none.
    /// </summary>
    [Fact]
    public void PlayStartPlaysTodayAtOnceWithoutAKeyAndIgnoresAFutureDayOrAPastDayWithoutAKey()
    {
        DateTime next = DateTime.Now.AddMonths(1), last = DateTime.Now.AddMonths(-1);
        Shop.Online();
        Session.Do("MainUIManager PlayModeViewOpen", "PlayMode SinglePlayClick", "GameViewController CalrendarView");
        Session.Do("CalrendarController MonthNext", "Day" + Shop.Cell(next.AddDays(1 - next.Day)) + " SelectDayBtn", "CalrendarController PlayStart");
        Assert.Contains("CalendarHeader", Session.Screen);
        Assert.False(BoardCellManager.isCalrendarPlay);

        Session.User.rankKey = 0;
        Session.Do("CalrendarController MonthPrev", "CalrendarController MonthPrev", "Day" + Shop.Cell(last.AddDays(1 - last.Day)) + " SelectDayBtn", "CalrendarController PlayStart");
        Assert.Contains("CalendarHeader", Session.Screen);
        Assert.False(BoardCellManager.isCalrendarPlay);
        Assert.Equal("5", Shop.Db("key"));

        Session.User.rankKey = 5;
        Session.Do("CalrendarController MonthNext", "Day" + Shop.Cell(DateTime.Now) + " SelectDayBtn", "CalrendarController PlayStart");
        Assert.DoesNotContain("CalendarHeader", Session.Screen);
        Assert.True(BoardCellManager.isCalrendarPlay);
        Assert.Equal(DateTime.Now.Date, BoardCellManager.selectDayDate.Value.Date);
        Assert.Equal("5", Shop.Db("key"));
    }

    /// <summary>
    /// Three games on today score 48, then 54 on a board whose first cell is 8, then 48 again. The
    /// record must hold 48, 54 and 54 in turn.
    /// </summary>
    [Fact]
    public void SaveCarlendarInfoKeepsTheHigherScoreOfTheDay()
    {
        DateTime now = DateTime.Now;
        string day = now.Year + "year/" + now.Month + "month/" + now.Day + "day";
        int[] higher = (int[])Game.Stuck.Clone();
        higher[0] = 8;
        Shop.Online();
        Session.Do("MainUIManager CalrendarViewOpen", "CalrendarController PlayStart");
        foreach (var (board, kept) in new[] { (Game.Stuck, "48"), (higher, "54"), (Game.Stuck, "54") })
        {
            Game.Lay(board);
            Session.Do("Cell0 CellClick", "RemoveRestart CancelClick");
            Assert.Equal(kept, Shop.Db("carlendarInfo/" + day));
            // Reopening the calendar from the game and starting today again begins the next round.
            Session.Do("GameViewController CalrendarView", "CalrendarController PlayStart");
        }
    }
}

public class SkinTests
{
    /// <summary>
    /// Owning skin0 and skin3 shows 2/15. Selecting unowned skin5 keeps skin 0 in use, selecting
    /// skin3 moves the check mark, and closing stores inuseskin 3 and returns to the main menu. The
    /// skin view plays its own music.
    /// </summary>
    [Fact]
    public void SkinsFromTheMainViewListEachSkinPickAnOwnedOneAndStoreItOnline()
    {
        Shop.Online();
        Session.User.userSkinInfoDic["skin3"] = "true";
        Session.Do("MainUIManager SkinViewOpen");
        Assert.Equal("bgm_skin", Singleton<SoundManager>.Instance.mainAudio.clip.name);
        Assert.Contains("SkinCountLabel \"2/15\"", Session.Screen);
        Assert.Equal("skin_checkOn", Shop.Row(0).useSkinSpr.spriteName);
        Assert.Equal("15", Shop.Row(14).numLabel.text);
        Assert.Equal("Score 10,000 or more in one game", Shop.Row(1).achieveDescLabel.text);
        Assert.True(Shop.Row(1).achieveSprObj.activeSelf);
        Assert.True(Shop.Row(3).getSkinBtn.gameObject.activeSelf);

        Session.Do("SkinItem5 SelectSkinClick");
        Assert.Equal(0, Session.User.userInUseSkin);
        Session.Do("SkinItem3 SelectSkinClick");
        Assert.Equal("skin_checkOn", Shop.Row(3).useSkinSpr.spriteName);
        Assert.NotEqual("skin_checkOn", Shop.Row(0).useSkinSpr.spriteName);
        Assert.Equal(360f, GameObject.Find("SkinListView").transform.localPosition.y);

        Session.Do("SkinView CloseSkinView");
        Assert.Equal("3", Shop.Db("inuseskin"));
        Assert.Contains("MAIN MENU", Session.Screen);
        Assert.DoesNotContain("SkinCountLabel", Session.Screen);
    }

    /// <summary>
    /// From a game, the choice restyles the tiles and, while online, is stored in the record. The
    /// second half starts a new offline session, which wipes the data, and expects the choice in
    /// the AES-encrypted save file instead.
    /// </summary>
    [Fact]
    public void SkinsFromAGameReskinTheCellsAndOfflineTheChoiceGoesToTheSaveFile()
    {
        Shop.Online();
        Session.User.userSkinInfoDic["skin2"] = "true";
        Session.Do("MainUIManager PlayModeViewOpen", "PlayMode SinglePlayClick", "GameViewController SkinChangeViewOpen");
        Assert.Contains("SkinCountLabel", Session.Screen);
        Assert.DoesNotContain("ScoreLabel", Session.Screen);
        Session.Do("SkinItem2 SelectSkinClick", "SkinView CloseSkinView");
        Assert.Equal("2", Shop.Db("inuseskin"));
        Assert.Contains("Tile0 [skin_2]", Session.Screen);
        Assert.DoesNotContain("SkinCountLabel", Session.Screen);

        Session.Start();
        Session.Do("TutorialController TutoEnd", "MainUIManager SkinViewOpen", "SkinView CloseSkinView");
        Assert.Contains("MAIN MENU", Session.Screen);
        Assert.DoesNotContain("SkinCountLabel", Session.Screen);
        Session.User.userSkinInfoDic["skin4"] = "true";
        Session.Do("MainUIManager PlayModeViewOpen", "PlayMode SinglePlayClick", "GameViewController SkinChangeViewOpen", "SkinItem4 SelectSkinClick", "SkinView CloseSkinView");
        Assert.Contains("Tile0 [skin_4]", Session.Screen);
        Assert.DoesNotContain("SkinCountLabel", Session.Screen);
        Assert.Contains("\"inuseskin\":4", AesEncrypt.Instance.DecryptStringFromBytes_Aes(File.ReadAllBytes(Session.SaveFile)));
    }

    /// <summary>
    /// The label counts entries equal to "true": 1, 7, and all 15 owned.
    /// </summary>
    [Fact]
    public void TheOwnedCountCountsTheSkinsMarkedTrue()
    {
        Shop.Online();
        Session.Do("MainUIManager SkinViewOpen");
        foreach (int owned in new[] { 1, 7, 15 })
        {
            // bool.ToString gives "True" or "False", which is lowered to match the stored strings.
            var skins = Enumerable.Range(0, 15).ToDictionary(i => "skin" + i, i => (i < owned).ToString().ToLower());
            Engine.OnLoop(() => MonoSingletonBase<SkinView>.Instance.SkinScrollView(skins));
            Assert.Contains("SkinCountLabel \"" + owned + "/15\"", Session.Screen);
        }
    }
}

public class ShopTests
{
    /// <summary>
    /// Prices and counts come from the product list. With no payment, every product answers
    /// "declined" and leaves the record, ad block and keys untouched. In a game, an owned ad block
    /// starts no purchase, and closing returns to the game.
    /// </summary>
    [Fact]
    public void TheShopFromTheMainViewAndAGameShowsPricesAnswersUnpaidPurchasesWithNothingAndClosesBack()
    {
        Shop.Online();
        Session.Do("MainUIManager ShopViewOpen");
        Assert.Contains("key10Price \"$0.99\"", Session.Screen);
        Assert.Contains("magicstick30Price \"$2.49\"", Session.Screen);
        Assert.Contains("hammer30Count \"x15\"", Session.Screen);
        Assert.Contains("adsPackPrice \"$2.99\"", Session.Screen);
        // The whole record, as raw JSON, is compared before and after so that any write is caught.
        string profile = Shop.Db();
        Assert.Contains("declined", Shop.Logged(Enum.GetNames(typeof(ProductID)).Select(id => "Buy" + id + " IAPButtonClick " + id).ToArray()));
        Assert.Equal(profile, Shop.Db());
        Assert.False(Session.User.isAdBlock);
        Assert.Equal(5, Session.User.rankKey);
        Session.Do("ShopView CloseShop");
        Assert.Contains("MAIN MENU", Session.Screen);

        Session.Do("MainUIManager PlayModeViewOpen", "PlayMode SinglePlayClick", "GameViewController ShopViewOpen");
        Assert.Contains("ShopTitle", Session.Screen);
        Assert.DoesNotContain("ScoreLabel", Session.Screen);
        Session.User.isAdBlock = true;
        Assert.DoesNotContain("InitiatePurchase", Shop.Logged("BuyADBLOCK IAPButtonClick ADBLOCK"));
        Session.Do("ShopView CloseShop");
        Assert.DoesNotContain("ShopTitle", Session.Screen);
        Assert.Contains("ScoreLabel", Session.Screen);
    }

    /// <summary>
    /// UnityPurchasing.TestPaysNextPurchase is set anew before each purchase. KEY10 takes the 5
    /// registration keys to 15, and the item packs set 30 undo, 5 hammers and 3 magic sticks from
    /// 0. The ad block hides its main-menu button, and skins 12 to 14 are bought from their rows.
    /// </summary>
    [Fact]
    public void APaidPurchaseGrantsAdBlockKeysItemBundlesOrASpecialSkin()
    {
        Shop.Online();
        Session.Do("MainUIManager ShopViewOpen");
        foreach (string id in new[] { "KEY10", "UNDO30", "HAMMER5", "MAGICSTICK3", "ADBLOCK" })
        {
            UnityPurchasing.TestPaysNextPurchase = true;
            Session.Do("Buy" + id + " IAPButtonClick " + id);
        }
        Assert.Equal("15", Shop.Db("key"));
        Assert.Equal("{\"hammer\":5,\"magicstick\":3,\"undo\":30}", Shop.Db("item/item"));
        Assert.Equal("true", Shop.Db("isAdBlock"));
        Assert.True(Session.User.isAdBlock);
        Assert.Equal(new[] { "5", "3", "30" }, new[] { "hammer", "magicstick", "undo" }.Select(n => Session.User.userHasItemDic[n]));
        Assert.Contains("MAIN MENU", Session.Screen);
        Assert.DoesNotContain("AdBlockButton", Session.Screen);

        Session.Do("MainUIManager SkinViewOpen");
        for (int n = 12; n <= 14; n++)
        {
            UnityPurchasing.TestPaysNextPurchase = true;
            Session.Do("SkinItem" + n + " InappSkinClick");
            Assert.Equal("true", Shop.Db("skin/skin/skin" + n));
            Assert.True(Shop.Row(n).getSkinBtn.gameObject.activeSelf);
        }
    }
}

public class OptionAndShareTests
{
    /// <summary>
    /// On a fresh offline run, sound starts as option_off. One click stores "True" under mute,
    /// shows option_on and unmutes the main audio, and a second click reverses that. Prediction
    /// toggles in the same way. The two links log OpenURL, and the Facebook one also grants skin7.
    /// </summary>
    [Fact]
    public void OptionsToggleSoundAndPredictionAndOpenTheReviewAndFacebookPages()
    {
        Session.Start();
        Session.Do("TutorialController TutoEnd", "MainUIManager OptionViewOpen");
        AudioSource main = Singleton<SoundManager>.Instance.mainAudio;
        Assert.Contains("SoundButton [option_off]", Session.Screen);
        Session.Do("OptionView SoundClick");
        Assert.Equal("True", PlayerPrefs.GetString("mute"));
        Assert.Contains("SoundButton [option_on]", Session.Screen);
        Assert.False(main.mute);
        Session.Do("OptionView SoundClick");
        Assert.Equal("False", PlayerPrefs.GetString("mute"));
        Assert.True(main.mute);

        Session.Do("OptionView ExpectClick");
        Assert.True(Session.User.isExpect);
        Assert.Equal("True", PlayerPrefs.GetString("expect"));
        Assert.Contains("ExpectButton [option_on]", Session.Screen);

        string log = Shop.Logged("MainUIManager ReviewLink", "MainUIManager FaceBookLike");
        Assert.Contains("OpenURL https://play.google.com/store/apps/details?id=com.example.puzzleplus", log);
        Assert.Contains("OpenURL https://www.facebook.com/examplegamestudio/", log);
        Assert.Equal("true", Session.User.GetPossessSkin(7));
    }

    /// <summary>
    /// The game-over view is opened directly, without playing. Sharing must leave exactly one png
    /// in the data folder and pass its path to the share call along with a message and the store
    /// link.
    /// </summary>
    [Fact]
    public void SharingAResultSavesAScreenshotAndHandsItToTheShareSheet()
    {
        Game.StartSingle();
        GameObject.Find("GameViewController").GetComponent<GameViewController>().RankGameOver();
        string log = Shop.Logged("RankGameOverView ShareClick");
        string shot = Directory.GetFiles(Session.Data, "*.png").Single();
        Assert.Contains("SocialConnector.Share: message=", log);
        Assert.Contains("url=https://play.google.com/store/apps/details?id=", log);
        Assert.Contains(" image=" + shot, log);
    }
}
