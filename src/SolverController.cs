/*
 * Drives the solver panel. WakeUp opens it, shows the intro text or, below 8190 MB of system
 * memory, a warning that disables Start. If a run is under way or finished, it closes itself after
 * five seconds instead. SolverStart runs the GameSolver on the same object with progress and end
 * callbacks. In background mode the panel closes after half a second while a second indicator
 * keeps tracking progress. SetDelegate must come first, because both signals are invoked directly.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class SolverController : MonoBehaviour
{
    public UiButtonSwitcher itsStartButton;
    public UiButtonSwitcher itsCancelButton;
    public UiToggleSwitcher itsBgModeToggle;
    public Text itsProgressText;
    public GameObject itsProgressGuide1;
    public Transform itsProgressSnail1;
    public GameObject itsProgressGuide2;
    public Transform itsProgressSnail2;
    public Text itsInfoText;
    public TextAsset[] itsInfoTextAsset = new TextAsset[5];

    private System.Action itsSolverReadySignal;
    private System.Action itsSolverClosedSignal;

    private GameSolver itsSolver;

    private bool itsBackgroundMode;
    /// <summary>
    /// x runs from −50 to 50, one unit per percent of progress.
    /// </summary>
    private Vector3 itsSnailPosition = new Vector3(-50.0f, 7.5f, 0.0f);   // -50 ～ 50

    private bool isWorking;
    private bool isReady;


    public void SetDelegate(System.Action theReadySignal, System.Action theClosedSignal)
    {
        itsSolverReadySignal = theReadySignal;
        itsSolverClosedSignal = theClosedSignal;
    }

    public void WakeUp()
    {
        // The solver reference is fetched on first wake and kept afterwards.
        if (!itsSolver)
        {
            itsSolver = GetComponent<GameSolver>();
        }

        gameObject.SetActive(true);

        if (isReady)
        {
            StartCoroutine("AutoCloseSequence");
            return;
        }

        if (isWorking)
        {
            StartCoroutine("AutoCloseSequence");
            return;
        }

        if (SystemInfo.systemMemorySize < 8190)
        {
            // メモリが少ないときは警告
            itsInfoText.text = itsInfoTextAsset[1].text;
            itsStartButton.SetInteractable(false);
            itsBgModeToggle.SetInteractable(false);
        }
        else
        {
            itsInfoText.text = itsInfoTextAsset[0].text;
        }
    }

    IEnumerator AutoCloseSequence()
    {
        yield return new WaitForSeconds(5.0f);
        // Closing always pairs hiding the panel with the closed signal, as in every other exit
        // path.
        gameObject.SetActive(false);
        itsSolverClosedSignal();
    }

    public void SolverStart()
    {
        if (isWorking)
        {
            return;
        }

        isWorking = true;
        // The toggle is read once per run, so changing it mid-run has no effect.
        itsBackgroundMode = itsBgModeToggle.GetComponent<Toggle>().isOn;

        StartCoroutine("SolveSequence");
    }

    IEnumerator SolveSequence()
    {
        // Waits a frame so the UI changes below happen after the button press has been handled.
        yield return null;

        itsStartButton.SetInteractable(false);
        itsBgModeToggle.SetInteractable(false);
        itsProgressText.text = "0%";
        itsSnailPosition.x = -50.0f;
        itsProgressSnail1.localPosition = itsSnailPosition;

        itsProgressGuide1.SetActive(true);
        itsSolver.SolveStart(OnSolverProgress, OnSolverEnd, itsBackgroundMode);

        if (itsBackgroundMode)
        {
            itsCancelButton.SetInteractable(false);
            itsInfoText.text = itsInfoTextAsset[2].text;
            // Gives the first indicator a moment to show before the panel hides; the second
            // indicator then continues from the same snail position.
            yield return new WaitForSeconds(0.5f);
            itsProgressSnail2.localPosition = itsSnailPosition;
            itsProgressGuide2.SetActive(true);
            gameObject.SetActive(false);
            itsSolverClosedSignal();
        }
        else
        {
            itsInfoText.text = itsInfoTextAsset[3].text;
        }
    }

    void OnSolverEnd()
    {
        System.GC.Collect();
        // Once ready, any later WakeUp just auto-closes the panel.
        isReady = true;

        itsSolverReadySignal();
        AudioClipPlayer.PlaySolver();
        // The work time is rounded to whole seconds, so 12.6 shows as "13s".
        itsInfoText.text = itsInfoTextAsset[4].text + Mathf.RoundToInt(itsSolver.RefWorkTime()).ToString() + "s";

        if (itsBackgroundMode)
        {
            itsProgressGuide2.SetActive(false);
        }
        else
        {
            itsCancelButton.SetInteractable(false);

            gameObject.SetActive(false);
            itsSolverClosedSignal();
        }
        isWorking = false;
    }

    public void OnSolverProgress(int theValue)
    {
        itsProgressText.text = theValue.ToString() + "%";
        // For example, 75% gives x = 25, three quarters of the way along the −50 to 50 track.
        itsSnailPosition.x = (theValue - 50) * 1.0f;
        itsProgressSnail1.localPosition = itsSnailPosition;

        if (itsBackgroundMode)
        {
            itsProgressSnail2.localPosition = itsSnailPosition;
        }
    }

    public void SolverCancel()
    {
        if (isWorking)
        {
            itsProgressText.text = "";
            itsProgressGuide1.SetActive(false);
            itsInfoText.text = "";

            // After aborting, the buttons are re-enabled so a new run can start.
            itsSolver.Abort();
            System.GC.Collect();

            isWorking = false;
            itsStartButton.SetInteractable(true);
            itsBgModeToggle.SetInteractable(true);
        }

        gameObject.SetActive(false);
        itsSolverClosedSignal();
    }

    public (int pathSize, int branchMask) FindPath(int theTileKey, int theRotationKey)
    {
        // The L suffix makes the product a long, so it does not overflow int. The two keys stay
        // separable only while theRotationKey is between 0 and 999,999,999; for example, 12 and
        // 345 become 12000000345.
        return itsSolver.FindPath(theTileKey * 1000000000L + theRotationKey);
    }
}
