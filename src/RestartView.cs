/*
 * Game-over panel with a restart button. In rank mode it shows ticket slots, and while they are
 * not full it checks the saved due time every frame, adds tickets once that time has passed, or
 * shows a countdown. Restart spends a ticket or opens the shop in rank mode; in single mode it
 * resets the board.
 */
using System;
using UnityEngine;

public class RestartView : MonoBehaviour
{
    public GameObject singelObj;
    public GameObject rankObj;

    public UISprite[] playValueSpr;
    public UILabel playValueLabel;
    public UILabel playValueTimeLabel;

    public UILabel NumberLabel;
    public UILabel scoreLabel;
    public UILabel bestScoreLabel;
    public UILabel bestNumberLabel;

    public bool isMaxTicket = true;

    void OnEnable()
    {
        if(BoardCellManager.isRankMode)
        {
            singelObj.gameObject.SetActive(false);
            rankObj.gameObject.SetActive(true);
            InitRankMode();
        }
        else
        {
            rankObj.gameObject.SetActive(false);
            singelObj.gameObject.SetActive(true);
        }

        // Shows the highest tile and the score as the board sum plus the combo bonus.
        NumberLabel.text = MonoSingletonBase<BoardCellManager>.Instance.FindHighNumber() + string.Empty;
        scoreLabel.text = (MonoSingletonBase<BoardCellManager>.Instance.GetAllNumber() + MonoSingletonBase<BoardCellManager>.Instance.comboValue).ToString();

        bestScoreLabel.text = Singleton<FirebaseManager>.Instance.mUserData.userHighScore + string.Empty;
        bestNumberLabel.text = Singleton<FirebaseManager>.Instance.mUserData.userHighNumber + string.Empty;
    }

    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        // Runs only while the ticket slots are not full; the check stops once it sets isMaxTicket.
        if(!isMaxTicket)
        {
            if (BoardCellManager.isRankMode)
            {
                CheckTicket();
            }
        }
    }

    /// <summary>
    /// userDateTime is parsed as the time the next ticket is due. If it is a day or more overdue,
    /// all five tickets are added. If only minutes are overdue, the due ticket is added with one more
    /// per addDateTime minutes. Otherwise the countdown is shown until the due time passes.
    /// </summary>
    void CheckTicket()
    {
        string dateTimeString = Singleton<FirebaseManager>.Instance.mUserData.userDateTime;
        DateTime loadedDateTime = System.Convert.ToDateTime(dateTimeString);

        // Negative once the due time has passed.
        TimeSpan timeSpan = loadedDateTime.Subtract(DateTime.Now);

        var compareDate = DateTime.Compare(loadedDateTime, DateTime.Now);

        // Hours is negative when the due time is an hour or more past.
        if (timeSpan.Days < 0 || timeSpan.Hours < 0)
        {
            StartCoroutine(Singleton<FirebaseManager>.Instance.AddRankAdmissionTicket(5));
            isMaxTicket = true;
        }
        else
        {
            if (timeSpan.Minutes < 0)
            {
                // Example: with addDateTime 10 and the due time 25 minutes past, 1 + (-25 / -10)
                // gives 3 tickets.
                float cntTicket = 1 + timeSpan.Minutes / -Singleton<FirebaseManager>.Instance.addDateTime;
                Debug.Log("minu : " + cntTicket);
                StartCoroutine(Singleton<FirebaseManager>.Instance.AddRankAdmissionTicket((int)cntTicket));
                isMaxTicket = true;
            }
            else
            {
                // Under a minute past the due time gives one ticket; otherwise mm:ss is shown,
                // using only the minutes and seconds parts.
                if (compareDate < 0)
                {
                    isMaxTicket = true;
                    StartCoroutine(Singleton<FirebaseManager>.Instance.AddRankAdmissionTicket(1));
                }
                else if (compareDate > 0)
                {
                    playValueTimeLabel.text = string.Format ("{0:00}:{1:00}", timeSpan.Minutes, timeSpan.Seconds);
                }
            }
        }
    }

    /// <summary>
    /// Lights one slot per ticket, up to 5. The label shows the raw count, so 7 tickets with 5
    /// slots gives "7/5".
    /// </summary>
    public void InitRankMode()
    {
        for(int i=0; i<playValueSpr.Length; i++)
        {
            playValueSpr[i].spriteName = "playmode_checkoff";
        }

        int userKey = Singleton<FirebaseManager>.Instance.mUserData.rankKey;
        int maxKeyCnt = userKey;

        if (userKey >= 5)
        {
            userKey = 5;
        }

        for (int i = 0; i < userKey; i++)
        {
            playValueSpr[i].spriteName = "playmode_checkon";
        }

        playValueLabel.text = string.Format("{0}/{1}", maxKeyCnt, playValueSpr.Length);
        if (userKey >= playValueSpr.Length)
        {
            // With every slot lit, the countdown is hidden and CheckTicket stops running.
            isMaxTicket = true;
            playValueTimeLabel.gameObject.SetActive(false);
        }
        else
        {
            isMaxTicket = false;
            playValueTimeLabel.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// In rank mode this spends a ticket if the user has one, or otherwise opens the shop. In
    /// single mode it clears the high-number flag and re-initialises the board.
    /// </summary>
    public void RestartGame()
    {
        if(BoardCellManager.isRankMode)
        {
            if (Singleton<FirebaseManager>.Instance.mUserData.rankKey > 0)
            {
                Singleton<FirebaseManager>.Instance.UseRankAdmissionTicket();
                gameObject.SetActive(false);
            }
            else
            {
                MonoSingletonBase<GameViewController>.Instance.ShopViewOpen();
                gameObject.SetActive(false);
            }
        }
        else
        {
            if (MonoSingletonBase<BoardCellManager>.Instance.isHighNumber)
            {
                MonoSingletonBase<BoardCellManager>.Instance.isHighNumber = false;
            }

            MonoSingletonBase<BoardCellManager>.Instance.InitArrayCell();
            gameObject.SetActive(false);

        }
    }

    public void CloseView()
    {
        gameObject.SetActive(false);
    }

    public void CallShopView()
    {
        MonoSingletonBase<GameViewController>.Instance.ShopViewOpen();
        CloseView();
    }
}
