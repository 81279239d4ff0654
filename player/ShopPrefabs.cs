// The calendar and skin prefabs the scripts load with Resources.Load, built as the Unity editor would
// have saved them (the shop prefab is in Prefabs.cs). Art is blank placeholders.
using UnityEngine;
using static Build;

static class ShopPrefabs
{
    public static void Register()
    {
        Engine.RegisterPrefab("Pref/CalrendarPref", CalrendarPref);
        Engine.RegisterPrefab("Pref/SkinScrollPref", SkinScrollPref);
        Engine.RegisterPrefab("Pref/SkinItem", SkinItem);
    }

    // Six rows of seven days, Sunday first: Day0..Day41, each with its score mark, selection ring,
    // day number and best score.
    static GameObject CalrendarPref()
    {
        GameObject go = Obj("CalrendarPref");
        GameObject grid = Obj("CalendarGrid", go);
        DayItem[] days = Array(42, i =>
        {
            GameObject day = Obj("Day" + i, grid);
            day.transform.localPosition = new Vector3((i % 7 - 3) * 90, -(i / 7) * 90);
            day.Add<BoxCollider>();
            return day.Add<DayItem>(
                "daySpr", Sprite("DayMark" + i, day, "calendar_clear", false),
                "selectSpr", Sprite("DaySelect" + i, day, "calendar_select", false),
                "dayNumLabel", Label("DayNum" + i, day),
                "maxScoreLabel", Label("DayScore" + i, day));
        });
        GameObject notToday = Button("KeyStartButton", go, "calendar_keystart", false).gameObject;
        go.Add<CalrendarController>(
            "todayStartObj", Button("TodayStartButton", go, "calendar_start").gameObject,
            "notTodayStartObj", notToday,
            "keyCountLabel", Label("KeyCountLabel", notToday),
            "HeaderLabel", Label("CalendarHeader", go),
            "dayItemArr", days);
        Button("YearPrevButton", go, "calendar_yearprev");
        Button("MonthPrevButton", go, "calendar_prev");
        Button("MonthNextButton", go, "calendar_next");
        Button("YearNextButton", go, "calendar_yearnext");
        Button("CalendarCloseButton", go, "common_close");
        return go;
    }

    static GameObject SkinScrollPref()
    {
        GameObject go = Obj("SkinScrollPref");
        Label("SkinTitle", go, "SKIN");
        GameObject body = Obj("SkinScrollViewBody", go, false);
        GameObject panel = Obj("SkinScrollPanel", body);
        CUIListView list = Obj("SkinListView", panel).Add<CUIListView>(
            "itemTemplate", Resources.Load("Pref/SkinItem") as GameObject, "itemHeight", 120f);
        SkinScroll scroll = panel.Add<SkinScroll>("m_skinListView", list, "mMySkinCntLabel", Label("SkinCountLabel", go));
        go.Add<SkinView>("skinScrollViewBody", body, "skinScroll", scroll);
        Button("SkinCloseButton", go, "common_close");
        return go;
    }

    // One row of the skin list: number, skin picture, the select button with its check mark, or the
    // achievement text with the store button (SkinItem answers that button on rows 12-14 only).
    static GameObject SkinItem()
    {
        GameObject go = Obj("SkinItem");
        GameObject achieve = Obj("SkinAchieve", go, false);
        Button("SkinInappButton", achieve, "skin_buy");
        UIButton select = Button("SkinSelectButton", go, "skin_select");
        go.Add<SkinItem>(
            "numLabel", Label("SkinNum", go),
            "skinSpr", Sprite("SkinPicture", go, "skin_0"),
            "getSkinBtn", select,
            "useSkinSpr", Sprite("SkinCheck", select.gameObject, "ckin_checkOff"),
            "achieveSprObj", achieve,
            "achieveDescLabel", Label("SkinAchieveText", achieve));
        return go;
    }
}
