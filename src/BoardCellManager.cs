/*
 * Runs a 4x4 number-merge board: picking a cell pulls in the nearest equal number from each of the
 * four directions, and the picked cell grows to 2, 4, 8 or 16 times its value depending on how
 * many matched. FindNumber starts the tweens and takes the undo snapshot. MoveCountMinus counts
 * the tweens down, and the last one runs Next, which clears the sources, spawns a random 2 or 4,
 * writes the new value and rescores. ExpectNumber applies the same merge rule to predict per-cell
 * values and to count the merges still possible, which a delayed check uses to flag game over. The
 * starting board and each random spawn are kept as JSON for a replay, and the end-of-game handlers
 * draw reward items and post score and achievement updates through the FirebaseManager singleton.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Spine;
using Spine.Unity;
using Debug = UnityEngine.Debug;

using Random = UnityEngine.Random;

public class BoardCellManager : MonoSingletonBase<BoardCellManager> {
    /// <summary>
    /// The attribute only offers an animation name in the inspector; CellComboAni overwrites the
    /// value at runtime with "combo" plus the current combo count.
    /// </summary>
    [SpineAnimation]
    string comboStr;
    public GameObject initBlock;
    [SerializeField]
    private SkeletonAnimation comboSK;
    public UIFont nanumBoldNGUIFont;
    public Font nanumBoldUnityFont;

    public UIManager mUIManager;
    /// <summary>
    /// The same 16 cells in row-major order; InitArrayCell also places them in arrayCell, so both
    /// views share one set of Cell objects.
    /// </summary>
    public Cell[] boardCell;
    /// <summary>
    /// Indexed [x, y] with x in 0..3 (left to right) and y in 0..3 (top to bottom); every merge
    /// lookup goes through this view.
    /// </summary>
    public Cell[,] arrayCell;
    int arrayWidth = 4;
    int arrayHeight = 4;
    /// <summary>
    /// Holds only the numbers of the board as it was before the last move; RewindCell compares
    /// against it to know which cells to animate back.
    /// </summary>
    Cell[,] copyCell;

    public bool isBack = false;
    public ParticleSystem expectEff;

    public int comboCnt;
    /// <summary>
    /// -1 means no cell holds the combo yet; ComboCheck moves these to the cell where the last
    /// combo merge landed.
    /// </summary>
    public int comboPosX = -1;
    public int comboPosY = -1;
    /// <summary>
    /// Each list holds one x, y pair, the merge source found in that direction; Next reads indices
    /// 0 and 1 to clear that cell, then empties the list.
    /// </summary>
    List<int> leftList = new List<int>();
    List<int> rightList = new List<int>();
    List<int> topList = new List<int>();
    List<int> bottomList = new List<int>();
    List<string> replayJson = new List<string>();
    public List<string> getItemList = new List<string>();

    public int highComboCount = 0;
    public int usedItemCnt = 0;

    public bool isCombo = false;
    public static bool isCalrendarPlay = false;
    public static DateTime? selectDayDate = null;

    public static bool isRankMode = false;

    /// <summary>
    /// Predictions left to show; reset to 100 per game and decremented on each GetAllNumber call
    /// while predictions are switched on.
    /// </summary>
    public int expectCount;

    /// <summary>
    /// addVal, findX and findY carry the picked cell's value and position from FindNumber to Next,
    /// which runs only after the tweens finish.
    /// </summary>
    int addVal;
    int findX, findY;
    /// <summary>
    /// Set per direction when a merge source was found, so Next knows which source cells to clear.
    /// </summary>
    bool _isTop, _isRight, _isBottom, _isLeft;

    public bool isMove;
    /// <summary>
    /// Number of merge tweens still running; Next does its work only once this has dropped to zero.
    /// </summary>
    public int addMoveCnt;

    public ItemType selectItemType;

    public bool isDrag = false;

    public bool isx2;
    public bool isrmOne;
    public bool isbackk;
    public bool isHighNumber;
    public bool isHighNumberAds;


    /// <summary>
    /// Guards CellComboAni so its Complete handler is added to the Spine state only once.
    /// </summary>
    bool isSkeleton = false;
    /// <summary>
    /// Counts InitArrayCell runs in normal mode, so the high-number popup opens only on the first
    /// one.
    /// </summary>
    int highNumStart = 0;

    /// <summary>
    /// Total merges possible over the whole board, summed by ExpectNumber; zero on a full board
    /// means no move is left.
    /// </summary>
    int overCount;
    public bool isOver;

    public int getkeyCnt;
    public int getundoCnt;
    public int getmagicstickCnt;
    public int gethammerCnt;

    public bool isGetItemPlay = false;

    public bool isContinue = false;

    public string resultReplayJson ;

    bool isComboPlay;
    public int comboValue;

    public int usingItemSlotIDX;

    public override void Awake()
    {
        base.Awake();

        // Switches the player to full screen at 720x1280.
        Screen.SetResolution(720, 1280, true);
    }

    // Use this for initialization
    void Start () {
        InitArrayCell();
    }
	
	// Update is called once per frame
	void Update () {

        // The flag is raised outside this class; it is turned into isHighNumber here and the board
        // restarts, so InitRandomNumber seeds the user's stored high number.
        if(isHighNumberAds == true)
        {
            isHighNumberAds = false;
            isHighNumber = true;
            InitArrayCell();
        }
    }

    void HandleEvent(TrackEntry entry, Spine.Event e)
    {
        if (e.Data.Name == "combo2")
            Debug.Log("Play a footstep sound!");
    }

    void HandleInterrupt(TrackEntry entry)
    {
        Debug.Log("HandleInterrupt HandleInterrupt");
    }



    public void CellComboAni(Transform _tf)
    {
        // The combo animation sits at this offset from the merged cell's origin, in the parent's
        // local units.
        const int x = 65;
        const int y = 55;

        comboStr = "combo" + comboCnt;

        comboSK.gameObject.transform.parent = _tf;
        comboSK.gameObject.transform.localPosition = new Vector3(x, y, 0);
        if(comboSK.gameObject.activeSelf == false)
            comboSK.gameObject.SetActive(true);
        // Plays once at 2.5x speed on track 0; the name must exist in the skeleton data, e.g.
        // comboCnt 3 plays "combo3".
        comboSK.state.SetAnimation(0, comboStr, false).TimeScale = 2.5f;

        // The handlers are added on the first combo only and stay on the state for the later ones.
        if (isSkeleton)
            return;
        isSkeleton = true;
        comboSK.state.Complete += delegate {
            comboSK.ClearState();
            comboSK.gameObject.SetActive(false);
        };

        comboSK.state.End += delegate {

        };
    }
    public void InitCoverCell()
    {
        for(int i = 0; i < boardCell.Length; ++i)
        {
            boardCell[i].coverCellSpr.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Type 0 covers cells holding the board's highest number as well as empty cells; type 1 covers
    /// only empty cells; any other type changes nothing.
    /// </summary>
    public void ItemUseCoverCell(int type)
    {
        if(type == 0)
        {
            int highNum = FindHighNumber();
            for (int i = 0; i < boardCell.Length; ++i)
            {
                if (highNum == boardCell[i].number || boardCell[i].number == 0)
                {
                    boardCell[i].coverCellSpr.gameObject.SetActive(true);
                }
            }
        }
        else if(type == 1)
        {            
            for (int i = 0; i < boardCell.Length; ++i)
            {
                if (boardCell[i].number == 0)
                {
                    boardCell[i].coverCellSpr.gameObject.SetActive(true);
                }
            }
        }
    }

    /// <summary>
    /// Clears the replay list and records the whole board as its first entry, so later single-cell
    /// entries from PlayInfoJsonSave replay on top of this snapshot.
    /// </summary>
    public void StartPlayInfoJson()
    {
        replayJson.Clear();
        int cnt = 0;
        for(int i = 0; i < boardCell.Length; ++i)
        {
            if (boardCell[i].number != 0)
                ++cnt;
        }

        ReplayCellDataCollection replayData = new ReplayCellDataCollection();
        replayData.replayCellDataClass = new ReplayCellData[boardCell.Length];
        for (int i = 0; i < boardCell.Length; ++i)
        {
            if (replayData.replayCellDataClass[i] == null)
                replayData.replayCellDataClass[i] = new ReplayCellData();
            replayData.replayCellDataClass[i].posX = boardCell[i].positionX;
            replayData.replayCellDataClass[i].posY = boardCell[i].positionY;
            replayData.replayCellDataClass[i].expectNumber = boardCell[i].expectNumber;
            replayData.replayCellDataClass[i].number = boardCell[i].number;
        }
        string json = JsonHelper.ToJson<ReplayCellData>(replayData.replayCellDataClass);
        replayJson.Add(json);
    }

    /// <summary>
    /// Appends one cell's position, number and prediction; RandomNumber passes random = true so
    /// spawned numbers can be told apart from other entries.
    /// </summary>
    public void PlayInfoJsonSave(Cell _cell, bool random = false)
    {
        ReplayCellData replayData = new ReplayCellData();
        replayData.posX = _cell.positionX;
        replayData.posY = _cell.positionY;
        replayData.expectNumber = _cell.expectNumber;
        replayData.number = _cell.number;
        replayData.isRandom = random;
        string str = JsonUtility.ToJson(replayData);
        replayJson.Add(str);
    }

    public void CarlendarPlayStart()
    {
        MonoSingletonBase<GameViewController>.Instance.GoGameView();
        InitArrayCell();
    }

    /// <summary>
    /// Reloads the effect prefabs for the current skin and gives every cell a fresh explode and
    /// tail effect instance, then lets each cell refresh its look.
    /// </summary>
    public void ChangeCellType()
    {
        int userInUseSkin =  Singleton<FirebaseManager>.Instance.mUserData.userInUseSkin;
        GameObject explodeObj = MakeExplodeEff(userInUseSkin);
        GameObject tailObj = MakeTailEff(userInUseSkin);
        MakeExpectEff(userInUseSkin);

        for (int i = 0; i < boardCell.Length; ++i)
        {
            GameObject eff = GameObject.Instantiate(explodeObj);
            ParticleSystem pEff = eff.GetComponent<ParticleSystem>();
            boardCell[i].SetExplodeEffect(pEff);
            GameObject tObj = GameObject.Instantiate(tailObj);
            ParticleSystem pTObj = tObj.GetComponent<ParticleSystem>();
            boardCell[i].SetTailEffect(pTObj);
            boardCell[i].InitCellType();
        }
    }

    /// <summary>
    /// Positions go to 0, not -1, so a later merge from or into cell (0,0) takes the first
    /// ComboCheck branch, which also leaves comboCnt at 1.
    /// </summary>
    public void CellComboReset()
    {
        isCombo = false;
        comboPosX = 0;
        comboPosY = 0;
        comboCnt = 0;
    }

    public void CellNumlabelResetCall()
    {
        for (int i = 0; i < boardCell.Length; i++)
        {
            boardCell[i].NumlabelResetPosition();
        }
    }

    public void CellOnDrag()
    {
        CellNumlabelResetCall();
        isDrag = true;
    }

    public void CellOffDrag()
    {
        CellNumlabelResetCall();
        isDrag = false;
    }

    /// <summary>
    /// Restarts a game, and the order matters: effects are loaded before cells get their instances,
    /// copyCell entries are created by InitNowCellInfo before CopyArrayCell fills them, and the
    /// three starting numbers are placed before predictions and the undo snapshot are taken.
    /// </summary>
    public void InitArrayCell()
    {
        arrayCell = null;
        copyCell = null;

        mUIManager.SetPlayMode();

        if (arrayCell == null)
            arrayCell = new Cell[arrayWidth, arrayHeight];
        if (copyCell == null)
            copyCell = new Cell[arrayWidth, arrayHeight];
        comboCnt = 0;
        comboValue = 0;
        highComboCount = 0;
        usedItemCnt = 0;
        // Set before SetExpectLabel so the label shows the new count.
        expectCount = 100;
        mUIManager.SetExpectLabel();

        int userInUseSkin =  Singleton<FirebaseManager>.Instance.mUserData.userInUseSkin;
        GameObject explodeObj = MakeExplodeEff(userInUseSkin);
        GameObject tailObj = MakeTailEff(userInUseSkin);
        MakeExpectEff(userInUseSkin);

        for (int i = 0; i < arrayHeight * arrayWidth; ++i)
        {
            // Row-major layout: i % 4 is the column and i / 4 the row, e.g. i = 6 gives x = 2, y =
            // 1.
            boardCell[i].positionX = i % arrayHeight;
            boardCell[i].positionY = i / arrayWidth;
            boardCell[i].number = 0;

            boardCell[i].expectNumber = 0;
            boardCell[i].expectNumLabel.text = "-";
            NGUITools.SetActive(boardCell[i].numLabel.gameObject, false);

            // Each cell is opened, and ResetCell(0) below empties it, before any number is placed.
            boardCell[i].OpenCell();
        }

        for (int i = 0; i < arrayHeight * arrayWidth; ++i)
        {
            arrayCell[i % arrayHeight, i / arrayWidth] = boardCell[i];
            arrayCell[i % arrayHeight, i / arrayWidth].ResetCell(0);

            // Every cell gets its own instance of the effect prefabs, so effects can play on
            // several cells at once.
            GameObject eff = GameObject.Instantiate(explodeObj);
            ParticleSystem pEff = eff.GetComponent<ParticleSystem>();
            arrayCell[i % arrayHeight, i / arrayWidth].SetExplodeEffect(pEff);
            GameObject tObj = GameObject.Instantiate(tailObj);
            ParticleSystem pTObj = tObj.GetComponent<ParticleSystem>();
            arrayCell[i % arrayHeight, i / arrayWidth].SetTailEffect(pTObj);
        }

        MonoSingletonBase<ItemManager>.Instance.ResetRingSpr();
        InitCoverCell();
        InitNowCellInfo();
        InitRandomNumber();
        CheckExpect();
        CopyArrayCell();
        mUIManager.ScoreUpdate(GetAllNumber());
        isBack = false;
        isOver = false;


        if(isRankMode == false && isHighNumber == false)
        { 
            // The popup opens only while highNumStart is still 0 and the user has a stored high
            // number above zero.
            if (highNumStart == 0 && Singleton<FirebaseManager>.Instance.mUserData.userSingleHighNumber > 0)
                MonoSingletonBase<GameViewController>.Instance.HighNumberPopupOpen();
            ++highNumStart;
        }

    }

    GameObject MakeExplodeEff( int _sn)
    {
        // Prefab path uses the skin index plus one, e.g. skin 0 loads "explode/explode_1"; the
        // call returns null if no such prefab exists.
        return Resources.Load("explode/explode_" + ( _sn + 1), typeof(GameObject)) as GameObject;
    }

    GameObject MakeTailEff(int _sn)
    {
        return Resources.Load("tail/tail_" + (_sn + 1), typeof(GameObject)) as GameObject;
    }

    /// <summary>
    /// Keeps a single prediction effect: the old instance is destroyed before a new one from the
    /// skin's explode prefab is placed at the centre of expectNumGetBtn, with looping and auto-play
    /// off so it shows only when SetExpectNumber plays it.
    /// </summary>
    void MakeExpectEff(int _useSKin)
    {
        var eff = MakeExplodeEff(_useSKin);
        if (expectEff != null)
            Destroy(expectEff.gameObject);
        var prefab = GameObject.Instantiate(eff);
        expectEff = prefab.GetComponent<ParticleSystem>();
        var main = expectEff.main;
        main.loop = false;
        main.playOnAwake = false;
        expectEff.name = "expectEff";
        expectEff.transform.parent = mUIManager.expectNumGetBtn.transform;
        expectEff.gameObject.transform.localPosition = new Vector3(0, 0f, 0f);
        expectEff.gameObject.transform.localScale = new Vector3(1f, 1f, 1f);
    }

    public void CheckExpect()
    {
        // With predictions off, every cell shows "-" and only the game-over check is scheduled;
        // with them on, SetExpectNumber computes predictions and schedules it.
        if (Singleton<FirebaseManager>.Instance.mUserData.isExpect == false)
        {   // 예측받기 구매 버튼 켜져 있으면
            for(int i = 0; i < boardCell.Length; ++i)
            {
                boardCell[i].expectNumber = 0;
                boardCell[i].expectNumLabel.text = "-";
            }

            StartCoroutine(this.CallGameOverCheck());
        }
        else
            SetExpectNumber();
    }

    public void SetExpectNumber()
    {
        if(Singleton<FirebaseManager>.Instance.mUserData.isExpect == false)
        {
            mUIManager.expectNumGetBtn.gameObject.SetActive(false);
            mUIManager.onOffExpectObj.gameObject.SetActive(true);
        }

        // Once the count is used up the buy button replaces the prediction view; the effect and
        // button tween run when the count is exactly 0, not on later calls with it below 0.
        if (expectCount <= 0)
        {
            mUIManager.expectNumGetBtn.gameObject.SetActive(true);
            mUIManager.onOffExpectObj.gameObject.SetActive(false);
            if (expectCount == 0)
            {
                if (this.expectEff != null)
                    expectEff.Play();
                var btn = mUIManager.expectNumGetBtn.GetComponent<TweenPosition>();
                btn.ResetToBeginning();
                btn.enabled = true;
                btn.PlayForward();
            }

        }
        else if(expectCount > 0 && Singleton<FirebaseManager>.Instance.mUserData.isExpect == true)
        {
            mUIManager.expectNumGetBtn.gameObject.SetActive(false);
            mUIManager.onOffExpectObj.gameObject.SetActive(true);
            mUIManager.SetExpectLabel();
        }


        ExpectNumber();
    }

    /// <summary>
    /// For each non-empty cell, counts the directions whose nearest non-empty cell holds the same
    /// number, adds that count to overCount and turns it into the value a pick would create.
    /// </summary>
    void ExpectNumber()
    {
        overCount = 0;

        for (int i = 0; i < boardCell.Length; ++i)
        {
            int fPosX = boardCell[i].positionX;
            int fPosY = boardCell[i].positionY;
            int fNum = boardCell[i].number;
            if ( fNum > 0)
            {
                var L = LeftFindNumber(fPosX, fPosY, fNum);

                var R = RightFindNumber(fPosX, fPosY, fNum);

                var T = TopFindNumber(fPosX, fPosY, fNum);

                var B = BottomFindNumber(fPosX, fPosY, fNum);

                int moveCount = 0;
                int expectVal = 0;


                // Index 0 is 1 only when the nearest non-empty cell in that direction holds the
                // same number; an empty list means only empty cells to the edge.
                if (L.Count > 0 && L[0] == 1)
                    ++moveCount;
                if (R.Count > 0 && R[0] == 1)
                    ++moveCount;
                if (T.Count > 0 && T[0] == 1)
                    ++moveCount;
                if (B.Count > 0 && B[0] == 1)
                    ++moveCount;

                overCount += moveCount;

                // Same scale as Next: 1 match doubles, each further match doubles again, e.g. a 4
                // with 3 matches predicts (4 + 4) * 2 * 2 = 32; with no match expectVal stays 0.
                switch (moveCount)
                {
                    case 1:
                        expectVal = (fNum + fNum);
                        break;
                    case 2:
                        expectVal = (fNum + fNum) * 2;
                        break;

                    case 3:
                        expectVal = (fNum + fNum) * 2 * 2;
                        break;

                    case 4:
                        expectVal = (fNum + fNum) * 2 * 2 * 2;
                        break;
                }

                if (Singleton<FirebaseManager>.Instance.mUserData.isExpect == false)
                {
                    boardCell[i].expectNumber = 0;
                    boardCell[i].expectNumLabel.text = "-";
                }
                else if (expectVal > fNum && expectCount > 0)
                {
                    boardCell[i].expectNumber = expectVal;
                    boardCell[i].expectNumLabel.text = expectVal.ToString();
                }
                else
                {
                    boardCell[i].expectNumber = 0;
                    boardCell[i].expectNumLabel.text = "-";
                }
            }
            else
            {
                boardCell[i].expectNumber = 0;
                boardCell[i].expectNumLabel.text = "-";
            }
        }

        StartCoroutine(this.CallGameOverCheck());
    }

    /// <summary>
    /// Runs GameOverCheck half a second later, so it reads the board and overCount as they are
    /// then.
    /// </summary>
    IEnumerator CallGameOverCheck()
    {
        yield return new WaitForSeconds(.5f);
        GameOverCheck();
    }

    /// <summary>
    /// An empty cell ends the check at once; a full board counts as game over only when overCount
    /// is 0, and isOver makes that happen once until RemoveBasicNumber or InitArrayCell clears it.
    /// </summary>
    public void GameOverCheck()
    {
        for (int i = 0; i < boardCell.Length; ++i)
        {
            if (boardCell[i].number == 0)
                return;
        }

        if (overCount == 0 && isOver == false)
        {
            isOver = true;

            // Replays are kept for rank and normal play alike, but not for calendar play.
            if (isCalrendarPlay == false)
            {
                if (isRankMode == true)
                {
                    ReplaySave();
                }
                else
                {
                    ReplaySave();
                }

                Debug.Log("replayJson.Count : " + replayJson.Count);
            }
        }
    }

    /// <summary>
    /// Waits half a second, then yielding a plain bool resumes on the next frame before the items
    /// are sent.
    /// </summary>
    public IEnumerator CallGetItemSend()
    {
        yield return new WaitForSeconds(.5f);
        isGetItemPlay = true;
        yield return isGetItemPlay;
        GetItemSend();
    }

    /// <summary>
    /// Each pending reward count is queued as one FirebaseManager coroutine on the main-thread
    /// dispatcher and then zeroed, so a second call does not send it again.
    /// </summary>
    public void GetItemSend()
    {
        isGetItemPlay = true;
        MonoSingletonBase<GameViewController>.Instance.rankGameOverView.GetComponent<RankGameOverView>().adsBlock.gameObject.SetActive(true);

        if (getkeyCnt > 0)
        {
            UnityMainThreadDispatcher.Instance().Enqueue(Singleton<FirebaseManager>.Instance.BuyKey(getkeyCnt));
            getkeyCnt = 0;
        }
        if (getundoCnt > 0)
        {
            UnityMainThreadDispatcher.Instance().Enqueue(Singleton<FirebaseManager>.Instance.ConsumeItemBuy("undo", getundoCnt));
            getundoCnt = 0;
        }
        if (getmagicstickCnt > 0)
        {
            UnityMainThreadDispatcher.Instance().Enqueue(Singleton<FirebaseManager>.Instance.ConsumeItemBuy("magicstick", getmagicstickCnt));
            getmagicstickCnt = 0;
        }
        if (gethammerCnt > 0)
        {
            UnityMainThreadDispatcher.Instance().Enqueue(Singleton<FirebaseManager>.Instance.ConsumeItemBuy("hammer", gethammerCnt));
            gethammerCnt = 0;
        }

        MonoSingletonBase<ItemManager>.Instance.ItemInfoInit();

    }

    /// <summary>
    /// Builds a new reward list from up to six draws: one per score threshold reached (10000,
    /// 50000, 100000) and one per high-number threshold (512, 1024, 2048); e.g. score 60000 with a
    /// 1024 tile gives four draws.
    /// </summary>
    public void PlayGetItemCheck()
    {
        getItemList = new List<string>();
        // The score is the board sum plus the combo bonus; GetAllNumber also counts down
        // expectCount when predictions are on.
        int score = GetAllNumber() + comboValue;
        int highNumber = FindHighNumber();

        Debug.Log(getItemList.Count);
        if (score >= 10000)
            getItemList.Add(RandomItem());
        if (score >= 50000)
            getItemList.Add(RandomItem());
        if (score >= 100000)
            getItemList.Add(RandomItem());

        if (highNumber >= 512)
            getItemList.Add(RandomItem());
        if (highNumber >= 1024)
            getItemList.Add(RandomItem());
        if (highNumber >= 2048)
            getItemList.Add(RandomItem());

    }

    /// <summary>
    /// Random.Range(0, 100) yields 0..99, split into five 20-value bands: key, undo, magicstick,
    /// hammer, and an empty string for no item.
    /// </summary>
    public string RandomItem()
    {
        string str = string.Empty;
        int randomVal = Random.Range(0, 100);
        if (randomVal >= 0 && randomVal < 20)
            str = "key";
        else if (randomVal >= 20 && randomVal < 40)
            str = "undo";
        else if (randomVal >= 40 && randomVal < 60)
            str = "magicstick";
        else if (randomVal >= 60 && randomVal < 80)
            str = "hammer";
        else if (randomVal >= 80 && randomVal < 100)
            return string.Empty;

        return str;
    }

    /// <summary>
    /// Normal and calendar games first offer a continue and end only when isContinue is set; rank
    /// games that are not calendar games end at once.
    /// </summary>
    public void GameOver()
    {
        if (isRankMode == false || isCalrendarPlay == true)
        {
            if (isContinue == false)
                ContinueCheck();
            else
                CheckSingleModeEndGame();
        }
        else
            CheckRankModeEndGame();
    }

    /// <summary>
    /// Clears every 2 and 4 on the board to free space and resets isOver so the next full board can
    /// end the game again.
    /// </summary>
    public void RemoveBasicNumber()
    {
        isOver = false;
        MonoSingletonBase<GameViewController>.Instance.adsContinueObj.gameObject.SetActive(false);
        for (int i = 0; i < boardCell.Length; ++i)
        {
            if (boardCell[i].number == 2 || boardCell[i].number == 4)
                boardCell[i].ResetCell(0);
        }
    }

    public void ContinueCheck()
    {
        MonoSingletonBase<GameViewController>.Instance.adsContinuePopupOpen();
    }

    /// <summary>
    /// Reward draws run for every mode; calendar games skip the score and achievement updates,
    /// clear the calendar flag and save calendar progress instead.
    /// </summary>
    public void CheckSingleModeEndGame()
    {
        PlayGetItemCheck();

        if (isCalrendarPlay == false)
        {
            int score = GetAllNumber() + comboValue;
            int highNumber = FindHighNumber();

            StartCoroutine(Singleton<FirebaseManager>.Instance.SetUsedItemCount(this.usedItemCnt));

            // Achievement ids by threshold: 1 for score 10000, 2 for score 100000, 4 for a 2048
            // tile, 5 for an 8192 tile, 11 for a combo of 10.
            if (score >= 10000)
                StartCoroutine(Singleton<FirebaseManager>.Instance.SkinAchieveRegistor(1));
            if (score >= 100000)
                StartCoroutine(Singleton<FirebaseManager>.Instance.SkinAchieveRegistor(2));

            StartCoroutine(Singleton<FirebaseManager>.Instance.SetScore(score));

            if (highNumber >= 2048)
                StartCoroutine(Singleton<FirebaseManager>.Instance.SkinAchieveRegistor(4));
            if (highNumber >= 8192)
                StartCoroutine(Singleton<FirebaseManager>.Instance.SkinAchieveRegistor(5));

            StartCoroutine(Singleton<FirebaseManager>.Instance.SetNumber(highNumber));

            if (this.highComboCount >= 10)
                StartCoroutine(Singleton<FirebaseManager>.Instance.SkinAchieveRegistor(11));
        }
        else
        {
            isCalrendarPlay = false;
            StartCoroutine(Singleton<FirebaseManager>.Instance.SaveCarlendarInfo());
        }

        MonoSingletonBase<GameViewController>.Instance.RankGameOver();

    }

    /// <summary>
    /// Same score, number and achievement updates as normal play, plus a rank play count, and no
    /// calendar branch.
    /// </summary>
    public void CheckRankModeEndGame()
    {
        PlayGetItemCheck();

        int score = GetAllNumber() + comboValue;
        if (score >= 10000)
            StartCoroutine(Singleton<FirebaseManager>.Instance.SkinAchieveRegistor(1));
        if (score >= 100000)
            StartCoroutine(Singleton<FirebaseManager>.Instance.SkinAchieveRegistor(2));
        StartCoroutine(Singleton<FirebaseManager>.Instance.SetScore(score));
        int highNumber = FindHighNumber();
        if (highNumber >= 2048)
            StartCoroutine(Singleton<FirebaseManager>.Instance.SkinAchieveRegistor(4));
        if (highNumber >= 8192)
            StartCoroutine(Singleton<FirebaseManager>.Instance.SkinAchieveRegistor(5));

        StartCoroutine(Singleton<FirebaseManager>.Instance.SetNumber(highNumber));

        if (this.highComboCount >= 10)
            StartCoroutine(Singleton<FirebaseManager>.Instance.SkinAchieveRegistor(11));

        StartCoroutine(Singleton<FirebaseManager>.Instance.SetRankModePlayCount());

        MonoSingletonBase<GameViewController>.Instance.RankGameOver();
    }

    /// <summary>
    /// Wraps every replay entry (the board snapshot then single-cell records) into one JSON string
    /// in resultReplayJson.
    /// </summary>
    void ReplaySave()
    {
        string[] strArr = replayJson.ToArray();
        resultReplayJson = JsonHelper.ToJson<string>(strArr, true);
    }

    /// <summary>
    /// Sorts a copy of the array of cell references in descending number order and returns the
    /// first number; boardCell itself keeps its order.
    /// </summary>
    public int FindHighNumber()
    {
        var copB = (Cell[])boardCell.Clone();
        Array.Sort(copB, (cell1, cell2) => cell2.number.CompareTo(cell1.number));

        return copB[0].number;
    }

    /// <summary>
    /// Tracks the best combo for the achievement check and stops a running combo animation so the
    /// next one starts from a cleared state.
    /// </summary>
    void CheckComboObject()
    {
        if (this.highComboCount < this.comboCnt)
            this.highComboCount = this.comboCnt;

        if (comboSK.gameObject.activeSelf)
        {
            comboSK.ClearState();
            comboSK.gameObject.SetActive(false);
        }

    }

    /// <summary>
    /// A combo goes on when the merge source is the cell where the last combo landed (the combo
    /// then moves to the picked cell) or the picked cell is that cell; otherwise it starts at 1
    /// there; sound and animation play only from a count of 2.
    /// </summary>
    void ComboCheck(int findNumX, int findNumY, int nPosX, int nPosY)
    {
        if( comboPosX == findNumX && comboPosY == findNumY)
        {
            comboCnt++;
            comboPosX = nPosX;
            comboPosY = nPosY;
            Transform trans = arrayCell[nPosX, nPosY].transform;

            if (comboCnt > 1)
            {
                Singleton<SoundManager>.Instance.ComboSound(comboCnt);
                CheckComboObject();
                CellComboAni(trans);
            }
            // Marks that this move has updated the combo, so FindNumber does not call ComboCheck
            // for its other directions; Next clears the flag.
            isComboPlay = true;
        }
        else if(comboPosX == nPosX && comboPosY == nPosY)
        {
            comboCnt++;
            Transform trans = arrayCell[nPosX, nPosY].transform;

            if (comboCnt > 1)
            {
                Singleton<SoundManager>.Instance.ComboSound(comboCnt);
                CheckComboObject();
                CellComboAni(trans);
            }
            isComboPlay = true;
        }
        else if( comboCnt == 0)
        {
            comboCnt++;
            comboPosX = nPosX;
            comboPosY = nPosY;
            Transform trans = arrayCell[nPosX, nPosY].transform;

            if (comboCnt > 1)
            {
                Singleton<SoundManager>.Instance.ComboSound(comboCnt);
                CheckComboObject();
                CellComboAni(trans);
            }
            isComboPlay = true;
        }
        else
        {
            comboCnt = 1;
            comboPosX = nPosX;
            comboPosY = nPosY;
            Transform trans = arrayCell[nPosX, nPosY].transform;

            if (comboCnt > 1)
            {
                Singleton<SoundManager>.Instance.ComboSound(comboCnt);
                CheckComboObject();
                CellComboAni(trans);
            }
            isComboPlay = true;
        }
    }

    /// <summary>
    /// 이동시키는 곳
    /// </summary>
    /// <param name="posX"></param>
    /// <param name="posY"></param>
    public void FindNumber(int posX, int posY, int _findNum)
    {
        List<int> lFind = LeftFindNumber(posX, posY, _findNum);
        List<int> rFind = RightFindNumber(posX, posY, _findNum);
        List<int> tFind = TopFindNumber(posX, posY, _findNum);
        List<int> bFind = BottomFindNumber(posX, posY, _findNum);

        // Kept in fields because the merge finishes in Next, after the tweens run.
        addVal = _findNum;
        findX = posX;
        findY = posY;


        // Each matching direction adds a pending tween, stores its source position for Next and
        // tweens the source onto the picked cell.
        if (lFind.Count > 0 && lFind[0] == 1)
        {
            addMoveCnt++;
            _isLeft = true;
            leftList.Add(lFind[2]);
            leftList.Add(lFind[3]);
            if (isCombo && isComboPlay == false)
                ComboCheck(lFind[2], lFind[3], posX, posY);
            arrayCell[lFind[2], lFind[3]].MoveCellTweenPosition(arrayCell[posX, posY].transform, MoveCellType.M_LEFTTORIGHT);

        }
        if (rFind.Count > 0 && rFind[0] == 1)
        {
            addMoveCnt++;
            _isRight = true;
            rightList.Add(rFind[2]);
            rightList.Add(rFind[3]);
            if (isCombo && isComboPlay == false)
                ComboCheck(rFind[2], rFind[3], posX, posY);
            arrayCell[rFind[2], rFind[3]].MoveCellTweenPosition(arrayCell[posX, posY].transform, MoveCellType.M_RIGHTTOLEFT);
        }
        if (tFind.Count > 0 && tFind[0] == 1)
        {
            addMoveCnt++;
            _isTop = true;
            topList.Add(tFind[2]);
            topList.Add(tFind[3]);
            if (isCombo && isComboPlay == false)
                ComboCheck(tFind[2], tFind[3], posX, posY);
            arrayCell[tFind[2], tFind[3]].MoveCellTweenPosition(arrayCell[posX, posY].transform, MoveCellType.M_TOPTOBOTTOM);
        }
        if (bFind.Count > 0 && bFind[0] == 1)
        {
            addMoveCnt++;
            _isBottom = true;
            bottomList.Add(bFind[2]);
            bottomList.Add(bFind[3]);
            if (isCombo && isComboPlay == false)
                ComboCheck(bFind[2], bFind[3], posX, posY);
            arrayCell[bFind[2], bFind[3]].MoveCellTweenPosition(arrayCell[posX, posY].transform, MoveCellType.M_BOTTOMTOTOP);
        }

        // The snapshot is taken before Next writes new numbers, so undo restores the board from
        // before this merge, including the random spawn that follows.
        if (addMoveCnt > 0)
        {
            mUIManager.CountPlusUpdate();
            CopyArrayCell();
            isBack = true;
        }
    }

    /// <summary>
    /// The bonus is the merged value times the combo length, e.g. combo 3 on a new 16 adds 48; a
    /// combo of 1 adds nothing.
    /// </summary>
    public void SetComboAddScore(int _comboCnt, int num)
    {
        if(_comboCnt > 1)
        {
            comboValue += (num * _comboCnt);
        }
    }

    public void MoveCountMinus()
    {
        addMoveCnt--;
        Next();
    }

    /// <summary>
    /// 사라지고 남아 있는 곳
    /// </summary>
    public void Next()
    {
        if (addMoveCnt > 0)
            return;

        Singleton<SoundManager>.Instance.CellMoveSoundOff();

        int moveCnt = 0;

        if (_isLeft)
        {
            moveCnt++;
            arrayCell[leftList[0], leftList[1]].ResetCell(0);
            _isLeft = false;
        }
        if (_isRight)
        {
            moveCnt++;
            arrayCell[rightList[0], rightList[1]].ResetCell(0);
            _isRight = false;
        }
        if (_isTop)
        {
            moveCnt++;
            arrayCell[topList[0], topList[1]].ResetCell(0);
            _isTop = false;
        }
        if (_isBottom)
        {
            moveCnt++;
            arrayCell[bottomList[0], bottomList[1]].ResetCell(0);
            _isBottom = false;
        }
        leftList.Clear();
        rightList.Clear();
        topList.Clear();
        bottomList.Clear();

        isMove = false;
        isComboPlay = false;

        GetItemRandomValue();

        // e.g. picking a 4 with 2 matches: (4 + 4) * 2 = 16; 3 matches give 32 and 4 give 64.
        switch(moveCnt)
        {
            case 1:
                addVal += addVal;
                break;

            case 2:
                addVal = ((addVal + addVal) * 2);
                break;

            case 3:
                addVal = ((addVal + addVal) * 2) * 2;
                break;

            case 4:
                addVal = (((addVal + addVal) * 2) * 2) * 2;
                break;
        }
        if (this.comboCnt > 0)
            SetComboAddScore(comboCnt, addVal);

        StartCoroutine(arrayCell[findX, findY].ExplodeEff());

        // The picked cell receives the merged value only after the score bonus has been computed
        // from it.
        arrayCell[findX, findY].ResetCell(addVal);

        mUIManager.ScoreUpdate(GetAllNumber());
    }

    void GetItemRandomValue()
    {
        RandomNumber();
    }


    /// <summary>
    /// Sums all 16 numbers; while predictions are on, each call also spends one of expectCount and
    /// shakes the prediction view once fewer than 3 remain.
    /// </summary>
    public int GetAllNumber()
    {
        int score = 0;

        for (int i = 0; i < arrayWidth; i++)
        {
            for (int j = 0; j < arrayHeight; ++j)
            {
                score += arrayCell[i, j].number;
            }
        }

        if(Singleton<FirebaseManager>.Instance.mUserData.isExpect == true)
        {
            expectCount--;
            if(expectCount < 3)
            {
                TweenPosition btn = mUIManager.onOffExpectObj.GetComponent<TweenPosition>();
                btn.ResetToBeginning();
                btn.enabled = true;
                btn.PlayForward();
            }
        }

        return score;
    }

    void ShakeExpect()
    {

    }

    /// <summary>
    /// Fills copyCell with plain Cell objects that only hold numbers; CopyArrayCell needs them to
    /// exist.
    /// </summary>
    public void InitNowCellInfo()
    {
        for (int i = 0; i < arrayWidth; i++)
        {

            for (int j = 0; j < arrayHeight; ++j)
            {
                copyCell[i, j] = new Cell();
            }
        }
    }

    public void CopyArrayCell()
    {
        for (int i = 0; i < arrayWidth; i++)
        {
            for (int j = 0; j < arrayHeight; ++j)
            {
                copyCell[i, j].number = arrayCell[i, j].number;
            }
        }
    }

    /// <summary>
    /// Resets the combo, then animates back only the cells whose number differs from the snapshot,
    /// sets them to the snapshot number and rescores.
    /// </summary>
    public void RewindCell()
    {
        CellComboReset();
        Singleton<SoundManager>.Instance.BackupItemSound();
        Debug.Log("isback : " + isBack);

        for (int i = 0; i < arrayWidth; i++)
        {
            for (int j = 0; j < arrayHeight; ++j)
            {
                if (arrayCell[i, j].number != copyCell[i, j].number)
                {
                    Debug.Log(string.Format("x : {0} , y : {1}" ,i ,j));
                    Debug.Log(string.Format("arrayVal : {0} , copyVal : {1}", arrayCell[i,j].number, copyCell[i,j].number));
                    NGUITools.SetActive(arrayCell[i,j].numLabel.gameObject, false);
                    arrayCell[i, j].SetCellFaceAni(CellState.BACK, copyCell[i,j].number);
                }
            }
        }

        isBack = false;
        if(MonoSingletonBase<ItemManager>.Instance.isUseItem)
        {
            MonoSingletonBase<ItemManager>.Instance.isUseItem = false;
            MonoSingletonBase<ItemManager>.Instance.ResetRingSpr();
        }
        mUIManager.ScoreUpdate(GetAllNumber());
    }

    /// <summary>
    /// Scans from the left neighbour to the edge and stops at the first non-empty cell: [1, number,
    /// x, y] if it equals _fNum, [0, number, x, y] if not, an empty list if all were empty; e.g.
    /// row 4,0,4,8 with x = 2 finds x = 0 and returns [1, 4, 0, y].
    /// </summary>
    List<int> LeftFindNumber(int _x, int _y, int _fNum)
    {
        List<int> retListInt = new List<int>();

        for (int i = _x - 1; i >= 0; --i)
        {
            if (_fNum == arrayCell[i, _y].number)
            {
                retListInt.Clear();
                retListInt.Add(1);
                retListInt.Add(arrayCell[i, _y].number);
                retListInt.Add(i);
                retListInt.Add(_y);
                break;
            }

            if (arrayCell[i, _y].number > 0 && _fNum != arrayCell[i, _y].number)
            {
                retListInt.Clear();
                retListInt.Add(0);
                retListInt.Add(arrayCell[i, _y].number);
                retListInt.Add(i);
                retListInt.Add(_y);
                break;
            }
        }

        return retListInt;
    }

    /// <summary>
    /// Same scan downward (rising y) to the bottom edge, with the same result format.
    /// </summary>
    List<int> BottomFindNumber(int _x, int _y, int _fNum)
    {
        List<int> retListInt = new List<int>();

        for (int i = _y + 1; i < arrayHeight; ++i)
        {
            if (_fNum == arrayCell[_x, i].number)
            {
                retListInt.Clear();
                retListInt.Add(1);
                retListInt.Add(arrayCell[_x, i].number);
                retListInt.Add(_x);
                retListInt.Add(i);
                break;
            }

            if (arrayCell[_x, i].number > 0 && _fNum != arrayCell[_x, i].number)
            {
                retListInt.Clear();
                retListInt.Add(0);
                retListInt.Add(arrayCell[_x, i].number);
                retListInt.Add(_x); 
                retListInt.Add(i);
                break;
            }
        }

        return retListInt;
    }

    /// <summary>
    /// Same scan rightward (rising x) to the right edge, with the same result format.
    /// </summary>
    List<int> RightFindNumber(int _x, int _y, int _fNum)
    {
        List<int> retListInt = new List<int>();

        for (int i = _x + 1; i < arrayWidth; ++i)
        {
            if (_fNum == arrayCell[i, _y].number)
            {
                retListInt.Clear();
                retListInt.Add(1);
                retListInt.Add(arrayCell[i, _y].number);
                retListInt.Add(i);
                retListInt.Add(_y);
                break;
            }

            if (arrayCell[i, _y].number > 0 && _fNum != arrayCell[i, _y].number)
            {
                retListInt.Clear();
                retListInt.Add(0);
                retListInt.Add(arrayCell[i, _y].number);
                retListInt.Add(i);
                retListInt.Add(_y);
                break;
            }
        }

        return retListInt;
    }

    /// <summary>
    /// Same scan upward (falling y) to the top edge, with the same result format.
    /// </summary>
    List<int> TopFindNumber(int _x, int _y, int _fNum)
    {
        List<int> retListInt = new List<int>();

        for (int i = _y - 1; i >= 0; --i)
        {
            if (_fNum == arrayCell[_x, i].number)
            {
                retListInt.Clear();
                retListInt.Add(1);
                retListInt.Add(arrayCell[_x, i].number);
                retListInt.Add(_x);
                retListInt.Add(i);
                break;
            }

            if (arrayCell[_x, i].number > 0 && _fNum != arrayCell[_x, i].number)
            {
                retListInt.Clear();
                retListInt.Add(0);
                retListInt.Add(arrayCell[_x, i].number);
                retListInt.Add(_x);
                retListInt.Add(i);
                break;
            }
        }

        return retListInt;
    }

    /// <summary>
    /// Picks a random cell and tries again from scratch when it is taken; randomVal 0..20 (21 of
    /// 100 values) gives a 4, otherwise a 2.
    /// </summary>
    public void RandomNumber()
    {
        int x = Random.Range(0, arrayWidth);
        int y = Random.Range(0, arrayHeight);

        int randomVal = Random.Range(0, 100);
        int setVal = 0;

        if (randomVal <= 20)
            setVal = 4;
        else if (randomVal > 20)
            setVal = 2;


        if (arrayCell[x, y].number == 0)
        {
            arrayCell[x, y].ResetCell(setVal, true);
            PlayInfoJsonSave(arrayCell[x, y], true);
        }
        else
            RandomNumber();
    }

    /// <summary>
    /// Places exactly three starting numbers, retrying random cells until each lands on an empty
    /// one; in high-number mode the first is the user's stored high number at x = 0, y = 3.
    /// </summary>
    void InitRandomNumber()
    {
        int cnt = 0;

        while (cnt < 3)
        {
            if(isHighNumber && cnt == 0 && Singleton<FirebaseManager>.Instance.mUserData.userSingleHighNumber > 0)
            {
                int val = Singleton<FirebaseManager>.Instance.mUserData.userSingleHighNumber;
                arrayCell[0, 3].ResetCell(val);
                ++cnt;
            }
            else
            {
                int x = Random.Range(0, arrayWidth);
                int y = Random.Range(0, arrayHeight);

                if (arrayCell[x, y].number == 0)
                {
                    arrayCell[x, y].ResetCell(2);
                    ++cnt;
                }
            }
        }

        StartPlayInfoJson();
    }

    public void UseItem(ItemType iType, int _slotIdx)
    {
    }

    /// <summary>
    /// Clears every cell sharing column _x except (_x, _y) itself; the loop bound is the width,
    /// which equals the height on this board.
    /// </summary>
    public void RemoveWidth(int _x, int _y)
    {
        for (int i = _y - 1; i >= 0; --i)
        {
            arrayCell[_x, i].ResetCell(0);
        }

        for (int i = _y + 1; i < arrayWidth; ++i)
        {
            arrayCell[_x, i].ResetCell(0);
        }
    }

    /// <summary>
    /// Clears every cell sharing row _y except (_x, _y) itself.
    /// </summary>
    public void RemoveHeight(int _x, int _y)
    {
        for (int i = _x - 1; i >= 0; --i)
        {
            arrayCell[i, _y].ResetCell(0);
        }

        for (int i = _x + 1; i < arrayHeight; ++i)
        {
            arrayCell[i, _y].ResetCell(0);
        }
    }

    /// <summary>
    /// Clears row and column around the cell and keeps the cell itself, e.g. (1, 2) empties six
    /// cells.
    /// </summary>
    public void RemoveCross(int _x, int _y)
    {
        RemoveWidth(_x, _y);
        RemoveHeight(_x, _y);
    }
}
