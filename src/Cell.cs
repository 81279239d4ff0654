/*
 * Drives one square of a number board: it holds the square's value and grid position, draws its
 * skin, number label and idle face animation, and turns clicks into calls on a board manager.
 * isReplayMode picks which singleton every step talks to, BoardCellManager for live play with
 * items and rank-mode saving or ReplayCellManager for replays, and most methods branch on it.
 * ResetCell is the central state change: a positive value shows the number and hides the face,
 * while zero hides the number and starts a random face. A move plays a position tween with a tail
 * effect, and when it ends the cell is emptied, snapped back to its grid slot and the manager's
 * move count is lowered. Item faces finish through a timed coroutine that rewrites the value.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Firebase.Database;

[System.Serializable]
public class Cell : MonoBehaviour
{
    #region Attributes

    #region Control Btns
    public UIButton mainBtn;
    public UISprite mainSpr;
    public UILabel numLabel;
    public UILabel expectNumLabel;
    public UISprite coverCellSpr;

    /// <summary>
    /// number 0 marks an empty cell that shows a face; a positive number is shown on numLabel
    /// instead.
    /// </summary>
    public int number, expectNumber;
    /// <summary>
    /// Grid indices into the manager's arrayCell; MoveCellTweenPosition reads the slot at these
    /// indices to know where to return the cell.
    /// </summary>
    public int positionX, positionY;

    public GameObject CellObj;
    private Transform cellTransform;
    #endregion

    #region Tweens
    public TweenPosition cellTP;
    public TweenScale cellTS;
    public TweenRotation cellTR;
    public TweenScale moveCellTS;
    public TweenScale cellLabelTS;
    #endregion

    #region effects
    public ParticleSystem explodeEff;
    public ParticleSystem tailEff;
    public ParticleSystem magicStickEff1;
    public ParticleSystem magicStickEff2;
    #endregion

    #region Sprites
    public UI2DSpriteAnimation faceUI2dSprAni;
    public UI2DSprite faceUISpr;
    /// <summary>
    /// Indexed by face value in SetCellFaceAni, so it needs entries for faces 0 to 8 from
    /// RandomFaceAni and for 10, 11 and CellState.BACK from items.
    /// </summary>
    public AnimationSprite[] faceSprite;
    #endregion

    /// <summary>
    /// Set from SetCellFaceAni's resetVal and written back by ItemAniResult only for the
    /// CellState.BACK face; every SetCellFaceAni call overwrites it, 0 when the argument is left
    /// out.
    /// </summary>
    private int backupVal;
    /// <summary>
    /// Read in Awake and OnEnable, so it has to be set before the object wakes.
    /// </summary>
    public bool isReplayMode;
    #region CellFaceAniTime
    /// <summary>
    /// checkTime counts idle seconds while the face animation is stopped; curAniVal stays -1 until
    /// a face is first chosen.
    /// </summary>
    private float checkTime;
    private int curAniVal = -1;
    #endregion

    /// <summary>
    /// Tail effect offsets from the cell centre; MoveCellTweenPosition puts the tail on the side
    /// the move starts from, e.g. M_RIGHTTOLEFT places it at X 75.5 turned -90 degrees.
    /// </summary>
    private float tailEffPosX = 75.5f, tailEffPosY = 85.5f;
    private float tailEffRotationZ = 90f;

    /// <summary>
    /// Skin index taken from the replay manager or the user data; it names the "skin_N" sprites and
    /// picks the label colour.
    /// </summary>
    private int nUseSkinNum;
    /// <summary>
    /// Random idle gap of 2.0 to 5.5 seconds, redrawn on each SetCellFaceAni call; Update replays
    /// the face once checkTime passes it.
    /// </summary>
    private float intervalTime = 0f;
    #endregion

    private int[] sprLengthArr =
        {
        32, 34, 34, 30, 36, 30, 30, 36, 36, 16, 20
    };

    private void OnEnable()
    {
        // Each enable in replay mode re-reads the replay skin and reapplies it, not only the first
        // wake.
        if (isReplayMode)
        {
            nUseSkinNum = ReplayCellManager.Instance.selectSkinNum;
            InitCellType();
        }
    }

    private void Awake()
    {
        if (isReplayMode)
        {
            nUseSkinNum = ReplayCellManager.Instance.selectSkinNum;
            InitCellType();
        }
        else
        {
            nUseSkinNum = FirebaseManager.Instance.mUserData.userInUseSkin;
        }

        // NGUI tweens play while enabled, so the move and label tweens stay off until a move or a
        // scaled reset starts them.
        cellTP.enabled = false;
        cellLabelTS.enabled = false;

        // A white default colour leaves the skin sprite untinted.
        GetComponentInChildren<UIButton>().defaultColor = Color.white;

        InitCellType();
    }

    // Use this for initialization
    private void Start()
    {
    }

    private void Update()
    {
        // No value equals both 10 and 11, so this test holds for any curAniVal and a numbered cell
        // always returns here; the idle face loop below only runs for empty cells.
        if (number > 0)
        {
            if (curAniVal != CellState.BACK || curAniVal != 10 || curAniVal != 11)
            {
                return;
            }
        }

        // While the face is stopped, idle time builds up; past intervalTime the current face
        // restarts, which draws a new interval, and the cell does a small scale bounce. While it
        // plays the timer stays at zero.
        if (!faceUI2dSprAni.isPlaying)
        {
            checkTime += Time.deltaTime;
            if (checkTime > intervalTime)
            {
                SetCellFaceAni(curAniVal, 0);
                CellMovement();
            }
        }
        else
        {
            checkTime = 0f;
        }
    }

    #region init && reset.
    public void OpenCell()
    {
        // A random start delay of 0.25 to 1.05 seconds makes cells pop in at different moments as
        // they scale from 0 to 1.
        float delayTime = Random.Range(0.25f, 1.05f);

        cellTS.ResetToBeginning();

        cellTS.from = new Vector3(0f, 0f, 0f);
        cellTS.to = new Vector3(1f, 1f, 1f);
        cellTS.delay = delayTime;
        cellTS.enabled = true;
        // The finish hook is a method name string, so it must match OpenCellFinish exactly.
        cellTS.callWhenFinished = "OpenCellFinish";
        this.gameObject.SetActive(true);
    }

    private void OpenCellFinish()
    {
        cellTS.enabled = false;
    }
    #endregion

    /// <summary>
    /// Takes over _ex, which must not be null: any previous effect object is destroyed, the new one
    /// is set to play once and only on demand, and it is parented at the cell centre with unit
    /// scale.
    /// </summary>
    public void SetExplodeEffect(ParticleSystem _ex)
    {
        if (explodeEff != null)
            Destroy(explodeEff.gameObject);
        explodeEff = _ex;
        ParticleSystem.MainModule _exMainModule = explodeEff.main;

        _exMainModule.loop = false;
        _exMainModule.playOnAwake = false;

        explodeEff.name = "explodeEff";
        explodeEff.gameObject.transform.parent = this.gameObject.transform;

        explodeEff.gameObject.transform.localPosition = new Vector3(0f, 0f, 0f);
        explodeEff.gameObject.transform.localScale = new Vector3(1f, 1f, 1f);
    }

    /// <summary>
    /// Same handover as SetExplodeEffect, for the tail shown during moves.
    /// </summary>
    public void SetTailEffect(ParticleSystem _t)
    {
        if (tailEff != null)
            Destroy(tailEff.gameObject);
        tailEff = _t;
        ParticleSystem.MainModule _tailMainModule = tailEff.main;

        _tailMainModule.loop = false;
        _tailMainModule.playOnAwake = false;

        tailEff.name = "tailEff";
        tailEff.gameObject.transform.parent = this.gameObject.transform;

        tailEff.gameObject.transform.localPosition = new Vector3(0f, 0f, 0f);
        tailEff.gameObject.transform.localScale = new Vector3(1f, 1f, 1f);
    }

    public void InitCellType()
    {
        // In replay the cover sprite is hidden and not reskinned; the main sprite and all four
        // button states always take the skin sprite.
        if (isReplayMode)
        {

            nUseSkinNum = ReplayCellManager.Instance.selectSkinNum;
            coverCellSpr.gameObject.SetActive(false);
        }
        else
        {
            nUseSkinNum = FirebaseManager.Instance.mUserData.userInUseSkin;
        }

        mainSpr.spriteName = "skin_" + nUseSkinNum;

        if (!isReplayMode)
        {
            coverCellSpr.spriteName = "skin_" + nUseSkinNum;
        }

        mainBtn.normalSprite = "skin_" + nUseSkinNum;
        mainBtn.hoverSprite = "skin_" + nUseSkinNum;
        mainBtn.pressedSprite = "skin_" + nUseSkinNum;
        mainBtn.disabledSprite = "skin_" + nUseSkinNum;

        string color_s = null;
        // Skins 0 to 14 each have a label colour; any other nUseSkinNum leaves color_s null and
        // HexToColor then fails on it.
        switch (nUseSkinNum)
        {
            case 0:
                color_s = "000000";
                break;
            case 1:
                color_s = "475992";
                break;
            case 2:
                color_s = "50abf1";
                break;
            case 3:
                color_s = "3c9991";
                break;
            case 4:
                color_s = "993c54";
                break;
            case 5:
                color_s = "828282";
                break;
            case 6:
                color_s = "221a0e";
                break;
            case 7:
                color_s = "211911";
                break;
            case 8:
                color_s = "5c0f04";
                break;
            case 9:
                color_s = "ff1013";
                break;
            case 10:
                color_s = "67000f";
                break;
            case 11:
                color_s = "228711";
                break;
            case 12:
                color_s = "9d7e5a";
                break;
            case 13:
                color_s = "986f00";
                break;
            case 14:
                color_s = "965a9d";
                break;
        }

        numLabel.color = HexToColor(color_s);
    }

    /// <summary>
    /// Expects six hex digits RRGGBB, each pair parsed as one byte with full alpha; e.g. "ff8000"
    /// gives 255, 128, 0. Fewer than six characters throws.
    /// </summary>
    private Color HexToColor(string hex)
    {
        byte r = byte.Parse(hex.Substring(0, 2), System.Globalization.NumberStyles.HexNumber);
        byte g = byte.Parse(hex.Substring(2, 2), System.Globalization.NumberStyles.HexNumber);
        byte b = byte.Parse(hex.Substring(4, 2), System.Globalization.NumberStyles.HexNumber);
        return new Color32(r, g, b, 255);
    }

    public void NumlabelResetPosition()
    {
        // Moves the label onto CellObj's local position.
        numLabel.transform.localPosition = CellObj.transform.localPosition;
    }

    public void RandomFaceAni()
    {
        // BasePercent is 0 to 99, so values under 60 give face 0 in 60 percent of calls.
        int BasePercent = Random.Range(0, 100);

        int randomVal;

        if (BasePercent < 60)
        {
            curAniVal = 0;
        }
        else
        {
            // randomVal is 0 to 39 in eight bands of five, so faces 1 to 8 each get 5 percent
            // overall; e.g. 17 falls in 15 to 19 and gives face 4.
            randomVal = Random.Range(0, 40);
            if (randomVal < 5)
            {
                curAniVal = 1;
            }
            else if (randomVal >= 5 && randomVal < 10)
            {
                curAniVal = 2;
            }
            else if (randomVal >= 10 && randomVal < 15)
            {
                curAniVal = 3;
            }
            else if (randomVal >= 15 && randomVal < 20)
            {
                curAniVal = 4;
            }
            else if (randomVal >= 20 && randomVal < 25)
            {
                curAniVal = 5;
            }
            else if (randomVal >= 25 && randomVal < 30)
            {
                curAniVal = 6;
            }
            else if (randomVal >= 30 && randomVal < 35)
            {
                curAniVal = 7;
            }
            else if (randomVal >= 35 && randomVal < 40)
            {
                curAniVal = 8;
            }
        }
        float _time = Random.Range(0.5f, 2.0f);

        SetCellFaceAni(curAniVal, 0);
    }

    public void SetCellFaceAni(int _faceInt, int resetVal = 0)
    {
        backupVal = resetVal;

        curAniVal = _faceInt;
        // Face 11 is drawn offset to 125, 125 at 0.7 scale; every other face sits at 0, 18.5 at
        // full scale.
        if (_faceInt == 11)
        {
            faceUI2dSprAni.gameObject.transform.localPosition = new Vector3(125f, 125f, 0f);
            faceUI2dSprAni.gameObject.transform.localScale = new Vector3(.7f, .7f, .7f);
        }
        else
        {
            faceUI2dSprAni.gameObject.transform.localPosition = new Vector3(0f, 18.5f, 0f);
            faceUI2dSprAni.gameObject.transform.localScale = new Vector3(1f, 1f, 1f);
        }

        // Object, sprite and animator are each switched on if off, since ResetCell hides the face
        // object for numbered cells.
        if (!faceUI2dSprAni.gameObject.activeSelf)
        {
            NGUITools.SetActive(faceUI2dSprAni.gameObject, true);
        }

        if (!faceUISpr.enabled)
        {
            faceUISpr.enabled = true;
        }

        if (!faceUI2dSprAni.enabled)
        {
            faceUI2dSprAni.enabled = true;
        }

        // Pausing before swapping frames, then Play followed by ResetToBeginning, makes the new
        // face start from its first frame.
        faceUI2dSprAni.Pause();

        intervalTime = Random.Range(2.0f, 5.5f);
        // The first frame shows at once and MakePixelPerfect sizes the sprite to it.
        faceUISpr.sprite2D = this.faceSprite[_faceInt].sprArr[0];
        faceUISpr.MakePixelPerfect();
        faceUI2dSprAni.frames = this.faceSprite[_faceInt].sprArr;
        faceUI2dSprAni.Play();
        faceUI2dSprAni.ResetToBeginning();

        if (curAniVal == CellState.BACK || curAniVal == 10 || curAniVal == 11)
        {
            // The frame count sets the wait in ItemAniResult at 0.071 seconds per frame, e.g. 20
            // frames gives 1.42 seconds.
            StartCoroutine(ItemAniResult(faceSprite[_faceInt].sprArr.Length));
        }
    }

    public void CellMovement()
    {
        // One-shot bounce from 0.75, 0.8 up to 0.8, 0.85; MovementEnd then snaps the scale back to
        // the start and stops the tween.
        moveCellTS.ResetToBeginning();
        moveCellTS.from = new Vector3(0.75f, 0.8f, 1f);
        moveCellTS.to = new Vector3(0.8f, 0.85f, 1f);
        moveCellTS.style = UITweener.Style.Once;
        moveCellTS.AddOnFinished(MovementEnd);
        moveCellTS.enabled = true;
    }

    private void MovementEnd()
    {
        moveCellTS.gameObject.transform.localScale = new Vector3(0.75f, 0.8f, 1f);
        moveCellTS.enabled = false;
    }

    IEnumerator ItemAniResult(int val)
    {
        yield return new WaitForSeconds(0.071f * val);
        // curAniVal is read after the wait, so the outcome follows whatever face is current then,
        // not the one that started the coroutine.
        if (curAniVal == CellState.BACK)
        {
            Debug.Log("==9=============================================");
            // CellState.BACK restores the value saved as backupVal.
            ResetCell(backupVal, false);
            if (!isReplayMode)
            {
                BoardCellManager.Instance.mUIManager.ScoreUpdate(BoardCellManager.Instance.GetAllNumber());
            }
            
            if (!BoardCellManager.isRankMode && !isReplayMode)
            {
                ItemManager.Instance.isUseItem = false;
            }
        }

        else if (curAniVal == 10)
        {
            Debug.Log("==10=============================================");
            // Face 10 doubles the value, e.g. 8 becomes 16, and outside rank and replay also
            // resets the cover cell and clears the item flag.
            ResetCell(number * 2, false);
            if (!isReplayMode)
            {
                BoardCellManager.Instance.mUIManager.ScoreUpdate(BoardCellManager.Instance.GetAllNumber());
            }

            if (!BoardCellManager.isRankMode && !isReplayMode)
            {
                BoardCellManager.Instance.InitCoverCell();
                ItemManager.Instance.isUseItem = false;
            }
        }

        else if (curAniVal == 11)
        {
            Debug.Log("==11=============================================");
            // Face 11 empties the cell, which via ResetCell starts a fresh random face.
            ResetCell(0, false);
            if (!isReplayMode)
            {
                BoardCellManager.Instance.mUIManager.ScoreUpdate(BoardCellManager.Instance.GetAllNumber());
            }

            if (!BoardCellManager.isRankMode && !isReplayMode)
            {
                BoardCellManager.Instance.InitCoverCell();
                ItemManager.Instance.isUseItem = false;
                Debug.Log("ItemManager.Instance.isUseItem : " + ItemManager.Instance.isUseItem);
            }
        }
    }
    #region Cell와 Border간 위치변화
    public void CellClick()
    {
        // Clicks are ignored while the active manager reports a move in progress.
        if (!isReplayMode)
        {
            if (BoardCellManager.Instance.isMove)
            {
                return;
            }
        }
        else
        {
            if (ReplayCellManager.Instance.isMove)
            {
                return;
            }
        }

        // Clicking an empty cell makes it 2: combo state restarts with this cell as origin, a held
        // item is dropped, the board is copied with isBack set, and in live play score and counter
        // update before rank mode saves the play.
        if (number == 0)
        {
            if (!isReplayMode)
            {
                if (BoardCellManager.Instance.isOver)
                {
                    BoardCellManager.Instance.GameOver();
                }
                BoardCellManager.Instance.CellComboReset();
                BoardCellManager.Instance.comboPosX = positionX;
                BoardCellManager.Instance.comboPosY = positionY;
                BoardCellManager.Instance.isCombo = true;

                if (!BoardCellManager.isRankMode)
                {
                    if (ItemManager.Instance.isUseItem)
                    {
                        ItemManager.Instance.isUseItem = false;
                        ItemManager.Instance.ResetRingSpr();
                    }
                }

                BoardCellManager.Instance.CopyArrayCell();
                BoardCellManager.Instance.isBack = true;
                ResetCell(2, false);
                BoardCellManager.Instance.mUIManager.ScoreUpdate(BoardCellManager.Instance.GetAllNumber());
                BoardCellManager.Instance.mUIManager.CountPlusUpdate();

                if (BoardCellManager.isRankMode)
                {
                    BoardCellManager.Instance.PlayInfoJsonSave(this, false);
                }
            }
            else
            {
                ReplayCellManager.Instance.CellComboReset();
                ReplayCellManager.Instance.comboPosX = positionX;
                ReplayCellManager.Instance.comboPosY = positionY;
                ReplayCellManager.Instance.isCombo = true;
                ReplayCellManager.Instance.CopyArrayCell();
                ReplayCellManager.Instance.isBack = true;
                ResetCell(2, false);
                // Replay does the same steps without score, items or saving, and ends with
                // CheckExpect.
                ReplayCellManager.Instance.CheckExpect();
            }
        }
        else if (number > 0)
        {
            if (!isReplayMode) // 게임모드
            {
                if (BoardCellManager.Instance.isOver)
                {
                    BoardCellManager.Instance.GameOver();
                }

                if (!BoardCellManager.isRankMode)
                {
                    // An armed item replaces the normal merge: the label hides, the item's face
                    // runs and consumes one item, and ItemAniResult later writes the new value.
                    // Any other item type skips the face but is still counted and disarmed.
                    if (ItemManager.Instance.isUseItem)
                    {
                        BoardCellManager.Instance.CellComboReset();
                        NGUITools.SetActive(numLabel.gameObject, false);
                        switch (BoardCellManager.Instance.selectItemType)
                        {

                            case ItemType.MULTIPLY2:
                                SoundManager.Instance.Multiply2ItemSound();
                                StartCoroutine(MagicStickEff());
                                StartCoroutine(FirebaseManager.Instance.ConsumeItem("magicstick"));
                                curAniVal = 10;
                                SetCellFaceAni(curAniVal, 0);
                                break;
                            case ItemType.REMOVEONE:
                                SoundManager.Instance.HammerItemSound();
                                StartCoroutine(FirebaseManager.Instance.ConsumeItem("hammer"));
                                Debug.Log("REMOVEONE");
                                curAniVal = 11;
                                SetCellFaceAni(curAniVal, 0);
                                break;
                        }
                        ItemManager.Instance.isUseItem = false;
                        BoardCellManager.Instance.usedItemCnt++;
                        ItemManager.Instance.ResetRingSpr();
                    }
                    else
                    {
                        // The combo origin is taken only when no combo is running, so a chain
                        // keeps its first clicked position; FindNumber then works from this cell's
                        // position and value.
                        if (BoardCellManager.Instance.comboCnt == 0)
                        {
                            BoardCellManager.Instance.comboPosX = positionX;
                            BoardCellManager.Instance.comboPosY = positionY;
                            BoardCellManager.Instance.isCombo = true;
                        }
                        BoardCellManager.Instance.FindNumber(positionX, positionY, number);
                    }
                    // After either path the expected numbers are refreshed and the board is copied
                    // with isBack set.
                    BoardCellManager.Instance.SetExpectNumber();
                    BoardCellManager.Instance.CopyArrayCell();
                    BoardCellManager.Instance.isBack = true;

                    if (BoardCellManager.isRankMode)
                    {
                        BoardCellManager.Instance.PlayInfoJsonSave(this, false);
                    }
                }
                else
                {
                    // Rank mode has no items, so it goes straight to the merge path and then saves
                    // the play.
                    if (BoardCellManager.Instance.comboCnt == 0)
                    {
                        Debug.Log("reset");
                        BoardCellManager.Instance.comboPosX = positionX;
                        BoardCellManager.Instance.comboPosY = positionY;
                        BoardCellManager.Instance.isCombo = true;
                    }
                    BoardCellManager.Instance.FindNumber(positionX, positionY, number);
                    BoardCellManager.Instance.SetExpectNumber();
                    BoardCellManager.Instance.CopyArrayCell();
                    BoardCellManager.Instance.isBack = true;

                    if (BoardCellManager.isRankMode)
                    {
                        BoardCellManager.Instance.PlayInfoJsonSave(this, false);
                    }
                }
            }
            else
            {
                // Replay follows the same merge path against ReplayCellManager, with CheckExpect
                // for the expected numbers.
                if (ReplayCellManager.Instance.comboCnt == 0)
                {
                    ReplayCellManager.Instance.comboPosX = positionX;
                    ReplayCellManager.Instance.comboPosY = positionY;
                    ReplayCellManager.Instance.isCombo = true;
                }
                ReplayCellManager.Instance.FindNumber(positionX, positionY, number);
                ReplayCellManager.Instance.CheckExpect();
                ReplayCellManager.Instance.CopyArrayCell();
                ReplayCellManager.Instance.isBack = true;
            }
        }
    }
    #endregion

    public void ScaleSizeEnd()
    {
        // Snaps the open-scale tween's object to unit scale and stops the tween.
        cellTS.gameObject.transform.localScale = new Vector3(1f, 1f, 1f);
        cellTS.enabled = false;
    }

    public void ResetCell(int val, bool _isScale = false)
    {
        // The value is stored first; a positive one shows the label, zero shows a face, and a
        // negative one only changes number.
        number = val;
        if (number > 0)
        {
            float scaleCoffi, sizeCoffi;
            scaleCoffi = 1.5f;
            sizeCoffi = 1.5f;

            numLabel.text = val.ToString();
            // With _isScale the label pops from 1.5 times size down to 1 over 0.25 seconds.
            if (_isScale)
            {
                cellLabelTS.from = new Vector3(scaleCoffi, sizeCoffi, 1f);
                cellLabelTS.to = new Vector3(1f, 1f, 1f);
                cellLabelTS.duration = 0.25f;
                cellLabelTS.AddOnFinished(OnFinishTS);
                cellLabelTS.PlayForward();
            }


            NGUITools.SetActive(faceUI2dSprAni.gameObject, false);
            NGUITools.SetActive(numLabel.gameObject, true);
            if (isReplayMode)
            {
                // Replay shows the score as the board total plus the manager's comboValue.
                ReplayCellManager.Instance.scoreLabel.text = string.Format("SCORE : {0}", ReplayCellManager.Instance.GetAllNumber() + ReplayCellManager.Instance.comboValue);
            }
        }
        else if (number == 0)
        {
            numLabel.text = val.ToString();
            NGUITools.SetActive(numLabel.gameObject, false);

            RandomFaceAni();
            if (isReplayMode)
            {
                ReplayCellManager.Instance.scoreLabel.text = string.Format("SCORE : {0}", ReplayCellManager.Instance.GetAllNumber() + ReplayCellManager.Instance.comboValue);
            }
        }
        if (!isReplayMode)
        {
            // Live play recomputes expected numbers after every reset, whatever the value.
            BoardCellManager.Instance.SetExpectNumber();
        }
    }

    public void MoveCellTweenPosition(Transform _tf, MoveCellType mCellType)
    {
        SoundManager.Instance.CellMoveSoundOn();
        // Each direction sets the tail's side and angle and raises the sprite and label depths
        // above the resting 3 and 4, so the moving cell draws over the others.
        switch (mCellType)
        {
            case MoveCellType.M_TOPTOBOTTOM:
                tailEff.gameObject.transform.localPosition =
                    new Vector3(0f, tailEffPosY, 0f);
                tailEff.gameObject.transform.localRotation = Quaternion.Euler(0, 0, 0f);
                mainSpr.depth = 11;
                numLabel.depth = 12;
                break;
            case MoveCellType.M_RIGHTTOLEFT:
                tailEff.gameObject.transform.localPosition =
                    new Vector3(tailEffPosX, 0f, 0f);
                tailEff.gameObject.transform.localRotation = Quaternion.Euler(0, 0, -tailEffRotationZ);
                mainSpr.depth = 13;
                numLabel.depth = 14;
                break;
            case MoveCellType.M_BOTTOMTOTOP:
                tailEff.gameObject.transform.localPosition =
                    new Vector3(0f, -tailEffPosY, 0f);
                tailEff.gameObject.transform.localRotation = Quaternion.Euler(0, 0, 0f);
                mainSpr.depth = 15;
                numLabel.depth = 16;
                break;
            case MoveCellType.M_LEFTTORIGHT:
                tailEff.gameObject.transform.localPosition =
                    new Vector3(-tailEffPosX, 0f, 0f);
                tailEff.gameObject.transform.localRotation = Quaternion.Euler(0, 0, -tailEffRotationZ);
                mainSpr.depth = 15;
                numLabel.depth = 16;
                break;
        }
        NGUITools.SetActive(tailEff.gameObject, true);
        tailEff.Play();

        if (!isReplayMode)
        {
            // Records this cell's own grid slot so OnFinishTP can return the cell there after the
            // tween.
            cellTransform = BoardCellManager.Instance.arrayCell
                [positionX, positionY].transform;
        }
        else
        {
            cellTransform = ReplayCellManager.Instance.arrayCell
                [positionX, positionY].transform;
        }

        expectNumLabel.gameObject.SetActive(false);

        if (!isReplayMode)
        {
            // Setting isMove blocks CellClick until the manager clears it.
            BoardCellManager.Instance.isMove = true;
        }
        else
        {
            ReplayCellManager.Instance.isMove = true;
        }

        // The tween runs from this cell's local position to _tf's local position.
        cellTP.from = new Vector3(this.transform.localPosition.x,
                this.transform.localPosition.y, this.transform.localPosition.z);
        cellTP.to = new Vector3(_tf.transform.localPosition.x,
            _tf.transform.localPosition.y, _tf.transform.localPosition.z);

        // Live moves take 0.25 seconds; replay moves take 0.125, or 0.05 while the replay
        // manager's isPress is set.
        if (isReplayMode)
        {
            if (ReplayCellManager.Instance.isPress)
            {
                cellTP.duration = 0.05f;
            }
            else
            {
                cellTP.duration = 0.125f;
            }
        }
        else
        {
            cellTP.duration = 0.25f;
        }
        cellTP.AddOnFinished(OnFinishTP);
        cellTP.PlayForward();
    }

    #region Effects

    IEnumerator MagicStickEff()
    {

        // Both wand effects are cleared, played for 2.5 seconds, then stopped and hidden.
        NGUITools.SetActive(magicStickEff1.gameObject, true);
        NGUITools.SetActive(magicStickEff2.gameObject, true);

        magicStickEff1.Clear();
        magicStickEff2.Clear();

        magicStickEff1.Play();
        magicStickEff2.Play();
        yield return new WaitForSeconds(2.5f);
        magicStickEff1.Stop();
        magicStickEff2.Stop();

        NGUITools.SetActive(magicStickEff1.gameObject, false);
        NGUITools.SetActive(magicStickEff2.gameObject, false);
    }

    /// <summary>
    /// Public coroutine, so a caller must run it with StartCoroutine; the effect stays visible for
    /// 3.5 seconds.
    /// </summary>
    public IEnumerator ExplodeEff()
    {
        SoundManager.Instance.CellExplodeSound();
        NGUITools.SetActive(explodeEff.gameObject, true);
        explodeEff.Play();

        yield return new WaitForSeconds(3.5f);
        explodeEff.Stop();

        NGUITools.SetActive(explodeEff.gameObject, false);
    }
    #endregion

    private void OnFinishTP()
    {
        // The moved cell ends empty: tail off, resting depths back, expect label shown again and
        // value reset to 0.
        tailEff.Stop();
        NGUITools.SetActive(tailEff.gameObject, false);

        mainSpr.depth = 3;
        numLabel.depth = 4;

        expectNumLabel.gameObject.SetActive(true);
        ResetCell(0);

        cellTP.ResetToBeginning();
        // The tween object is snapped back to the slot saved in MoveCellTweenPosition before the
        // manager lowers its move count.
        cellTP.transform.localPosition = cellTransform.localPosition;

        if (!isReplayMode)
        {
            BoardCellManager.Instance.MoveCountMinus();
        }
        else
        {
            ReplayCellManager.Instance.MoveCountMinus();
            Debug.Log("Cell???");
        }


    }

    #region ScaleLoop
    private void OnFinishTS()
    {
    }
    #endregion
}
