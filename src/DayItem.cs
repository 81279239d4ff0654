/*
 * Shows one calendar day cell and handles its selection. InitDayItem builds lookup keys from the
 * controller's shown year and month plus this cell's day, reads the user's stored calendar data,
 * and shows a non-zero score. SelectDayBtn resets highlights through the controller, passes it
 * this day, then highlights this cell.
 */
using Firebase.Database;
using UnityEngine;

public class DayItem : MonoBehaviour
{
    public UISprite daySpr;
    public UISprite selectSpr;
    public UILabel dayNumLabel;
    public UILabel maxScoreLabel;
    /// <summary>
    /// Day of the month for this cell; set it before calling InitDayItem or SelectDayBtn.
    /// </summary>
    private int _dayNum;
    private bool isSelect;

    public int dayNum { get => _dayNum; set => _dayNum = value; }

    private void OnEnable()
    {
        
    }

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void InitDayItem()
    {
        string year = MonoSingletonBase<CalrendarController>.Instance.
            calrendarDateTime.Year + "year";

        string month = MonoSingletonBase<CalrendarController>.Instance.
            calrendarDateTime.Month + "month";
        // For March 7 the keys are "3month" and "7day", and the year key is built the same way.
        string day = _dayNum + "day";

        // Each level is checked in turn, so a missing year, month or day returns quietly without
        // touching the sprite or label.
        if (Singleton<FirebaseManager>.Instance.mUserData.userCalrendarJsonInfo == null) return;
        if (Singleton<FirebaseManager>.Instance.mUserData.
            userCalrendarJsonInfo[year] == null) return;
        if (Singleton<FirebaseManager>.Instance.mUserData.
            userCalrendarJsonInfo[year][month] == null) return;
        if (Singleton<FirebaseManager>.Instance.mUserData.
            userCalrendarJsonInfo[year][month][day] == null) return;

        int dayMaxScore =
            (int)Singleton<FirebaseManager>.Instance.mUserData.
            userCalrendarJsonInfo[year][month][day].n;

        // A stored score of zero is treated the same as no entry.
        if (dayMaxScore == 0) return;
        daySpr.gameObject.SetActive(true);
        maxScoreLabel.text = dayMaxScore.ToString();
    }

    public void SelectDayBtn()
    {
        // The controller's reset runs before this cell turns on its own highlight.
        MonoSingletonBase<CalrendarController>.Instance.SelectSprReset();
        MonoSingletonBase<CalrendarController>.Instance.SetSelectDayDateTime(_dayNum);
        selectSpr.gameObject.SetActive(true);
    }
}
