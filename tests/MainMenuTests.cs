using System.IO;
using UnityEngine;
using Xunit;

public class MainMenuTests
{
    [Fact]
    public void MenuViewsOpenAndTheBackKeyStepsBackThenQuitsOnTheSecondPressOnTheMainView()
    {
        Session.Start();
        Session.Do("TutorialController TutoEnd");

        Session.Do("MainUIManager OptionViewOpen");
        Assert.Contains("OptionTitle", Session.Screen);
        Assert.DoesNotContain("MAIN MENU", Session.Screen);
        Session.Do("MainUIManager TutorialViewOpen");
        Assert.Contains("Dot0", Session.Screen);
        Assert.DoesNotContain("OptionTitle", Session.Screen);
        Session.Do("back");
        Assert.Contains("OptionTitle", Session.Screen);
        Session.Do("back");
        Assert.Contains("MAIN MENU", Session.Screen);

        Session.Do("MainUIManager PlayModeViewOpen");
        Assert.Contains("TicketLabel \"5/5\"", Session.Screen);
        Assert.Contains("Ticket4 [playmode_checkon]", Session.Screen);
        Session.Do("back");
        Assert.Contains("MAIN MENU", Session.Screen);

        Session.Do("back");
        Assert.False(Engine.QuitRequested);
        File.Delete(Session.SaveFile);
        Session.Do("back");
        Assert.True(Engine.QuitRequested);
        Assert.True(File.Exists(Session.SaveFile));
    }

    [Fact]
    public void TheTutorialReopenedFromTheOptionsEndsBackInTheOptions()
    {
        Session.Start();
        Session.Do("TutorialController TutoEnd", "MainUIManager OptionViewOpen", "MainUIManager TutorialViewOpen", "TutorialController TutoEnd");
        Assert.Contains("OptionTitle", Session.Screen);
        Assert.DoesNotContain("Dot0", Session.Screen);
    }
}
