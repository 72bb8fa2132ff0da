/*
 * Keeps the puzzle as two nine-entry arrays indexed by board position and turns player input into
 * block turns. Start shuffles with random turns until the board is unsolved, then places the
 * tiles. CommandTurn changes the arrays at once and starts the tile animations; TurnSequence waits
 * for them, places the tiles exactly, refreshes the solver guide and checks for a win. Update
 * switches click handling off while a window is open and mirrors the turn buttons while the right
 * mouse button is held.
 */
using UnityEngine;
using System.Collections;

public class GameMasterController : MonoBehaviour
{
    public GameSpriteProvider itsSpriteProvider;
    public GameTileMotor[] itsTile = new GameTileMotor[9];
    public TurnButtonAction[] itsTurnButton = new TurnButtonAction[4];
    public SolverGuideMotor itsSolverGuide;
    public ResultAction itsResult;
    public HelpAction itsHelp;
    public SolverController itsSolverController;
    public MouseClickDispatcher itsMouseClickDispatcher;

    // 位置ごとのタイル番号と回転（時計回り 1/4 回転数）
    private readonly int[] itsTileAt = new int[9];
    private readonly int[] itsRotationAt = new int[9];

    private bool isMoving;
    private bool isWindowOpen;
    private bool isReverse;
    private bool isSolverReady;

    void Start()
    {
        for (int i = 0; i < 9; i++)
        {
            itsTile[i].GetComponent<SpriteRenderer>().sprite = itsSpriteProvider.GetTileNumber(i);
            itsTile[i].transform.Find("TileFrame").GetComponent<SpriteRenderer>().sprite = itsSpriteProvider.GetTileFrame();
            itsTile[i].SetUp(i);
            itsTileAt[i] = i;
        }

        for (int b = 0; b < 4; b++)
        {
            itsTurnButton[b].SetUp(this, b, itsSpriteProvider.GetTurnButton());
        }

        itsSolverGuide.SetUp(itsSpriteProvider.GetSolverGuide());
        itsSolverController.SetDelegate(OnSolverReady, SetWindowState);

        // シャッフル
        while (IsSolved())
        {
            // Forty random turns, each on a random block in either direction, since Range(0, 2) *
            // 2 - 1 gives -1 or 1. The outer loop repeats only if the turns happen to end on a
            // solved board.
            for (int i = 0; i < 40; i++)
            {
                TurnBlock(itsTileAt, itsRotationAt, Random.Range(0, 4), Random.Range(0, 2) * 2 - 1);
            }
        }
        SetTiles();

        itsMouseClickDispatcher.SetActive(true);
    }

    void Update()
    {
        SetWindowState();

        if (Input.GetMouseButton(1) != isReverse)
        {
            isReverse = !isReverse;
            foreach (TurnButtonAction theButton in itsTurnButton)
            {
                theButton.SetReverse(isReverse);
            }
        }
    }

    private void SetWindowState()
    {
        bool theOpen = itsHelp.RefBusy() || itsSolverController.gameObject.activeSelf;
        if (theOpen != isWindowOpen)
        {
            isWindowOpen = theOpen;
            itsMouseClickDispatcher.SetActive(!theOpen);
        }
    }

    public void CommandTurn(int theButtonId, int theButton)
    {
        // Refused during an animation or while a window is open, because the arrays are updated
        // before the tiles arrive.
        if (isMoving || isWindowOpen)
        {
            return;
        }

        // A button value divisible by 10 turns clockwise and any other value turns
        // counterclockwise, so 0 gives 1 and 1 gives -1.
        TurnBlock(itsTileAt, itsRotationAt, theButtonId, theButton % 10 == 0 ? 1 : -1);

        for (int i = 0; i < 9; i++)
        {
            itsTile[itsTileAt[i]].MoveAnimation(i, itsRotationAt[i], 0.25f);
        }

        StartCoroutine("TurnSequence");
    }

    IEnumerator TurnSequence()
    {
        isMoving = true;

        do
        {
            // Yields at least once before checking, so tiles given MoveAnimation this frame are
            // tested on a later frame. SetTiles then places every tile from the arrays.
            yield return null;
        }
        while (System.Array.Exists(itsTile, theTile => theTile.RefBusy()));

        SetTiles();
        SetGuide();
        isMoving = false;

        if (IsSolved())
        {
            itsResult.ShowResult();
        }
    }

    // theDirection: 1 時計回り、-1 反時計回り
    public static void TurnBlock(int[] theTileAt, int[] theRotationAt, int theButtonId, int theDirection)
    {
        // Maps buttons 0 to 3 to the top-left cell of their 2×2 block (0, 1, 3, 4), and the block
        // lists its cells clockwise. Direction 1 therefore moves each tile one step clockwise and
        // adds a quarter turn: button 1 clockwise moves the tile at 1 to 2, 2 to 5, 5 to 4 and 4
        // to 1. Adding 4 keeps the index and the rotation non-negative for -1.
        int theCorner = theButtonId / 2 * 3 + theButtonId % 2;
        int[] theBlock = { theCorner, theCorner + 1, theCorner + 4, theCorner + 3 };
        int[] theTile = System.Array.ConvertAll(theBlock, thePosition => theTileAt[thePosition]);
        int[] theRotation = System.Array.ConvertAll(theBlock, thePosition => theRotationAt[thePosition]);

        for (int i = 0; i < 4; i++)
        {
            int theTo = theBlock[(i + theDirection + 4) % 4];
            theTileAt[theTo] = theTile[i];
            theRotationAt[theTo] = (theRotation[i] + theDirection + 4) % 4;
        }
    }

    private bool IsSolved()
    {
        for (int i = 0; i < 9; i++)
        {
            if (itsTileAt[i] != i || itsRotationAt[i] != 0)
            {
                return false;
            }
        }
        return true;
    }

    private void SetTiles()
    {
        for (int i = 0; i < 9; i++)
        {
            itsTile[itsTileAt[i]].MovePosition(i, itsRotationAt[i]);
        }
    }

    private void SetGuide()
    {
        if (isSolverReady)
        {
            int theTileKey = 0;
            int theRotationKey = 0;
            for (int i = 0; i < 9; i++)
            {
                // Packs the board into nine decimal digits with position 0 first, so the solved
                // board gives tile key 12345678 and rotation key 0.
                theTileKey = theTileKey * 10 + itsTileAt[i];
                theRotationKey = theRotationKey * 10 + itsRotationAt[i];
            }

            var (thePathSize, theBranchMask) = itsSolverController.FindPath(theTileKey, theRotationKey);
            int theStatus = -1;
            if (0 < thePathSize)
            {
                // The status is the index of the lowest set bit of the mask; a path size of 0
                // leaves it at -1.
                for (theStatus = 0; (theBranchMask & (1 << theStatus)) == 0; theStatus++)
                {
                }
            }
            itsSolverGuide.SetStatus(theStatus);
        }
    }

    private void OnSolverReady()
    {
        isSolverReady = true;
        SetGuide();
    }
}
