// The scenes the scripts load, built as the Unity editor would have saved them: objects, the project's
// components and the references an inspector sets. Art and sound are blank placeholders.
using Spine.Unity;
using UnityEngine;
using static Build;

static class Scenes
{
    public static void Register()
    {
        Engine.RegisterScene("LoadingScene", LoadingScene);
        Engine.RegisterScene("MainScene", MainScene);
        GameScene.Register();
        Prefabs.Register();
    }

    // FirebaseManager, SoundManager, UnityMainThreadDispatcher and PurchaseManager stay across scenes.
    static void LoadingScene()
    {
        Obj("UnityMainThreadDispatcher").Add<UnityMainThreadDispatcher>();
        GameObject sound = Obj("SoundManager");
        sound.Add<SoundManager>(
            "mainAudio", Obj("MainAudio", sound).Add<AudioSource>(),
            "normalAudio", Obj("NormalAudio", sound).Add<AudioSource>(),
            "comboAudio", Obj("ComboAudio", sound).Add<AudioSource>(),
            "mainAudioClipArr", new[] { Clip("bgm_main"), Clip("bgm_game"), Clip("bgm_skin") },
            "audioClipArr", new[] { Clip("click"), Clip("move"), Clip("explode"), Clip("backup"), Clip("hammer"), Clip("multiply2"), Clip("combo") });
        Obj("PurchaseManager").Add<PurchaseManager>();
        GameObject loading = Obj("Loading");
        Label("LoadingLabel", loading, "Loading...");
        Obj("FirebaseManager").Add<FirebaseManager>();
    }

    static void MainScene()
    {
        GameObject root = Obj("MainUIManager");

        GameObject cloud = Obj("Cloud", root);
        cloud.Add<CloudMove>("moveObj", Sprite("CloudSprite", cloud, "main_cloud").gameObject);

        GameObject main = Obj("MainView", root, false);
        Label("Title", main, "MAIN MENU");
        Button("PlayModeButton", main, "main_play");
        Button("RankingButton", main, "main_ranking");
        Button("CalendarButton", main, "main_calendar");
        Button("SkinButton", main, "main_skin");
        Button("ShopButton", main, "main_shop");
        Button("OptionButton", main, "main_option");
        GameObject newSkin = Sprite("NewSkin", main, "main_new", false).gameObject;

        GameObject option = Obj("OptionView", root, false);
        Label("OptionTitle", option, "OPTION");
        OptionView optionView = option.Add<OptionView>(
            "soundSpr", Button("SoundButton", option, "option_on").GetComponent<UISprite>(),
            "expectSpr", Button("ExpectButton", option, "option_on").GetComponent<UISprite>());
        Button("TutorialButton", option, "option_tutorial");
        Button("ReviewButton", option, "option_review");
        Button("FacebookLikeButton", option, "option_facebook");
        Button("OptionCloseButton", option, "common_close");

        GameObject play = Obj("PlayModeView", root, false);
        Label("PlayModeTitle", play, "PLAY MODE");
        Button("SinglePlayButton", play, "playmode_single");
        Button("RankPlayButton", play, "playmode_rank");
        GameObject tickets = Obj("RankTickets", play);
        RankPauseStats stats = tickets.Add<RankPauseStats>(
            "playValueSpr", Array(5, i => Sprite("Ticket" + i, tickets, "playmode_checkoff")),
            "playValueLabel", Label("TicketLabel", tickets),
            "playValueTimeLabel", Label("TicketTimeLabel", tickets));
        PlayMode playMode = play.Add<PlayMode>("rankPauseStats", stats);

        GameObject tutorial = Obj("TutorialView", root, false);
        tutorial.Add<TutorialController>(
            "tutorialSK", Obj("TutorialAnimation", tutorial).Add<SkeletonAnimation>(),
            "dotSpr", Array(3, i => Sprite("Dot" + i, tutorial, "playmode_checkoff")));
        Button("TutorialNextButton", tutorial, "tuto_next");
        Button("TutorialEndButton", tutorial, "tuto_end");

        GameObject bottom = Obj("BottomUI", root, false);
        GameObject adBlock = Button("AdBlockButton", bottom, "main_adblock").gameObject;
        GameObject facebook = Button("FacebookButton", bottom, "main_facebook").gameObject;

        GameObject other = Obj("OtherPanel", root);

        root.Add<MainUIManager>(
            "viewObjArr", new[] { main, option, play, tutorial },
            "mainView", main,
            "otherPanel", other,
            "adBlockBtnObj", adBlock,
            "playMode", playMode,
            "bottomUIObj", bottom,
            "facebookBtnObj", facebook,
            "optionViewCS", optionView,
            "newSkin", newSkin);

        // The database test component.
        Obj("Tok2Google").Add<Tok2Google>();
    }
}
