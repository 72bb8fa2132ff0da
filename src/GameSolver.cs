/*
 * Builds, on a background thread, a table of shortest solution lengths and back-moves for every
 * puzzle state by breadth-first search from the solved state. SolveStart starts a run, and
 * progress and the finished arrays are posted back to the caller's SynchronizationContext. Each
 * run keeps its own id; SolveStart or Abort bumps itsRunId, so older runs stop at their next check
 * and their posts are dropped. FindPath looks a board up once the end signal has installed the
 * tables.
 */
using UnityEngine;
using System;
using System.Diagnostics;
using System.Threading;

public class GameSolver : MonoBehaviour
{
    // 状態番号 = 並び順位 * 256 + タイル0～7の回転上位ビット（下位ビットは位置で決まり、タイル8の上位ビットは残りで決まる）
    private const int PermutationCount = 362880;
    private const int StateCount = PermutationCount * 256;

    private byte[] itsPathSize;
    private byte[] itsBranchMask;

    private volatile int itsRunId;
    private volatile bool isSlowMode;
    private float itsWorkTime;

    public void SolveStart(Action<int> theProgressSignal, Action theEndSignal, bool theBackgroundMode)
    {
        int theRunId = ++itsRunId;
        // Callers need a SynchronizationContext on their thread, since the worker posts every
        // callback and the finished arrays through it.
        SynchronizationContext theContext = SynchronizationContext.Current;

        var theThread = new Thread(() => Solve(theRunId, theContext, theProgressSignal, theEndSignal));
        theThread.IsBackground = true;
        theThread.Priority = theBackgroundMode ? System.Threading.ThreadPriority.BelowNormal : System.Threading.ThreadPriority.Normal;
        theThread.Start();
    }

    public void Abort()
    {
        itsRunId++;
        itsPathSize = null;
        itsBranchMask = null;
    }

    public float RefWorkTime()
    {
        return itsWorkTime;
    }

    public void SetSlowMode(bool theValue)
    {
        isSlowMode = theValue;
    }

    public (int pathSize, int branchMask) FindPath(long theKey)
    {
        var theTile = new int[9];
        var theRotation = new int[9];
        long theTileKey = theKey / 1000000000L;
        // The key is the tile key times 10^9 plus the rotation key, with digits taken from the
        // right, so position 8 is the last digit. The solved board, 012345678 and 000000000, gives
        // state 0.
        long theRotationKey = theKey % 1000000000L;
        for (int i = 8; 0 <= i; i--)
        {
            theTile[i] = (int)(theTileKey % 10);
            theRotation[i] = (int)(theRotationKey % 10);
            theTileKey /= 10;
            theRotationKey /= 10;
        }

        int theState = GetRank(theTile) * 256 + GetHighBits(theTile, theRotation);
        return (itsPathSize[theState], itsBranchMask[theState]);
    }

    private void Solve(int theRunId, SynchronizationContext theContext, Action<int> theProgressSignal, Action theEndSignal)
    {
        var theWatch = Stopwatch.StartNew();

        // [並び順位 * 8 + 手] → 手の後の並び順位、手で反転する回転上位ビット
        var theTurnTable = new int[PermutationCount * 8];
        var theFlipTable = new byte[PermutationCount * 8];
        var theTile = new int[9];
        var theRotation = new int[9];
        for (int p = 0; p < PermutationCount; p++)
        {
            if (p % 4096 == 0 && IsAborted(theRunId))
            {
                return;
            }
            for (int m = 0; m < 8; m++)
            {
                SetPermutation(theTile, p);
                for (int i = 0; i < 9; i++)
                {
                    // Rotation parity equals the parity of position plus tile, and each turn moves
                    // a tile to a cell of opposite parity while adding one quarter turn. Whether
                    // the high bit flips then depends only on that parity and the direction. That
                    // is why one entry per permutation and move, built with high bits 0, serves
                    // all 256 states.
                    theRotation[i] = (i + theTile[i]) % 2;
                }
                // Move m turns block m % 4, counterclockwise for m < 4 and clockwise otherwise, so
                // m ^ 4 is the reverse of m.
                GameMasterController.TurnBlock(theTile, theRotation, m % 4, m < 4 ? -1 : 1);
                theTurnTable[p * 8 + m] = GetRank(theTile);
                theFlipTable[p * 8 + m] = (byte)GetHighBits(theTile, theRotation);
            }
        }

        var thePathSize = new byte[StateCount];
        var theBranchMask = new byte[StateCount];
        // byte.MaxValue marks a state not yet reached. State 0, the identity arrangement with all
        // rotations 0, is the solved board and forms layer 0.
        Array.Fill(thePathSize, byte.MaxValue);
        thePathSize[0] = 0;
        long theFound = 1;
        long theLayerFound = 1;
        int theProgress = 0;

        for (int d = 0; 0 < theLayerFound; d++)
        {
            theLayerFound = 0;
            for (int p = 0; p < PermutationCount; p++)
            {
                if (p % 4096 == 0)
                {
                    if (IsAborted(theRunId))
                    {
                        return;
                    }
                    // The percentage counts all StateCount slots and is posted only when it grows;
                    // the check comes every 4096 permutations, which is 1,048,576 states.
                    int thePercent = (int)((theFound + theLayerFound) * 100 / StateCount);
                    if (theProgress < thePercent)
                    {
                        theProgress = thePercent;
                        theContext.Post(_ => { if (theRunId == itsRunId) theProgressSignal(thePercent); }, null);
                    }
                }

                for (int h = 0; h < 256; h++)
                {
                    // Only states of the previous layer are expanded; states set to d + 1 during
                    // this pass wait for the next one.
                    if (thePathSize[p * 256 + h] != d)
                    {
                        continue;
                    }
                    for (int m = 0; m < 8; m++)
                    {
                        int theNext = theTurnTable[p * 8 + m] * 256 + (h ^ theFlipTable[p * 8 + m]);
                        if (thePathSize[theNext] == byte.MaxValue)
                        {
                            thePathSize[theNext] = (byte)(d + 1);
                            theLayerFound++;
                        }
                        // This also holds for a state already reached in this layer from another
                        // parent, so every move leading back one step is recorded, not only the
                        // first one found.
                        if (thePathSize[theNext] == d + 1)
                        {
                            // 逆回しの手（時計回り⇔反時計回り）で一歩戻る
                            theBranchMask[theNext] |= (byte)(1 << (m ^ 4));
                        }
                    }
                }
            }
            theFound += theLayerFound;
        }

        theContext.Post(_ =>
        {
            if (theRunId == itsRunId)
            {
                itsPathSize = thePathSize;
                itsBranchMask = theBranchMask;
                itsWorkTime = (float)theWatch.Elapsed.TotalSeconds;
                theEndSignal();
            }
        }, null);
    }

    // スローモード中は少し休む
    private bool IsAborted(int theRunId)
    {
        if (isSlowMode)
        {
            Thread.Sleep(2);
        }
        return theRunId != itsRunId;
    }

    private static void SetPermutation(int[] theTile, int theRank)
    {
        int theUsed = 0;
        for (int i = 0; i < 9; i++)
        {
            // Decodes the rank in the factorial number system: digit i, in units of (8 - i)!,
            // picks the digit-th tile not yet used. Rank 0 gives 0 to 8 in order, and rank 40320 =
            // 8! gives 1, 0, 2, ..., 8.
            int theBase = Factorial(8 - i);
            int theSkip = theRank / theBase;
            theRank %= theBase;
            for (int t = 0; t < 9; t++)
            {
                if ((theUsed & (1 << t)) == 0 && theSkip-- == 0)
                {
                    theTile[i] = t;
                    theUsed |= 1 << t;
                    break;
                }
            }
        }
    }

    private static int Factorial(int n)
    {
        return n <= 1 ? 1 : n * Factorial(n - 1);
    }

    private static int GetRank(int[] theTile)
    {
        int theRank = 0;
        for (int i = 0; i < 9; i++)
        {
            int theSmaller = 0;
            for (int j = i + 1; j < 9; j++)
            {
                if (theTile[j] < theTile[i])
                {
                    theSmaller++;
                }
            }
            // The inverse of SetPermutation: it counts the later, smaller tiles at each position,
            // so 1, 0, 2, ..., 8 gives 1 * 8! = 40320.
            theRank = theRank * (9 - i) + theSmaller;
        }
        return theRank;
    }

    private static int GetHighBits(int[] theTile, int[] theRotation)
    {
        int theBits = 0;
        for (int i = 0; i < 9; i++)
        {
            if (theTile[i] < 8)
            {
                // Bit t holds the high bit (rotation / 2) of tile t; tile 8 is left out.
                theBits |= theRotation[i] / 2 << theTile[i];
            }
        }
        return theBits;
    }
}
