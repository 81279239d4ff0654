/*
 * Shows a month as a grid of 42 day cells, lets the player pick a day, and starts a calendar game
 * for that day. CalrendarInit clears the cells, sets the month to the current one and builds the
 * grid; the year and month buttons shift _dateTime and rebuild the grid the same way. Picking a
 * day stores selectDayDate and switches between the start panel for today and the one for other
 * days. PlayStart then starts at once for today, or for an earlier day needs a connection and a
 * rank key before handing off to FirebaseManager.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

public class CalrendarController : MonoSingletonBase<CalrendarController> {
    public GameObject todayStartObj;
    public GameObject notTodayStartObj;
    public UILabel keyCountLabel;

    public UILabel HeaderLabel;
    public DayItem[] dayItemArr;

    /// <summary>
    /// Six rows of seven is enough for any month: a 31-day month that starts on Saturday (offset 6)
    /// ends in cell 36.
    /// </summary>
    private const int totalDayNumber = 42;

    private DateTime _dateTime;
    public DateTime calrendarDateTime
    {
        get { return _dateTime; }
        set { _dateTime = value; }
    }

    /// <summary>
    /// Null means no day is chosen; PlayStart returns at once until SetSelectDayDateTime sets it.
    /// </summary>
    public DateTime? selectDayDate;

    // Use this for initialization

    public override void Awake()
    {
        base.Awake();
    }
    void Start()
    {
		
    }

    /// <summary>
    /// dayItemArr must hold at least totalDayNumber items, since every loop here indexes cells 0 to
    /// 41.
    /// </summary>
    public void CalrendarInit()
    {
        DaySelectSprInit();
        _dateTime = DateTime.Now;
        CreateCalendar();

        todayStartObj.gameObject.SetActive(true);
        notTodayStartObj.gameObject.SetActive(false);
    }
	
    // Update is called once per frame
    void Update()
    {
		
    }

    public void SelectSprReset()
    {
        for (var i = 0; i < totalDayNumber; ++i)
        {
            dayItemArr[i].selectSpr.gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// Hides every cell and blanks its score so cells from the month shown before don't stay
    /// visible; CreateCalendar turns on only the cells of the new month.
    /// </summary>
    public void DaySelectSprInit()
    {
        for (var i = 0; i < totalDayNumber; ++i)
        {
            dayItemArr[i].gameObject.SetActive(false);
            dayItemArr[i].daySpr.gameObject.SetActive(false);
            dayItemArr[i].selectSpr.gameObject.SetActive(false);
            dayItemArr[i].maxScoreLabel.text = string.Empty;
        }
    }

    private void ClearLabels()
    {
        for (var i = 0; i < totalDayNumber; ++i)
        {
            dayItemArr[i].dayNumLabel.text = null;
            dayItemArr[i].maxScoreLabel.text = null;
        }
    }
        
    private void CreateCalendar()
    {
		    
        // Steps back to the 1st of the month and keeps the time of day: on the 17th this is
        // AddDays(-16).
        var firstDay = _dateTime.AddDays(-(_dateTime.Day - 1));
        // Sunday-first column of the 1st: a month starting on Wednesday gives 3, so day 1 lands in
        // cell 3 and cells 0 to 2 stay hidden.
        int weekStart = GetDays(firstDay.DayOfWeek);
        int dayCount = 0; 
        // dayCount counts the days already placed, so cell i holds day dayCount + 1 once i reaches
        // weekStart.
        for (int i = 0; i < totalDayNumber; ++i)
        {
            if (i >= weekStart)
            {
                DateTime date = firstDay.AddDays(dayCount);
                // Once the date rolls into the next month, no more cells are filled, and the
                // remaining cells stay hidden.
                if (date.Month == firstDay.Month)
                {
                    dayItemArr[i].dayNumLabel.text = (dayCount + 1).ToString();
                    dayItemArr[i].dayNum = (dayCount + 1);
                    dayItemArr[i].gameObject.SetActive(true);
                    dayItemArr[i].InitDayItem();

                    // Only the day number is compared with today's, so the cell with that number
                    // is selected in whatever month is shown.
                    if (date.Day == DateTime.Now.Day) {
                        dayItemArr[i].SelectDayBtn();
					
                    }

                    dayCount++;
                }
            }
        }

        // The header shows the numeric month, then " . ", then the year.
        HeaderLabel.text = string.Format("{0} . {1}", _dateTime.Month, _dateTime.Year);
    }

    /// <summary>
    /// AddYears and AddMonths clamp the day to the target month's length, so the 31st plus one
    /// month becomes that month's last day; CreateCalendar uses only the month and year.
    /// </summary>
    public void YearPrev()
    {
        DaySelectSprInit();
        _dateTime = _dateTime.AddYears(-1);
        CreateCalendar();
    }

    public void YearNext()
    {
        DaySelectSprInit();
        _dateTime = _dateTime.AddYears(1);
        CreateCalendar();
    }

    public void MonthPrev()
    {
        DaySelectSprInit();
        _dateTime = _dateTime.AddMonths(-1);
        CreateCalendar();
    }

    public void MonthNext()
    {
        DaySelectSprInit();
        _dateTime = _dateTime.AddMonths(1);
        CreateCalendar();
    }

    /// <summary>
    /// Sunday gives 0 and Saturday gives 6, the column of that weekday in a Sunday-first grid.
    /// </summary>
    int GetDays(DayOfWeek day)
    {
        switch (day)
        {
            case DayOfWeek.Monday:
                return 1;
            case DayOfWeek.Tuesday:
                return 2;
            case DayOfWeek.Wednesday:
                return 3;
            case DayOfWeek.Thursday:
                return 4;
            case DayOfWeek.Friday:
                return 5;
            case DayOfWeek.Saturday:
                return 6;
            case DayOfWeek.Sunday:
                return 0;
        }

        return 0;
    }

    /// <summary>
    /// Gives a three-letter English month name for 1 to 12 and an empty string for any other value.
    /// </summary>
    string GetMonth(int _month)
    {
        switch (_month)
        {
            case 1:
                return "JAN";
            case 2:
                return "FEB";
            case 3:
                return "MAR";
            case 4:
                return "APR";
            case 5:
                return "MAY";
            case 6:
                return "JUN";
            case 7:
                return "JUL";
            case 8:
                return "AUG";
            case 9:
                return "SEP";
            case 10:
                return "OCT";
            case 11:
                return "NOV";
            case 12:
                return "DEC";
        }
        return string.Empty;
    }

    /// <summary>
    /// _dt is a day of the shown month; 0 clears the selection and returns before the click sound
    /// and the panel switch. A day past the month's end makes the DateTime constructor throw
    /// ArgumentOutOfRangeException.
    /// </summary>
    public void SetSelectDayDateTime(int _dt)
    {
        if (_dt == 0)
        {
            Debug.Log("Null");
            selectDayDate = null;
            return;
        }
        Singleton<SoundManager>.Instance.NormalButtonClickSound();
        selectDayDate = new DateTime(_dateTime.Year, _dateTime.Month, _dt);

        if (selectDayDate == null)
        {
            todayStartObj.gameObject.SetActive(true);
            notTodayStartObj.gameObject.SetActive(false);
        }
        else
        {
            // .Date drops the time of day. Today shows the plain start panel; any other day shows
            // the other panel with the current key count, e.g. "x3".
            if (selectDayDate.Value.Date == DateTime.Now.Date)
            {
                todayStartObj.gameObject.SetActive(true);
                notTodayStartObj.gameObject.SetActive(false);
            }
            else
            {
                todayStartObj.gameObject.SetActive(false);
                notTodayStartObj.gameObject.SetActive(true);
                keyCountLabel.text = string.Format("x{0}", Singleton<FirebaseManager>.Instance.mUserData.rankKey);
            }
        }
    }

    public void PlayStart()
    {
        if (selectDayDate == null)
        {
            Debug.Log("NULLL");
            return;
        }

        // selectDayDate has a midnight time, so any later day is greater than Now, while today's
        // midnight is not and today goes on.
        if (selectDayDate != null && selectDayDate > DateTime.Now)
            return;

        if (selectDayDate.Value.Date == DateTime.Now.Date)
        {
            CalrendarStartPlay();
        }
        else
        {
            // Offline on a past day, the scene's quit popup opens and play does not start; in any
            // other scene the code goes on.
            if (Application.internetReachability == UnityEngine.NetworkReachability.NotReachable) {
                Scene currentScene = SceneManager.GetActiveScene();
                if (currentScene.name.Equals("MainScene")) {
                    Debug.Log("GetRankingJson Call Not Connect Internet");

                    MonoSingletonBase<MainUIManager>.Instance.QuitPrefOpen();
                    return;
                }

                currentScene = SceneManager.GetActiveScene();
                if (currentScene.name.Equals("GameScene")) {
                    MonoSingletonBase<GameViewController>.Instance.QuitPrefOpen();
                    return;
                }
            }
            
            int rankKeyCount = Singleton<FirebaseManager>.Instance.mUserData.rankKey;
            // A past day needs at least one rank key; with none the tap is ignored.
            if (rankKeyCount <= 0)
                return;

            bool isMaxKey = false;
            // isMaxKey is true only when the count is exactly 5.
            if(rankKeyCount == 5)
                isMaxKey = true;

            
            // The coroutine runs on this controller, so it stops if this GameObject is deactivated
            // or destroyed.
            StartCoroutine(Singleton<FirebaseManager>.Instance.SendNowDateTime(isMaxKey, true));
        }
        
    }

    /// <summary>
    /// The choice goes into static fields on BoardCellManager, which keep their values across the
    /// scene load; MainScene loads GameScene, while GameScene restarts play in place.
    /// </summary>
    public void CalrendarStartPlay()
    {
        BoardCellManager.isCalrendarPlay = true;
        BoardCellManager.selectDayDate = selectDayDate;
        Scene currentScene = SceneManager.GetActiveScene();
        if (currentScene.name.Equals("MainScene")) {
            LoadingSceneManager.LoadScene("GameScene");
        } else {
            currentScene = SceneManager.GetActiveScene();
            if (currentScene.name.Equals("GameScene")) {
                MonoSingletonBase<BoardCellManager>.Instance.CarlendarPlayStart();
            }
        }
    }

    /// <summary>
    /// Goes back to the scene's own main view; in any other scene nothing happens.
    /// </summary>
    public void CloseCalrendarView()
    {
        Scene currentScene = SceneManager.GetActiveScene();
        if (currentScene.name.Equals("MainScene")) {
            MonoSingletonBase<MainUIManager>.Instance.MainViewOpen();
        } else {
            currentScene = SceneManager.GetActiveScene();
            if (currentScene.name.Equals("GameScene")) {
                MonoSingletonBase<GameViewController>.Instance.GoGameView();
            }
        }
    }
}
