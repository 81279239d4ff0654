/*
 * Tests drive a game session through text commands and check the rendered screen string, the
 * stored profile and PlayerPrefs. They cover the tutorial on first launch, reloading the save
 * file, resetting with Tok2Delete, falling back when the save is damaged, and the UserData flags
 * read from profile JSON and prefs. `keepData: true` is used whenever a restart must see what the
 * previous run stored.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class StartupTests
{
    [Fact]
    public void FirstLaunchShowsTheTutorialWhosePagesWrapAndWhoseEndOpensTheMainView()
    {
        Session.Start();
        // A dot marked `playmode_checkon` is the tutorial's current page, so `Dot0` here means
        // page one.
        Assert.Contains("[MainScene]", Session.Screen);
        Assert.Contains("Dot0 [playmode_checkon]", Session.Screen);
        Assert.DoesNotContain("MAIN MENU", Session.Screen);

        Session.Do("TutorialController TouchNext");
        Assert.Contains("Dot1 [playmode_checkon]", Session.Screen);
        // From `Dot1`, two more touches land back on `Dot0`, so three touches in all cycle three
        // pages.
        Session.Do("TutorialController TouchNext", "TutorialController TouchNext");
        Assert.Contains("Dot0 [playmode_checkon]", Session.Screen);

        Session.Do("TutorialController TutoEnd");
        Assert.Contains("Title \"MAIN MENU\"", Session.Screen);
        Assert.DoesNotContain("Dot0", Session.Screen);
        // `TutoEnd` both sets the `first` pref to 1 and writes the save file.
        Assert.Equal(1, PlayerPrefs.GetInt("first"));
        Assert.True(File.Exists(Session.SaveFile));
    }

    [Fact]
    public void SecondStartReadsTheSaveFileWithoutTheTutorialAndTok2DeleteBringsBackAFirstLaunch()
    {
        Session.Start();
        Session.Do("TutorialController TutoEnd");
        Session.User.userSingleHighScore = 1234;
        Session.User.userHasItemDic["hammer"] = "3";
        Session.User.userSkinInfoDic["skin4"] = "true";
        // The profile is saved before the restart so that the second `Start` can read these values
        // back.
        GameDatabase.GetInstance().SaveData();

        Session.Start(keepData: true);
        Assert.Contains("Title \"MAIN MENU\"", Session.Screen);
        Assert.DoesNotContain("Dot0", Session.Screen);
        Assert.Equal(1234, Session.User.userSingleHighScore);
        Assert.Equal("3", Session.User.userHasItemDic["hammer"]);
        Assert.Equal("true", Session.User.GetPossessSkin(4));
        // `rankKey` is 5 although the test never set it.
        Assert.Equal(5, Session.User.rankKey);

        // After `Tok2Delete` the next start shows the tutorial again, and the high score is back
        // to 0.
        Session.Do("FirebaseManager Tok2Delete");
        Session.Start(keepData: true);
        Assert.Contains("Dot0 [playmode_checkon]", Session.Screen);
        Assert.Equal(0, Session.User.userSingleHighScore);
    }

    [Fact]
    public void ADamagedSaveFileFallsBackToTheDefaultProfile()
    {
        Directory.CreateDirectory(Session.Data);
        // These bytes replace the save file before start, so the defaults are expected: skin 0
        // owned, skin 1 not, undo count "0" and `rankKey` 5.
        File.WriteAllBytes(Session.SaveFile, new byte[] { 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 13, 14, 15, 16, 17 });
        Session.Start(keepData: true);
        Assert.Contains("[MainScene]", Session.Screen);
        Assert.Equal(5, Session.User.rankKey);
        Assert.Equal("true", Session.User.GetPossessSkin(0));
        Assert.Equal("false", Session.User.GetPossessSkin(1));
        Assert.Equal("0", Session.User.userHasItemDic["undo"]);
    }

    [Fact]
    public void AProfileWithoutAdBlockOrSavedPrefsKeepsTheBannerAndTurnsPredictionAndSoundOn()
    {
        Session.Start();
        // With no `isAdBlock` field and no `expect` or `mute` prefs set, the flags come out false,
        // true and true.
        string profile = "{\"score\":0,\"adPlay\":0,\"number\":0,\"singlenumber\":0,\"singlescore\":0,\"item\":{\"item\":{\"undo\":\"0\"}},"
            + "\"skin\":{\"skin\":{\"skin0\":\"true\"}},\"inuseskin\":0,\"key\":5,\"rankgameplay\":0,\"useditemCount\":0}";
        UserData user = new UserData(profile);
        Assert.False(user.isAdBlock);
        Assert.True(user.isExpect);
        Assert.True(user.isMute);

        // Setting both prefs to "False" and inserting `"isAdBlock":true` flips all three flags.
        PlayerPrefs.SetString("expect", "False");
        PlayerPrefs.SetString("mute", "False");
        user = new UserData(profile.Replace("\"key\":5", "\"isAdBlock\":true,\"key\":5"));
        Assert.True(user.isAdBlock);
        Assert.False(user.isExpect);
        Assert.False(user.isMute);
    }
}
