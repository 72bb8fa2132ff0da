/*
 * Drives a GameHost through text commands and checks the view text it returns, along with the
 * sprites and transforms on the game objects. At, Board and Turned are helpers that the solver
 * tests also use. At maps a turn button to click coordinates, and Board pulls the nine tile tokens
 * out of a view. Turned predicts the board after one block turn, so each test can compare the
 * expected board with the shown one after the tiles settle. Parallel runs are switched off for the
 * assembly, since the tests share PlayerPrefs and look up scene objects by name.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests
{
    // ターンボタン b の画面座標（640×480）
    public static string At(int b)
    {
        // Buttons form a 2×2 grid 96 pixels apart: b % 2 picks the column and b / 2 the row, with
        // y falling for the lower row, so button 3 gives "368 192".
        return (272 + b % 2 * 96) + " " + (288 - b / 2 * 96);
    }

    public static string[] Board(string theView)
    {
        // Keeps the first line of the view, drops its leading label token and returns the nine
        // "tile/rotation" tokens in board order, such as "3/1" for tile 3 turned once.
        return theView.Split('\n')[0].Split(' ', StringSplitOptions.RemoveEmptyEntries).Skip(1).Take(9).ToArray();
    }

    // JOBS.md の規則: q → q+1 → q+4 → q+3 → q、それぞれ時計回りに 1/4 回転
    public static string[] Turned(string[] theBoard, int b, int theDirection)
    {
        // q is the block's top-left cell on the 3×3 board: buttons 0, 1, 2 and 3 give cells 0, 1,
        // 3 and 4, and the cycle walks that block clockwise.
        int q = b / 2 * 3 + b % 2;
        int[] theCycle = { q, q + 1, q + 4, q + 3 };
        // Reading from theBoard while writing into a clone keeps the four moves from overwriting
        // each other, and the other five cells keep their tokens.
        var theResult = (string[])theBoard.Clone();
        for (int i = 0; i < 4; i++)
        {
            string[] theTile = theBoard[theCycle[i]].Split('/');
            // The tile at cycle step i moves to step i + theDirection, and its quarter-turn count
            // changes by theDirection modulo 4; with button 0 and direction 1, the tile in cell 0
            // lands in cell 1 and "2/3" becomes "2/0".
            theResult[theCycle[(i + theDirection + 4) % 4]] = theTile[0] + "/" + (int.Parse(theTile[1]) + theDirection + 4) % 4;
        }
        return theResult;
    }

    [Fact]
    public void StartCutsEverySpriteAndShufflesTheBoard()
    {
        GameMasterController theGame = new GameHost(false).itsGame;
        GameSpriteProvider theSprites = theGame.itsSpriteProvider;

        Assert.Same(theSprites.GetTitle(), GameObject.Find("Title").GetComponent<SpriteRenderer>().sprite);
        for (int i = 0; i < 9; i++)
        {
            Assert.Same(theSprites.GetTileNumber(i), theGame.itsTile[i].GetComponent<SpriteRenderer>().sprite);
            Assert.Same(theSprites.GetTileFrame(), theGame.itsTile[i].transform.Find("TileFrame").GetComponent<SpriteRenderer>().sprite);
        }
        Assert.Same(theSprites.GetTurnButton(), theGame.itsTurnButton[3].GetComponent<SpriteRenderer>().sprite);
        Assert.Same(theSprites.GetSolverGuide(), theGame.itsSolverGuide.GetComponent<SpriteRenderer>().sprite);
        Assert.Same(theSprites.GetResult(), theGame.itsResult.GetComponent<SpriteRenderer>().sprite);

        // A second, fresh host checks the starting shuffle: nine distinct tile digits, not in
        // solved order.
        string[] theBoard = Board(new GameHost(false).Show());
        Assert.Equal(9, theBoard.Select(theTile => theTile[0]).Distinct().Count());
        Assert.NotEqual("0/0 1/0 2/0 3/0 4/0 5/0 6/0 7/0 8/0", string.Join(" ", theBoard));
    }

    [Fact]
    public void ClicksTurnTheirBlockAndTheTilesSettle()
    {
        var theHost = new GameHost(false);
        string[] theBoard = Board(theHost.Command("move " + At(0)));
        Assert.Contains("cursor: hand | arrow at turn button 0\n", theHost.Show());

        // A left click turns clockwise, and each 0.3 s wait lets the tiles settle before the board
        // is read.
        theHost.Command("click " + At(0));
        theBoard = Turned(theBoard, 0, 1);
        Assert.Equal(theBoard, Board(theHost.Command("wait 0.3")));
        theHost.Command("click " + At(0));
        theBoard = Turned(theBoard, 0, 1);
        Assert.Equal(theBoard, Board(theHost.Command("wait 0.3")));
        theHost.Command("click " + At(3) + " right");
        theBoard = Turned(theBoard, 3, -1);
        Assert.Equal(theBoard, Board(theHost.Command("wait 0.3")));

        // Slot p sits at x = p % 3 - 1, y = 1 - p / 3 around the origin, and r clockwise quarter
        // turns show as z = (360 - 90r) % 360, so r = 1 gives 270 and r = 0 gives 0.
        for (int p = 0; p < 9; p++)
        {
            string[] theTile = theBoard[p].Split('/');
            Transform theTransform = theHost.itsGame.itsTile[int.Parse(theTile[0])].transform;
            Assert.Equal(new Vector3(p % 3 - 1, 1 - p / 3, 0), theTransform.position);
            Assert.Equal((360 - 90 * int.Parse(theTile[1])) % 360, theTransform.localEulerAngles.z);
        }

        // Holding the right button elsewhere and then moving onto a turn button mirrors the arrow,
        // and releasing the button restores it.
        theHost.Command("hold 100 100 right");
        Assert.Contains("arrow at turn button 1, mirrored", theHost.Command("move " + At(1)));
        Assert.DoesNotContain("mirrored", theHost.Command("release"));
    }

    [Fact]
    public void ClicksWhileTilesMoveOrAWindowIsOpenDoNothing()
    {
        var theHost = new GameHost(false);
        // Only the first of two quick clicks counts, because the second one lands while the tiles
        // still move.
        string[] theBoard = Turned(Board(theHost.Show()), 1, 1);
        theHost.Command("click " + At(1));
        theHost.Command("click " + At(2));
        Assert.Equal(theBoard, Board(theHost.Command("wait 0.5")));

        // With the help window open, a click leaves the cursor an arrow and turns nothing; after
        // the window closes, clicks turn blocks again.
        theHost.Command("press Help");
        Assert.Contains("cursor: arrow", theHost.Command("click " + At(1)));
        Assert.Equal(theBoard, Board(theHost.Command("wait 0.5")));

        theHost.Command("press HelpClose");
        theHost.Command("click " + At(1));
        Assert.Equal(Turned(theBoard, 1, 1), Board(theHost.Command("wait 0.5")));
    }

    [Fact]
    public void HelpShowsItsPagesAndCloses()
    {
        var theHost = new GameHost(false);
        string theView = theHost.Command("press Help");
        Assert.Contains("help window: \"How to play", theView);
        Assert.Contains("\" + sample image", theView);
        // The button of the page on show is marked (off).
        Assert.Contains("HelpPage0(off) HelpPage1 HelpPage2 HelpPage3 ", theView);

        theView = theHost.Command("press HelpPage3");
        Assert.Contains("help window: \"The settings", theView);
        Assert.DoesNotContain("sample image", theView);
        Assert.Contains("HelpPage0 HelpPage1 HelpPage2 HelpPage3(off) ", theView);

        Assert.DoesNotContain("help window", theHost.Command("press HelpClose"));
    }

    [Fact]
    public void TheVolumeSliderPlaysTheTestSoundAndTheSettingIsKept()
    {
        // Stores a volume of 800 before the host starts, so setting the slider to 300 is a real
        // change.
        PlayerPrefs.SetInt("AudioVolume", 800);
        var theHost = new GameHost(false);
        string theView = theHost.Command("set Volume 300");
        Assert.Contains("showing 30, test sound at", theView);
        Assert.Contains("sounds: test", theView);

        theView = theHost.Command("wait 1");
        Assert.Contains("volume: 0.030, slider 300 showing 30\n", theView);
        // A second host shows 300 rather than the stored 800, so the new value outlives the first
        // host.
        Assert.Contains("slider 300 showing 30\n", new GameHost(false).Show());
    }

    [Fact]
    public void TheWindowSizeSelectorResizesFitsAndLetterboxes()
    {
        var theHost = new GameHost(false);
        Assert.Contains("window: 640×480 | sizes: [640×480] 960×720 1280×960 Full Screen\n", theHost.Show());
        theHost.Command("set WindowSize 1");
        Assert.Contains("window: 960×720 | sizes: 640×480 [960×720] ", theHost.Command("wait 1"));

        // At 800×480 the 4:3 picture is 640 pixels wide, so it fills 640 / 800 = 0.80 of the width
        // with 0.10 on each side, and the odd size is listed with a star next to Fit and Reset.
        theHost.Command("resize 800 480");
        string theView = theHost.Command("wait 1");
        Assert.Contains("window: 800×480 | sizes: 640×480 960×720 1280×960 Full Screen [800×480*] | letterboxed to x 0.10 y 0.00 w 0.80 h 1.00", theView);
        Assert.Contains(" Fit Reset", theView);
        theHost.Command("press Fit");
        Assert.Contains("window: 640×480 | sizes: [640×480] ", theHost.Command("wait 1"));

        // Index 3 is Full Screen, reported here as 1440×1080; Reset then goes back to 640×480.
        theHost.Command("set WindowSize 3");
        Assert.Contains("window: 1440×1080 full screen | sizes: 640×480 960×720 1280×960 [Full Screen]", theHost.Command("wait 1"));
        theHost.Command("press Reset");
        Assert.Contains("window: 640×480 | sizes: [640×480] ", theHost.Command("wait 1"));
    }
}
