/*
 * Drive online runs against the file-backed database and check what the player's record holds
 * afterwards: registering a new user, reloading and uploading on a later start, skin grants from
 * the like button, used items and rewarded ads, the Tok2Google leaderboard calls, and item use at
 * zero. Each test starts its own session through Session.Start and types commands with Session.Do.
 * It reads results from Session.Db, Session.User, Session.Screen or the captured log.
 * FirebaseManager coroutines go through Run, which lets the game loop take a turn before anything
 * is read.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Firebase.Database;
using UnityEngine;
using Xunit;

public class OnlineTests
{
    static FirebaseManager Fm { get { return Singleton<FirebaseManager>.Instance; } }

    /// <summary>
    /// Counts non-overlapping occurrences. Split yields one more piece than there are separators,
    /// so "aXbXa".Split("X") gives 3 pieces and a count of 2, and text without the part gives 1
    /// piece and 0.
    /// </summary>
    static int Count(string text, string part) { return text.Split(part).Length - 1; }

    /// <summary>
    /// Starts the coroutine from inside the game loop through Engine.OnLoop, then types "wait 1" so
    /// the loop gets a turn to advance it before the caller asserts on what it wrote.
    /// </summary>
    static void Run(IEnumerator coroutine)
    {
        Engine.OnLoop(() => Fm.StartCoroutine(coroutine));
        Session.Do("wait 1");
    }

    /// <summary>
    /// The first online start registers the user with 5 keys and shows the tutorial dot. The second
    /// start keeps the data and must take rankKey 3 from the database, keep the locally saved
    /// single score 321 and upload it to singlescore, and load each ad type exactly once.
    /// </summary>
    [Fact]
    public void ANewUserIsRegisteredAndSeesTheTutorialALaterStartReloadsTheRecordWithTheLocalSingleScoreAndRequestsEachAdOnce()
    {
        Session.Start(offline: false);
        Assert.Contains("Dot0 [playmode_checkon]", Session.Screen);
        Assert.Equal(5L, Session.Db(Session.Me + "key"));
        Session.Do("TutorialController TutoEnd");
        Session.User.userSingleHighScore = 321;
        GameDatabase.GetInstance().SaveData();
        // Changes only the database copy, so the reload below can tell a value read from the
        // record (3) from the local one (5).
        FirebaseDatabase.DefaultInstance.GetReference(Session.Me + "key").SetValueAsync(3);

        // Options and back are typed to land on the main menu, where the tutorial dot must be
        // gone.
        string log = Session.Logged(() => { Session.Start(offline: false, keepData: true); Session.Do("MainUIManager OptionViewOpen", "back"); });
        Assert.Contains("Title \"MAIN MENU\"", Session.Screen);
        Assert.DoesNotContain("Dot0", Session.Screen);
        Assert.Equal(3, Session.User.rankKey);
        Assert.Equal(321, Session.User.userSingleHighScore);
        Assert.Equal(321L, Session.Db(Session.Me + "singlescore"));
        Assert.Equal(1, Count(log, "BannerView.LoadAd"));
        Assert.Equal(1, Count(log, "InterstitialAd.LoadAd"));
        Assert.Equal(1, Count(log, "RewardBasedVideoAd.LoadAd"));
    }

    /// <summary>
    /// The like writes skin7 both to the record and to the local owned list. The new-skin mark is
    /// expected only after leaving the option view, on the main view.
    /// </summary>
    [Fact]
    public void FacebookLikeAndFiftyUsedItemsRegisterTheirSkinsAndTheNewSkinMarkShowsOnTheMainView()
    {
        Session.Start(offline: false);
        Session.Do("TutorialController TutoEnd", "MainUIManager OptionViewOpen");
        string log = Session.Logged(() => Session.Do("MainUIManager FaceBookLike"));
        Assert.Contains("OpenURL https://www.facebook.com/", log);
        Assert.Equal(true, Session.Db(Session.Me + "skin/skin/skin7"));
        Assert.Equal("true", Session.User.GetPossessSkin(7));
        Assert.DoesNotContain("NewSkin", Session.Screen);
        Session.Do("back");
        Assert.Contains("NewSkin [main_new]", Session.Screen);

        // 49 used items leave skin9 unowned, and one more, reaching 50, grants it.
        Session.Do("FirebaseManager SetUsedItemCount 49");
        Assert.Equal(false, Session.Db(Session.Me + "skin/skin/skin9"));
        Session.Do("FirebaseManager SetUsedItemCount 1");
        Assert.Equal(true, Session.Db(Session.Me + "skin/skin/skin9"));
    }

    /// <summary>
    /// Leaders are seeded out of order and must be logged in ascending score, 10, 50, 90. The [^@]*
    /// in the pattern forbids any other address between them.
    /// </summary>
    [Fact]
    public void Tok2GoogleLogsTheLeadersByScoreReplacesAndReadsBestScoreAndRefusesAnEmptyEmailAndUserInfoSendUploadsTheLocalProfile()
    {
        Directory.CreateDirectory(Session.Data);
        File.WriteAllText(Path.Combine(Session.Data, "db.json"), "{\"Leaders\":{\"a\":{\"email\":\"a@x\",\"score\":50},\"b\":{\"email\":\"b@x\",\"score\":10},\"c\":{\"email\":\"c@x\",\"score\":90}}}");
        Session.Start(offline: false, keepData: true);
        Session.Do("TutorialController TutoEnd");
        string log = Session.Logged(() => Session.Start(offline: false, keepData: true));
        Assert.Matches("b@x - 10[^@]*a@x - 50[^@]*c@x - 90", log);

        // BestScore is written twice to show it is replaced whole: the Old field of the first
        // write is gone after the second.
        Session.Do("Tok2Google SetBestScore {\"UserId\":{\"UserEvdeto1\":1},\"Old\":1}");
        // AddScore runs without an email, so it must log the refusal and leave the three seeded
        // leaders as they are.
        log = Session.Logged(() => Session.Do("Tok2Google SetBestScore {\"UserId\":{\"UserEvdeto2\":2}}", "Tok2Google GetBestScore", "Tok2Google AddScore"));
        Assert.Null(Session.Db("BestScore/Old"));
        Assert.Contains("{\"UserEvdeto2\":2}", log);
        Assert.Contains("Has Evdeto2", log);
        Assert.Contains("invalid score or email.", log);
        Assert.Equal(3L, ((IDictionary)Session.Db("Leaders")).Count);

        // Key 1 goes into the database only, and UserInfoSend must overwrite it with the local 5.
        FirebaseDatabase.DefaultInstance.GetReference(Session.Me + "key").SetValueAsync(1);
        Session.Do("FirebaseManager UserInfoSend");
        Assert.Equal(5L, Session.Db(Session.Me + "key"));
    }

    /// <summary>
    /// Field names are sorted ordinally and compared against the full list, so any added or renamed
    /// field fails. Counters and key come back as long because that is how Firebase returns whole
    /// numbers here.
    /// </summary>
    [Fact]
    public void RegistrationWritesEveryFieldWithTheTypesUserDataReads()
    {
        Session.Start(offline: false);
        var user = (Dictionary<string, object>)Session.Db("Users/local-user");
        Assert.Equal("adPlay country countrycode googleEmail googleName googleToken inuseskin isAdBlock item key languagecode number rankgameplay replay replayNumber score singlenumber singlescore skin ticketDatetime useditemCount",
            string.Join(" ", user.Keys.OrderBy(k => k, StringComparer.Ordinal)));
        foreach (string n in new[] { "adPlay", "inuseskin", "number", "rankgameplay", "score", "singlenumber", "singlescore", "useditemCount" })
            Assert.Equal(0L, user[n]);
        Assert.Equal(5L, user["key"]);
        Assert.Equal(false, user["isAdBlock"]);
        Assert.Equal(new object[] { 0L, 0L, 0L }, ((Dictionary<string, object>)Session.Db(Session.Me + "item/item")).Values);
        var skins = (Dictionary<string, object>)Session.Db(Session.Me + "skin/skin");
        Assert.Equal(15, skins.Count);
        // Only skin0 is owned on registration.
        Assert.Equal(new[] { "skin0" }, skins.Where(s => (bool)s.Value).Select(s => s.Key));

        UserData read = Session.User;
        Assert.Equal(user["googleName"], read.userName);
        Assert.Equal(user["googleEmail"], read.userEmail);
        Assert.Equal(user["googleToken"], read.gpgsToken);
        Assert.Equal(user["countrycode"], read.userCountryCode);
        Assert.Equal(user["ticketDatetime"], read.userDateTime);
        Assert.Equal(5, read.rankKey);
        Assert.Equal("", read.userReplay);
        Assert.Equal("0", read.userHasItemDic["undo"]);
        Assert.True(bool.Parse(read.GetPossessSkin(0)));
        Assert.False(bool.Parse(read.GetPossessSkin(14)));
    }

    /// <summary>
    /// With no undo item held, ConsumeItem must change neither the item count, the used-item
    /// counter nor the local dictionary.
    /// </summary>
    [Fact]
    public void ConsumeItemRefusesAtZero()
    {
        Session.Start(offline: false);
        Run(Fm.ConsumeItem("undo"));
        Assert.Equal(0L, Session.Db(Session.Me + "item/item/undo"));
        Assert.Equal(0L, Session.Db(Session.Me + "useditemCount"));
        Assert.Equal("0", Session.User.userHasItemDic["undo"]);
    }

    /// <summary>
    /// Four rewarded-ad checks count adPlay up to 4 without granting a skin. The fifth grants skin6
    /// and raises isNewSkin, and a sixth leaves adPlay at 5.
    /// </summary>
    [Fact]
    public void TheFifthRewardedAdGrantsSkin6AndAnOwnedSkinIsLeftAlone()
    {
        Session.Start(offline: false);
        for (int i = 0; i < 4; i++) Run(Fm.CheckAdsPlayCount());
        Assert.Equal(4L, Session.Db(Session.Me + "adPlay"));
        Assert.Equal(false, Session.Db(Session.Me + "skin/skin/skin6"));
        Run(Fm.CheckAdsPlayCount());
        Assert.Equal(5L, Session.Db(Session.Me + "adPlay"));
        Assert.Equal(true, Session.Db(Session.Me + "skin/skin/skin6"));
        Assert.True(Fm.isNewSkin);
        Run(Fm.CheckAdsPlayCount());
        Assert.Equal(5L, Session.Db(Session.Me + "adPlay"));

        // isNewSkin is cleared and skin8 is marked owned only locally, so the registration must
        // skip both the database write and the new-skin flag.
        Fm.isNewSkin = false;
        Session.User.userSkinInfoDic["skin8"] = "true";
        Run(Fm.SkinAchieveRegistor(8));
        Assert.Equal(false, Session.Db(Session.Me + "skin/skin/skin8"));
        Assert.False(Fm.isNewSkin);
    }
}
