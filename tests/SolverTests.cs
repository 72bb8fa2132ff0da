/*
 * Runs the solver through the game's solver window and checks its progress view, the paths
 * FindPath returns and the guide that follows them. SolvedGame solves one game up front and keeps
 * every view it sees along the way. SolverTests shares that object through a class fixture, so the
 * solve runs once for all three of its tests. A board state is keyed as the nine tile digits read
 * as one integer, with the rotations keyed the same way. SolverWindowTests uses its own host to
 * cancel a run and to start one in the background.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using Xunit;

public class SolvedGame
{
    public readonly GameHost itsHost = new GameHost(false);
    public readonly List<string> itsViews = new List<string>();

    public SolvedGame()
    {
        // Views are kept in order: [0] after opening the window, [1] after starting, then one view
        // per poll.
        itsViews.Add(itsHost.Command("press Solver"));
        itsViews.Add(itsHost.Command("press SolverStart"));
        var theWatch = Stopwatch.StartNew();
        // Polls with short game waits until the window closes itself or five minutes pass.
        while (itsViews.Last().Contains("solver window") && theWatch.Elapsed.TotalMinutes < 5)
        {
            Thread.Sleep(100);
            itsViews.Add(itsHost.Command("wait 0.01"));
        }
        // Reopening shows the finished window and the 5 s wait closes it again, so [^3] is the
        // last poll, [^2] the reopened window and [^1] the closed one.
        itsViews.Add(itsHost.Command("press Solver"));
        itsViews.Add(itsHost.Command("wait 5"));
    }
}

public class SolverTests : IClassFixture<SolvedGame>
{
    private readonly GameHost itsHost;
    private readonly List<string> itsViews;

    public SolverTests(SolvedGame theGame)
    {
        itsHost = theGame.itsHost;
        itsViews = theGame.itsViews;
    }

    private static int Key(int[] theDigits)
    {
        // Leading zeros drop out: the solved tiles 0 to 8 give 12345678, and all-zero rotations
        // give 0.
        return int.Parse(string.Concat(theDigits));
    }

    [Fact]
    public void StartInTheForegroundShowsItsProgressAndTheTimeTaken()
    {
        Assert.Contains("solver window: \"The solver works out", itsViews[0]);
        Assert.Contains("solver window: \"The solver is working...\" progress 0%, snail at -50", itsViews[1]);
        Assert.Contains(itsViews, theView => Regex.IsMatch(theView, "progress [1-9][0-9]?%, snail at -?[0-9]"));
        // The poll that saw the window close also played the solver sound.
        Assert.DoesNotContain("solver window", itsViews[^3]);
        Assert.Contains("sounds: solver", itsViews[^3]);
        Assert.Matches("solver window: \"The solver is ready. Time taken: [0-9]+s\" progress 100%", itsViews[^2]);
        Assert.Contains("SolverStart(off) SolverCancel(off) SolverBackground(off)", itsViews[^2]);
        // After a finished run the start button's target type is 0; SolverWindowTests finds it at
        // 1 before a run.
        Assert.Equal(0, itsHost.itsGame.itsSolverController.itsStartButton.GetComponent<MouseClickReceiver>().itsTargetType);
        Assert.DoesNotContain("solver window", itsViews[^1]);
    }

    [Fact]
    public void FindPathLeadsEachStateHomeTheShortestWay()
    {
        SolverController theSolver = itsHost.itsGame.itsSolverController;
        // The solved state has path size 0 and no branches. One clockwise turn of button 0 moves
        // tiles 3, 0, 4 and 1 into cells 0, 1, 3 and 4 with one quarter turn each, which gives
        // 302415678 and 110110000.
        Assert.Equal((0, 0), theSolver.FindPath(12345678, 0));
        // 解からボタン0を時計回り: 戻るのはボタン0の反時計回りだけ
        Assert.Equal((1, 1 << 0), theSolver.FindPath(302415678, 110110000));

        int[] theTile = { 0, 1, 2, 3, 4, 5, 6, 7, 8 };
        var theRotation = new int[9];
        var theRandom = new System.Random(7);
        // Thirty seeded random turns give a fixed scrambled start.
        for (int i = 0; i < 30; i++)
        {
            GameMasterController.TurnBlock(theTile, theRotation, theRandom.Next(4), theRandom.Next(2) * 2 - 1);
        }
        var (thePathSize, theBranchMask) = theSolver.FindPath(Key(theTile), Key(theRotation));
        Assert.InRange(thePathSize, 5, 14);
        // Each step along a marked branch must shorten the path by exactly one until the solved
        // tiles and rotations are reached.
        while (0 < thePathSize)
        {
            // The highest set bit t picks the turn: t % 4 is the button and t / 4 the direction,
            // so bits 0 to 3 turn counterclockwise and bits 4 to 7 clockwise, as bit 0 in the
            // check above shows.
            int theTurn = 31 - System.Numerics.BitOperations.LeadingZeroCount((uint)theBranchMask);
            GameMasterController.TurnBlock(theTile, theRotation, theTurn % 4, theTurn / 4 * 2 - 1);
            var theNext = theSolver.FindPath(Key(theTile), Key(theRotation));
            Assert.Equal(thePathSize - 1, theNext.pathSize);
            (thePathSize, theBranchMask) = theNext;
        }
        Assert.Equal("012345678 000000000", string.Concat(theTile) + " " + string.Concat(theRotation));
    }

    [Fact]
    public void TheGuideLeadsHomeWhereTheResultShowsAndSounds()
    {
        string theView = itsHost.Show();
        string[] theBoard = GameTests.Board(theView);
        // Tile digits are the first character of each token and rotations the third, keyed the
        // same way as Key.
        int thePathSize = itsHost.itsGame.itsSolverController.FindPath(int.Parse(string.Concat(theBoard.Select(theTile => theTile[0]))), int.Parse(string.Concat(theBoard.Select(theTile => theTile[2])))).pathSize;

        for (int i = 0; i < thePathSize; i++)
        {
            // Each view names the next turn, and any spin other than clockwise is played with a
            // right click.
            Match theGuide = Regex.Match(theView, "guide at turn button ([0-3]), spinning (\\w+)");
            Assert.True(theGuide.Success, theView);
            itsHost.Command("click " + GameTests.At(int.Parse(theGuide.Groups[1].Value)) + (theGuide.Groups[2].Value == "clockwise" ? "" : " right"));
            theView = itsHost.Command("wait 0.3");
        }
        Assert.Equal("0/0 1/0 2/0 3/0 4/0 5/0 6/0 7/0 8/0", string.Join(" ", GameTests.Board(theView)));
        // Reaching the solved board shows the result mark and removes the guide, and the mark is
        // gone again after one more second.
        Assert.Contains("result mark shown", theView);
        Assert.Contains("sounds: result", theView);
        Assert.DoesNotContain("guide", theView);
        Assert.DoesNotContain("result mark", itsHost.Command("wait 1"));
    }
}

public class SolverWindowTests
{
    [Fact]
    public void CancelStopsTheSolverAndTheBackgroundModeClosesTheWindow()
    {
        var theHost = new GameHost(false);
        SolverController theSolver = theHost.itsGame.itsSolverController;
        theHost.Command("press Solver");
        theHost.Command("press SolverStart");
        // Cancel closes the window, and reopening it shows the start text with every button live
        // and the toggle unchecked.
        Assert.DoesNotContain("solver window", theHost.Command("press SolverCancel"));
        string theView = theHost.Command("press Solver");
        Assert.Contains("solver window: \"The solver works out", theView);
        Assert.Contains("SolverStart SolverCancel SolverBackground[ ]", theView);
        Assert.Equal(1, theSolver.itsStartButton.GetComponent<MouseClickReceiver>().itsTargetType);

        // With the toggle on, starting disables all three buttons; after 0.5 s the window closes
        // while a background snail indicator stays.
        theHost.Command("press SolverBackground");
        theView = theHost.Command("press SolverStart");
        Assert.Contains("solver window: \"The solver is working in the background", theView);
        Assert.Contains("SolverStart(off) SolverCancel(off) SolverBackground(off)[on]", theView);
        Assert.Equal(0, theSolver.itsBgModeToggle.GetComponent<MouseClickReceiver>().itsTargetType);
        theView = theHost.Command("wait 0.5");
        Assert.DoesNotContain("solver window", theView);
        Assert.Contains("background solver: snail at", theView);

        Assert.Contains("solver window", theHost.Command("press Solver"));
        // During a background run the window reopens and then closes again; after Abort stops the
        // run, no solver sound follows.
        Assert.DoesNotContain("solver window", theHost.Command("wait 5"));
        theSolver.GetComponent<GameSolver>().Abort();
        Assert.DoesNotContain("sounds: solver", theHost.Command("wait 1"));
    }
}
