/*
 * Replays a recorded game on a 4×4 board of Cell objects. ReplayInit parses the replay JSON, lays
 * out its first entry as the starting board and snapshots it. NextReplay then applies one recorded
 * entry at a time: either a click on a cell or a random number placed directly. FindNumber starts
 * a tween for each matching neighbour and counts them in addMoveCnt; each MoveCountMinus call
 * lowers that count, and Next applies the merge, combo bonus and score once it reaches zero.
 * PrevReplay undoes one merge from the copyCell snapshot, and holding the next button steps
 * repeatedly through Update.
 */
using Spine.Unity;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;

public class ReplayCellManager : Singleton<ReplayCellManager>
{
    public Cell[] boardCell;
    /// <summary>
    /// Indexed [x, y], with x growing to the right and y growing downward, as the Left/Right and
    /// Top/Bottom scans show; ReplayInit fills it with i % 4 and i / 4, so boardCell index 5 lands
    /// at [1, 1].
    /// </summary>
    public Cell[,] arrayCell;

    [SpineAnimation]
    string comboStr;
    [SerializeField]
    SkeletonAnimation comboSK;

    int arrayWidth = 4;
    int arrayHeight = 4;

    /// <summary>
    /// Holds only numbers. CopyArrayCell fills it before a merge is applied, and RewindCell
    /// restores from it.
    /// </summary>
    private Cell[,] copyCell;

    /// <summary>
    /// True once a merge has been snapshotted and not yet undone; it gates PrevReplay, so only one
    /// step back is possible per merge.
    /// </summary>
    public bool isBack = false;

    /// <summary>
    /// Cell where the current combo chain last ended; -1 means no chain has started yet.
    /// </summary>
    public int comboPosX = -1;
    public int comboPosY = -1;

    public int comboCnt = 0;
    public bool isCombo = false;

    /// <summary>
    /// These carry the pending merge's base number and target cell from FindNumber to Next, which
    /// runs only after every tween has finished.
    /// </summary>
    private int addVal;
    private int findX = 0;
    private int findY = 0;

    /// <summary>
    /// Set for each direction that matched in FindNumber; Next clears the matched source cell and
    /// resets the flag.
    /// </summary>
    private bool _isTop;
    private bool _isRight;
    private bool _isBottom;
    private bool _isLeft;

    /// <summary>
    /// Each list holds the x then y of the matched source cell in that direction.
    /// </summary>
    List<int> leftList = new List<int>();
    List<int> rightList = new List<int>();
    List<int> topList = new List<int>();
    List<int> bottomList = new List<int>();

    public bool isMove = false;
    /// <summary>
    /// Number of tweens still running for the current merge.
    /// </summary>
    public int addMoveCnt = 0;

    /// <summary>
    /// isComboPlay limits ComboCheck to the first matched direction of a move and is cleared in
    /// Next; isSkeleton records that the Spine handlers are already attached.
    /// </summary>
    bool isComboPlay = false;
    bool isSkeleton = false;

    /// <summary>
    /// Bonus points shown on top of GetAllNumber in the score label.
    /// </summary>
    public int comboValue = 0;

    bool isOver;

    protected ReplayCellManager() { }


    public int replayCount = 0;
    public int selectSkinNum = 0;

    JSONObject replayJson;

    public UILabel selectNameLabel;
    public UILabel replayCountLabel;
    public UILabel scoreLabel;
    /// <summary>
    /// Index of the last replay entry, which is also the highest value replayCount may reach.
    /// </summary>
    private int replayAllCnt;

    public UIButton nextBtn;

    /// <summary>
    /// Long-press state for the next button: mPress follows the finger, and checkTime accumulates
    /// until it passes pressTime seconds.
    /// </summary>
    bool mPress;
    float checkTime;
    float pressTime = 0.5f;
    public bool isPress = false;

    void OnEnable()
    {
        // NGUI press events on the next button feed ButtonPress, which drives the long-press
        // repeat in Update.
        UIEventListener.Get(nextBtn.gameObject).onPress = ButtonPress;
    }

    void Awake()
    {
        // Forces a 720×1280 full-screen resolution.
        Screen.SetResolution(720, 1280, true);
    }

    void Start()
    {
        
    }

    /// <summary>
    /// Expects "googleName" and "replay"."items"; the first replay entry's "items" holds one object
    /// per board cell with posX, posY, number and expectNumber.
    /// </summary>
    public void ReplayInit(JSONObject sJson)
    {
        arrayCell = null;
        copyCell = null;

        if (arrayCell == null)
        {
            arrayCell = new Cell[arrayWidth, arrayHeight];
        }

        if (copyCell == null)
        {
            copyCell = new Cell[arrayWidth, arrayHeight];
        }

        replayCount = 0;
        comboValue = 0;

        // Regex.Unescape turns escape sequences in the stored name into characters; an empty name
        // shows as "null's REPLAY".
        var sGoogleName = System.Text.RegularExpressions.Regex.Unescape(sJson["googleName"].str);

        if (!string.IsNullOrEmpty(sGoogleName))
        {
            selectNameLabel.text = string.Format("{0}'s REPLAY", sGoogleName);
        }
        else
        {
            selectNameLabel.text = string.Format("{0}'s REPLAY", "null");
        }

        // The items are taken as raw JSON text and passed through ReplaceString, so entries that
        // were stored as quoted, escaped JSON strings parse as nested objects.
        var sReplayStr = sJson["replay"]["items"].ToString();

        replayJson = new JSONObject(ReplaceString(sReplayStr));

        // Entry 0 is the starting board, so the step count is one less than the entry count; 11
        // entries give the label "0/10".
        replayAllCnt = replayJson.Count;
        replayAllCnt--;

        replayCountLabel.text = string.Format("{0}/{1}", replayCount, replayAllCnt);

        GameObject explodeEff = MakeExplodeEff(selectSkinNum);
        GameObject tailEff = MakeTailEff(selectSkinNum);

        for (int i = 0; i < replayJson[0]["items"].Count; i++)
        {
            JSONObject obj = replayJson[0]["items"][i];
            // The collider is disabled so that taps on cells do nothing during a replay, and the
            // number labels start hidden.
            boardCell[i].isReplayMode = true;
            boardCell[i].mainBtn.GetComponent<BoxCollider>().enabled = false;
            boardCell[i].positionX = (int)obj["posX"].n;
            boardCell[i].positionY = (int)obj["posY"].n;
            boardCell[i].number = (int)obj["number"].n;
            boardCell[i].expectNumber = (int)obj["expectNumber"].n;
            boardCell[i].expectNumLabel.text = "-";

            NGUITools.SetActive(boardCell[i].numLabel.gameObject, false);
            boardCell[i].gameObject.SetActive(true);
            arrayCell[i % arrayHeight, i / arrayWidth] = boardCell[i];
        }

        // Sets each cell to its recorded number and gives it its own particle instances, cloned
        // from the prefabs for selectSkinNum.
        for (int i = 0; i < boardCell.Length; i++)
        {
            JSONObject obj = replayJson[0]["items"][i];
            int sNum = (int)obj["number"].n;
            int sExpectNum = (int)obj["expectNumber"].n;

            arrayCell[i % arrayHeight, i / arrayWidth].ResetCell(sNum, false);

            GameObject _explodeEff = Instantiate(explodeEff);
            ParticleSystem _explodeSys = _explodeEff.GetComponent<ParticleSystem>();
            arrayCell[i % arrayHeight, i / arrayWidth].SetExplodeEffect(_explodeSys);

            GameObject _tailEff = Instantiate(tailEff);
            ParticleSystem _tailSys = _tailEff.GetComponent<ParticleSystem>();
            arrayCell[i % arrayHeight, i / arrayWidth].SetTailEffect(_tailSys);
        }

        // InitNowCellInfo must run before CopyArrayCell, which writes into copyCell's elements;
        // the first snapshot is the starting board.
        InitNowCellInfo();
        CopyArrayCell();

        // Score is the sum of all cell numbers plus comboValue, which was reset to 0 above.
        scoreLabel.text = string.Format("SCORE : {0}", GetAllNumber() + comboValue);

        isBack = false;
        isOver = false;
    }

    /// <summary>
    /// Strips the quotes around embedded objects and then unescapes the inner quotes, in that
    /// order: "{\"n\":2}" becomes {"n":2}.
    /// </summary>
    string ReplaceString(string str)
    {
        return str.Replace("\"{", "{").Replace("}\"", "}").Replace("\\\"", "\"");
    }

    /// <summary>
    /// Resets the combo counters and gives every cell new particle effects for the user's in-use
    /// skin; arrayCell must already be allocated.
    /// </summary>
    public void InitArrayCell()
    {
        comboCnt = 0;
        comboValue = 0;

        var _sn = Singleton<FirebaseManager>.Instance.mUserData.userInUseSkin;
        GameObject explodeEff = MakeExplodeEff(_sn);
        GameObject tailEff = MakeTailEff(_sn);

        for (int i = 0; i < arrayHeight * arrayWidth; i++)
        {
            GameObject _explodeEff = Instantiate(explodeEff);
            ParticleSystem _explodeSys = _explodeEff.GetComponent<ParticleSystem>();
            arrayCell[i % arrayHeight, i / arrayWidth].SetExplodeEffect(_explodeSys);

            GameObject _tailEff = Instantiate(tailEff);
            ParticleSystem _tailSys = _tailEff.GetComponent<ParticleSystem>();
            arrayCell[i % arrayHeight, i / arrayWidth].SetTailEffect(_tailSys);
        }
    }

    GameObject MakeExplodeEff(int _sn)
    {
        // Skin indices start at 0 and resource names at 1, so skin 2 loads "explode/explode_3";
        // MakeTailEff follows the same rule.
        return Resources.Load("explode/explode_" + (_sn + 1)) as GameObject;
    }
    GameObject MakeTailEff(int _sn)
    {
        return Resources.Load("tail/tail_" + (_sn + 1)) as GameObject;
    }

    /// <summary>
    /// Walks left from the cell toward x = 0 and passes over cells holding 0. The first cell with
    /// any other number ends the scan: the result is [1, number, x, y] if that number equals _fNum,
    /// or [0, number, x, y] if it differs. An empty list means only empty cells lie up to the edge.
    /// Example: a row 4,0,0,4 scanned left from x=3 with _fNum 4 returns [1, 4, 0, y].
    /// </summary>
    List<int> LeftFindNumber(int _x, int _y, int _fNum)
    {
        List<int> _list = new List<int>();

        for (int i = _x - 1; i >= 0; --i)
        {
            if (_fNum == arrayCell[i, _y].number)
            {
                _list.Clear();
                _list.Add(1);
                _list.Add(arrayCell[i, _y].number);
                _list.Add(i);
                _list.Add(_y);
                break;
            }
            else
            {
                if (arrayCell[i, _y].number > 0 && _fNum != arrayCell[i, _y].number)
                {
                    _list.Clear();
                    _list.Add(0);
                    _list.Add(arrayCell[i, _y].number);
                    _list.Add(i);
                    _list.Add(_y);
                    break;
                }
            }

        }

        return _list;
    }

    /// <summary>
    /// Same rule as LeftFindNumber, scanning downward with increasing y.
    /// </summary>
    List<int> BottomFindNumber(int _x, int _y, int _fNum)
    {
        List<int> _list = new List<int>();

        for (int i = _y + 1; i < arrayHeight; ++i)
        {
            if (_fNum == arrayCell[_x, i].number)
            {
                _list.Clear();
                _list.Add(1);
                _list.Add(arrayCell[_x, i].number);
                _list.Add(_x);
                _list.Add(i);
                break;
            }
            else
            {
                if (arrayCell[_x, i].number > 0 && _fNum != arrayCell[_x, i].number)
                {
                    _list.Clear();
                    _list.Add(0);
                    _list.Add(arrayCell[_x, i].number);
                    _list.Add(_x);
                    _list.Add(i);
                    break;
                }
            }
        }

        return _list;
    }

    /// <summary>
    /// Same rule as LeftFindNumber, scanning right with increasing x.
    /// </summary>
    List<int> RightFindNumber(int _x, int _y, int _fNum)
    {
        List<int> _list = new List<int>();

        for (int i = _x + 1; i < arrayWidth; ++i)
        {
            if (_fNum == arrayCell[i, _y].number)
            {
                _list.Clear();
                _list.Add(1);
                _list.Add(arrayCell[i, _y].number);
                _list.Add(i);
                _list.Add(_y);
                break;
            }
            else
            {
                if (arrayCell[i, _y].number > 0 && _fNum != arrayCell[i, _y].number)
                {
                    _list.Clear();
                    _list.Add(0);
                    _list.Add(arrayCell[i, _y].number);
                    _list.Add(i);
                    _list.Add(_y);
                    break;
                }
            }
        }

        return _list;
    }

    /// <summary>
    /// Same rule as LeftFindNumber, scanning upward with decreasing y.
    /// </summary>
    List<int> TopFindNumber(int _x, int _y, int _fNum)
    {
        List<int> _list = new List<int>();

        for (int i = _y - 1; i >= 0; --i)
        {
            if (_fNum == arrayCell[_x, i].number)
            {
                _list.Clear();
                _list.Add(1);
                _list.Add(arrayCell[_x, i].number);
                _list.Add(_x);
                _list.Add(i);
                break;
            }
            else
            {
                if (arrayCell[_x, i].number > 0 && _fNum != arrayCell[_x, i].number)
                {
                    _list.Clear();
                    _list.Add(0);
                    _list.Add(arrayCell[_x, i].number);
                    _list.Add(_x);
                    _list.Add(i);
                    break;
                }
            }
        }

        return _list;
    }


    /// <summary>
    /// A direction joins the merge when the nearest non-empty cell along it holds the same number
    /// as the clicked cell. Every such cell is tweened toward the clicked cell, and the board is
    /// only changed later, in Next.
    /// </summary>
    public void FindNumber(int posX, int posY, int _findNum)
    {
        List<int> _tempListLeft = LeftFindNumber(posX, posY, _findNum);

        List<int> _tempListRight = RightFindNumber(posX, posY, _findNum);

        List<int> _tempListTop = TopFindNumber(posX, posY, _findNum);

        List<int> _tempListBottom = BottomFindNumber(posX, posY, _findNum);

        addVal = _findNum;
        findX = posX;
        findY = posY;

        // Example: clicking a 4 with matching 4s to the left and above starts two tweens, leaving
        // addMoveCnt at 2.
        if (_tempListLeft.Count > 0 && _tempListLeft[0] == 1)
        {
            addMoveCnt++;
            _isLeft = true;
            leftList.Add(_tempListLeft[2]);
            leftList.Add(_tempListLeft[3]);

            // The combo is checked only for the first matching direction, because ComboCheck sets
            // isComboPlay.
            if (isCombo && !isComboPlay)
            {
                ComboCheck(_tempListLeft[2], _tempListLeft[3], posX, posY);
            }
            arrayCell[_tempListLeft[2], _tempListLeft[3]].MoveCellTweenPosition(arrayCell[posX, posY].transform, MoveCellType.M_LEFTTORIGHT);
        }

        if (_tempListRight.Count > 0 && _tempListRight[0] == 1)
        {
            addMoveCnt++;
            _isRight = true;
            rightList.Add(_tempListRight[2]);
            rightList.Add(_tempListRight[3]);

            if (isCombo && !isComboPlay)
            {
                ComboCheck(_tempListRight[2], _tempListRight[3], posX, posY);
            }
            arrayCell[_tempListRight[2], _tempListRight[3]].MoveCellTweenPosition(arrayCell[posX, posY].transform, MoveCellType.M_RIGHTTOLEFT);
        }

        if (_tempListTop.Count > 0 && _tempListTop[0] == 1)
        {
            addMoveCnt++;
            _isTop = true;
            topList.Add(_tempListTop[2]);
            topList.Add(_tempListTop[3]);

            if (isCombo && !isComboPlay)
            {
                ComboCheck(_tempListTop[2], _tempListTop[3], posX, posY);
            }
            arrayCell[_tempListTop[2], _tempListTop[3]].MoveCellTweenPosition(arrayCell[posX, posY].transform, MoveCellType.M_TOPTOBOTTOM);
        }

        if (_tempListBottom.Count > 0 && _tempListBottom[0] == 1)
        {
            addMoveCnt++;
            _isBottom = true;
            bottomList.Add(_tempListBottom[2]);
            bottomList.Add(_tempListBottom[3]);

            if (isCombo && !isComboPlay)
            {
                ComboCheck(_tempListBottom[2], _tempListBottom[3], posX, posY);
            }
            arrayCell[_tempListBottom[2], _tempListBottom[3]].MoveCellTweenPosition(arrayCell[posX, posY].transform, MoveCellType.M_BOTTOMTOTOP);
        }

        if (addMoveCnt > 0)
        {
            // The snapshot is taken before Next changes any numbers, so copyCell holds the board
            // as it was just before this merge.
            CopyArrayCell();
            isBack = true;
        }
    }

    /// <summary>
    /// Fills copyCell with Cell instances that serve only as number holders; this must happen
    /// before CopyArrayCell.
    /// </summary>
    public void InitNowCellInfo()
    {
        for (int x = 0; x < arrayWidth; ++x)
        {
            for (int y = 0; y < arrayHeight; ++y)
            {
                copyCell[x, y] = new Cell();
            }
        }
    }

    public void CopyArrayCell()
    {
        for (int x = 0; x < arrayWidth; ++x)
        {
            for (int y = 0; y < arrayHeight; ++y)
            {
                copyCell[x, y].number = arrayCell[x, y].number;
            }
        }
    }

    /// <summary>
    /// Ends the current combo chain; RewindCell calls this first.
    /// </summary>
    public void CellComboReset()
    {
        isCombo = false;
        comboPosX = 0;
        comboPosY = 0;
        comboCnt = 0;
    }

    /// <summary>
    /// Tracks a chain of merges that keeps reusing the same tile. Example: a merge into (1,1)
    /// starts a chain with comboCnt 1; if the next move clicks (2,1) and pulls (1,1) in, the first
    /// branch raises comboCnt to 2, moves the chain to (2,1) and plays "combo2".
    /// </summary>
    void ComboCheck(int findNumX, int findNumY, int nPosX, int nPosY)
    {

        // The tile being pulled is where the chain ended, so the chain follows it to the clicked
        // cell.
        if (comboPosX == findNumX && comboPosY == findNumY)
        {
            comboCnt++;
            comboPosX = nPosX;
            comboPosY = nPosY;

            var _t = arrayCell[nPosX, nPosY].transform;

            if (comboCnt > 1)
            {
                CheckComboObject();
                CellComboAni(_t);
            }

            isComboPlay = true;
        }
        else if (comboPosX == nPosX && comboPosY == nPosY)
        {
            comboCnt++;

            var _t = arrayCell[nPosX, nPosY].transform;

            if (comboCnt > 1)
            {
                CheckComboObject();
                CellComboAni(_t);
            }

            isComboPlay = true;
        }
        else
        {
            // Any other merge restarts the chain at the clicked cell; both inner branches leave
            // comboCnt at 1, so no animation plays here.
            if (comboCnt == 0)
            {
                comboCnt++;
                comboPosX = nPosX;
                comboPosY = nPosY;
                Debug.Log("combo check : " + comboCnt);


                var _t = arrayCell[nPosX, nPosY].transform;
                Debug.Log(_t.localPosition);

                if (comboCnt > 1)
                {
                    CheckComboObject();
                    CellComboAni(_t);
                }

                isComboPlay = true;
            }
            else
            {
                comboCnt = 1;
                comboPosX = nPosX;
                comboPosY = nPosY;
                Debug.Log("combo check : " + comboCnt);

                var _t = arrayCell[nPosX, nPosY].transform;


                if (comboCnt > 1)
                {
                    CheckComboObject();
                    CellComboAni(_t);
                }

                isComboPlay = true;
            }
        }
    }

    public void CellComboAni(Transform _tf)
    {
        int xPosVal = 65;
        int yPosVal = 55;

        comboStr = "combo" + comboCnt;

        // Parenting the Spine object to the cell makes the label follow it, placed at offset (65,
        // 55) in the cell's local space.
        comboSK.gameObject.transform.parent = _tf;
        comboSK.gameObject.transform.localPosition = new Vector3(xPosVal, yPosVal, 0.0f);

        if(!comboSK.gameObject.activeSelf)
        {
            comboSK.gameObject.SetActive(true);
        }

        // Plays once on track 0 at 2.5 times speed.
        comboSK.state.SetAnimation(0, comboStr, false).TimeScale = 2.5f;
        // The handlers are added on the first combo only and stay on the same Spine state for the
        // later ones.
        if (isSkeleton)
        {
            return;
        }
        isSkeleton = true;
        // When the animation completes, the object is cleared and hidden again.
        comboSK.state.Complete += delegate {

            comboSK.ClearState();
            comboSK.gameObject.SetActive(false);
        };
        comboSK.state.End += delegate {

        };
    }

    /// <summary>
    /// Stops and hides a combo animation that is still showing, before the next one starts.
    /// </summary>
    void CheckComboObject()
    {
        if (comboSK.gameObject.activeSelf)
        {
            comboSK.ClearState();
            comboSK.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Clears the preview numbers on every cell.
    /// </summary>
    public void CheckExpect()
    {
        for (int i = 0; i < boardCell.Length; i++)
        {
            boardCell[i].expectNumber = 0;
            boardCell[i].expectNumLabel.text = "-";
        }
    }

    /// <summary>
    /// Previews, for each non-empty cell, the value that clicking it would produce, using the same
    /// scans and doubling as FindNumber and Next.
    /// </summary>
    public void SetExpectNumber()
    {
        for (int i = 0; i < boardCell.Length; i++)
        {
            int sPosX = boardCell[i].positionX;
            int sPosY = boardCell[i].positionY;
            int sNum = boardCell[i].number;

            if (sNum > 0)
            {
                List<int> _tempListLeft = LeftFindNumber(sPosX, sPosY, sNum);

                List<int> _tempListRight = RightFindNumber(sPosX, sPosY, sNum);

                List<int> _tempListTop = TopFindNumber(sPosX, sPosY, sNum);

                List<int> _tempListBottom = BottomFindNumber(sPosX, sPosY, sNum);

                int _cnt = 0;
                int _num = 0;

                if (_tempListLeft.Count > 0 && _tempListLeft[0] == 1)
                {
                    _cnt++;
                }

                if (_tempListRight.Count > 0 && _tempListRight[0] == 1)
                {
                    _cnt++;
                }

                if (_tempListTop.Count > 0 && _tempListTop[0] == 1)
                {
                    _cnt++;
                }

                if (_tempListBottom.Count > 0 && _tempListBottom[0] == 1)
                {
                    _cnt++;
                }

                // The result is sNum multiplied by 2 to the power of the match count: an 8 with
                // three matches gives (8+8)*2*2 = 64.
                switch (_cnt)
                {
                    case 1:
                        _num = sNum + sNum;
                        break;
                    case 2:
                        _num = (sNum + sNum) * 2;
                        break;
                    case 3:
                        _num = (sNum + sNum) * 2 * 2;
                        break;
                    case 4:
                        _num = (sNum + sNum) * 2 * 2 * 2;
                        break;
                    default:
                        break;
                }

                // _num exceeds sNum only when at least one direction matched, so cells with no
                // match show "-".
                if (_num > sNum)
                {
                    boardCell[i].expectNumber = _num;
                    boardCell[i].expectNumLabel.text = _num.ToString();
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
    }

    public void SetComboAddScore(int _comboCnt, int num)
    {
        // A chain of one earns no bonus; for example, comboCnt 3 with num 16 adds 48.
        if(_comboCnt <= 1)
        {
            return;
        }

        comboValue += num * _comboCnt;
    }

    /// <summary>
    /// Sums every cell's number; the displayed score adds comboValue to this.
    /// </summary>
    public int GetAllNumber()
    {
        int all = 0;

        for (int x = 0; x < arrayWidth; ++x)
        {
            for (int y = 0; y < arrayHeight; ++y)
            {
                all += arrayCell[x, y].number;
            }
        }

        return all;
    }

    /// <summary>
    /// Called once per finished tween; Next does its work only after the last one.
    /// </summary>
    public void MoveCountMinus()
    {
        addMoveCnt--;

        Next();
    }

    public void Next()
    {
        // Waits until no tween is still running.
        if (addMoveCnt > 0)
        {
            return;
        }

        Singleton<SoundManager>.Instance.CellMoveSoundOff();

        // Empties each matched source cell and counts the sources.
        int _cnt = 0;
        if (_isLeft)
        {
            _cnt++;
            arrayCell[leftList[0], leftList[1]].ResetCell(0, false);
            _isLeft = false;
        }

        if (_isRight)
        {
            _cnt++;
            arrayCell[rightList[0], rightList[1]].ResetCell(0, false);
            _isRight = false;
        }

        if (_isTop)
        {
            _cnt++;
            arrayCell[topList[0], topList[1]].ResetCell(0, false);
            _isTop = false;
        }

        if (_isBottom)
        {
            _cnt++;
            arrayCell[bottomList[0], bottomList[1]].ResetCell(0, false);
            _isBottom = false;
        }

        // The lists are cleared so that the next FindNumber writes its coordinates at indices 0
        // and 1 again.
        leftList.Clear();
        rightList.Clear();
        topList.Clear();
        bottomList.Clear();

        isMove = false;
        isComboPlay = false;

        // addVal becomes addVal × 2^_cnt: a 4 with two sources becomes 16. A count of 0 leaves it
        // unchanged.
        switch (_cnt)
        {
            case 1:
                addVal = addVal + addVal;
                break;
            case 2:
                addVal = (addVal + addVal) * 2;
                break;
            case 3:
                addVal = (addVal + addVal) * 2 * 2;
                break;
            case 4:
                addVal = (addVal + addVal) * 2 * 2 * 2;
                break;
            default:
                break;
        }

        // Uses comboCnt as ComboCheck left it during this move.
        if (comboCnt > 0)
        {
            SetComboAddScore(comboCnt, addVal);
        }

        StartCoroutine(arrayCell[findX, findY].ExplodeEff());

        // The clicked cell receives the merged value after its explosion effect starts.
        arrayCell[findX, findY].ResetCell(addVal, false);
        
        scoreLabel.text = string.Format("SCORE : {0}", GetAllNumber() + comboValue);
    }

    /// <summary>
    /// Restores only the cells whose number differs from the snapshot, using the back-face
    /// animation with its label hidden. isBack is cleared so that only one merge can be undone.
    /// </summary>
    public void RewindCell()
    {
        CellComboReset();
        Singleton<SoundManager>.Instance.BackupItemSound();
        Debug.Log("isback : " + isBack);

        for (int x = 0; x < arrayWidth; ++x)
        {
            for (int y = 0; y < arrayHeight; ++y)
            {
                if (arrayCell[x, y].number != copyCell[x, y].number)
                {
                    NGUITools.SetActive(arrayCell[x, y].numLabel.gameObject, false);
                    arrayCell[x, y].SetCellFaceAni(CellState.BACK, copyCell[x, y].number);
                }
            }
        }

        isBack = false;
    }
  
    void Update()
    {
        // While the button is held past pressTime, NextReplay runs every frame; it ignores calls
        // while isMove is set or at the last entry.
        if(mPress)
        {
            checkTime += Time.deltaTime;

            if(checkTime > pressTime)
            {
                isPress = true;
                NextReplay();
            }

            
        }
        else
        {
            // Releasing the button resets the hold timer, so the next press must wait the full 0.5
            // seconds again.
            checkTime = 0;
            isPress = false;
            
        }
    }

    void ButtonPress(GameObject sender, bool state)
    {
        if (state)
        {
            mPress = true;
        }
        else
        {
            mPress = false;
            checkTime = 0;
        }
    }

    /// <summary>
    /// Advances one entry. A non-random entry replays a click on the recorded cell, and a random
    /// entry writes the recorded number straight into it.
    /// </summary>
    public void NextReplay()
    {
        if (isMove)
        {
            return;
        }

        if (replayCount >= replayAllCnt)
        {
            // Keeps replayCount within 0..replayAllCnt.
            return;
        }

        replayCount++;

        JSONObject obj = replayJson[replayCount];

        if (obj == null)
        {
            return;
        }

        replayCountLabel.text = string.Format("{0}/{1}", replayCount, replayAllCnt);

        if (!obj["isRandom"].b)
        {
            int sPosX = (int)obj["posX"].n;
            int sPosY = (int)obj["posY"].n;
            arrayCell[sPosX, sPosY].CellClick();
        }

        if (obj["isRandom"].b)
        {
            int sPosX = (int)obj["posX"].n;
            int sPosY = (int)obj["posY"].n;
            arrayCell[sPosX, sPosY].ResetCell((int)obj["number"].n, false);
        }

    }

    public void PrevReplay()
    {
        // Steps back only when a merge is waiting to be undone, and moves the counter back one
        // entry.
        if (isBack)
        {
            replayCount--;
            RewindCell();
            replayCountLabel.text = string.Format("{0}/{1}", replayCount, replayAllCnt);
        }
    }

    /// <summary>
    /// Drops the board arrays so that the next ReplayInit allocates new ones, then reopens the
    /// ranking view of MainScene or GameScene; in any other scene no view opens.
    /// </summary>
    public void CloseReplay()
    {
        replayCount = 0;
        arrayCell = null;
        copyCell = null;

        var activeScene = UnityEngine.SceneManagement.SceneManager.GetActiveScene();

        if (activeScene.name.Equals("MainScene"))
        {
            MonoSingletonBase<MainUIManager>.Instance.RankingViewOpen();
        }
        else if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name.Equals("GameScene"))
        {
            MonoSingletonBase<GameViewController>.Instance.RankingViewOpen();
        }
    }
}
