// The example program plays the engine's part: it runs the stand-in's frame loop, passes typed input to the game
// and prints what a person would see after each command.
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds the game scene and drives it without a real engine loop: Command turns one typed line
/// into input or control changes, runs about 0.1 s of frames so the game can react, and Show reads
/// the result straight from the game's objects as text.
/// </summary>
public class GameHost
{
    /// <summary>
    /// Length of every simulated frame, so S seconds of RunFrames are about S * 60 frames; in
    /// real-time mode each frame also sleeps 16 ms to keep roughly that pace.
    /// </summary>
    private const float FrameTime = 1.0f / 60.0f;

    public readonly GameMasterController itsGame;

    private readonly bool isRealTime;
    /// <summary>
    /// The solver guide's z angle from just before the last frame that RunFrames ran; Show compares
    /// it with the current angle to tell whether the guide turned during that frame, and which way.
    /// </summary>
    private float itsGuideAngle;

    /// <summary>
    /// Runs about 0.1 s of frames right after building the scene, so the first report shows the
    /// scene after some frames. It then empties AudioSource.started so that sounds made during
    /// setup are not listed.
    /// </summary>
    public GameHost(bool theRealTime)
    {
        isRealTime = theRealTime;
        PlayerLoop.Clear();
        itsGame = GameScene.Create();
        RunFrames(0.1f);
        AudioSource.started.Clear();
    }

    public static void Main()
    {
        var theHost = new GameHost(true);
        Console.WriteLine(theHost.Show());
        string theLine;
        // Reads until end of input. An unknown word, a missing argument or a number that does not
        // parse prints the usage line instead of ending the loop; any other exception is not
        // caught.
        while ((theLine = Console.ReadLine()) != null)
        {
            try
            {
                Console.WriteLine(theHost.Command(theLine));
            }
            catch (Exception theError) when (theError is FormatException || theError is IndexOutOfRangeException)
            {
                Console.WriteLine("? move X Y | click X Y [right] | hold X Y [right] | release | press NAME | set NAME VALUE | resize W H | wait S");
            }
        }
    }

    public string Command(string theLine)
    {
        // Empty words are dropped, so extra spaces are harmless. An empty line gives
        // FirstOrDefault null, which falls to default and throws FormatException just as an
        // unknown word does.
        string[] theWord = theLine.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        string theNote = "";
        switch (theWord.FirstOrDefault())
        {
            case "move":
                MoveMouse(theWord);
                break;
            case "click":
                MoveMouse(theWord);
                // One frame with the cursor already in place comes before the press, and one frame
                // with the button down comes before the release, so hover, press and release reach
                // the game on separate frames.
                RunFrames(FrameTime);
                Input.SetMouseButton(RefButton(theWord), true);
                RunFrames(FrameTime);
                Input.SetMouseButton(RefButton(theWord), false);
                break;
            case "hold":
                MoveMouse(theWord);
                // No release follows here: the button stays down until a later release command,
                // which lifts both buttons whichever one hold used.
                Input.SetMouseButton(RefButton(theWord), true);
                break;
            case "release":
                Input.SetMouseButton(0, false);
                Input.SetMouseButton(1, false);
                break;
            // press and set share one path. A Button ignores any value word and a Toggle flips,
            // while a Slider or Dropdown reads the third word, so one given without a value throws
            // IndexOutOfRangeException and Main prints the usage line.
            case "press":
            case "set":
                Selectable theControl = GameObject.Find(theWord[1])?.GetComponent<Selectable>();
                // A name that GameObject.Find cannot resolve to a Selectable, or a control that is
                // inactive, disabled or not interactable, only adds a note to the report.
                if (!theControl || !theControl.isActiveAndEnabled || !theControl.interactable)
                {
                    theNote = theWord[1] + " can't be used now\n";
                }
                else if (theControl is Button theButton)
                {
                    theButton.onClick.Invoke();
                }
                else if (theControl is Toggle theToggle)
                {
                    theToggle.isOn = !theToggle.isOn;
                }
                else if (theControl is Slider theSlider)
                {
                    // a drag: the left button held, away from the board
                    Input.mousePosition = new Vector3(0.0f, 0.0f, 0.0f);
                    Input.SetMouseButton(0, true);
                    theSlider.value = float.Parse(theWord[2], CultureInfo.InvariantCulture);
                    // One frame runs after the value changed while the left button is still down,
                    // so code reacting to the change sees a drag in progress; the release is seen
                    // by the frames run at the end of the command.
                    RunFrames(FrameTime);
                    Input.SetMouseButton(0, false);
                }
                else if (theControl is Dropdown theDropdown)
                {
                    theDropdown.value = int.Parse(theWord[2]);
                }
                break;
            case "resize":
                Screen.SetResolution(int.Parse(theWord[1]), int.Parse(theWord[2]), false);
                break;
            case "wait":
                RunFrames(float.Parse(theWord[1], CultureInfo.InvariantCulture));
                break;
            default:
                throw new FormatException();
        }
        // Every command, even wait 0, is followed by about 0.1 s of frames, so that animations and
        // UI reactions started by the input have advanced before the report.
        RunFrames(0.1f);
        return theNote + Show();
    }

    public void RunFrames(float theSeconds)
    {
        // Time is summed in float, so the step count can differ by one from seconds * 60. Zero or
        // a negative value runs no frame.
        for (float theTime = 0.0f; theTime < theSeconds; theTime += FrameTime)
        {
            itsGuideAngle = itsGame.itsSolverGuide.transform.localEulerAngles.z;
            PlayerLoop.RunFrame(FrameTime);
            if (isRealTime)
            {
                Thread.Sleep(16);
            }
        }
    }

    private static void MoveMouse(string[] theWord)
    {
        Input.mousePosition = new Vector3(float.Parse(theWord[1], CultureInfo.InvariantCulture), float.Parse(theWord[2], CultureInfo.InvariantCulture), 0.0f);
    }

    private static int RefButton(string[] theWord)
    {
        // Any word equal to right, anywhere in the line, picks button 1, and otherwise button 0:
        // "click 100 200 right" gives 1 and "click 100 200" gives 0.
        return theWord.Contains("right") ? 1 : 0;
    }

    public string Show()
    {
        var theText = new StringBuilder("board:");
        var theBoard = new string[9];
        bool isMoving = false;
        for (int i = 0; i < 9; i++)
        {
            Transform theTile = itsGame.itsTile[i].transform;
            float theAngle = theTile.localEulerAngles.z;
            // Maps world position to a cell as row round(1 - y) and column round(x + 1), with
            // cells one unit apart around the origin and cell 0 at the top left. A tile at x 1, y
            // -1 gives row 2, column 2, so cell 8.
            int thePosition = (int)Math.Round(1 - theTile.position.y) * 3 + (int)Math.Round(theTile.position.x + 1);
            // Clamp keeps tiles in mid-move inside the array; two tiles may land on one cell
            // there, and the later one overwrites the earlier. The entry is tile/quarter turns
            // clockwise: a z angle of 270 gives (360 - 270) / 90 = 1, and an angle of 0 gives 4 %
            // 4 = 0.
            theBoard[Math.Clamp(thePosition, 0, 8)] = i + "/" + (int)Math.Round((360 - theAngle) / 90) % 4;
            // A tile counts as moving when its x is more than 0.01 off a whole number or its angle
            // is more than 0.1 degree off a multiple of 90; y is not tested.
            isMoving |= Math.Abs(theTile.position.x - Math.Round(theTile.position.x)) > 0.01 || Math.Abs(theAngle - Math.Round(theAngle / 90) * 90) > 0.1;
        }
        theText.Append(string.Join(" ", theBoard.Select((theTile, i) => (i % 3 == 0 ? " " : "") + (theTile ?? "-"))));
        theText.Append(isMoving ? " (moving)" : "").Append("\ncursor: ").Append(Cursor.texture?.name ?? "default");

        for (int b = 0; b < 4; b++)
        {
            SpriteRenderer theArrow = itsGame.itsTurnButton[b].GetComponent<SpriteRenderer>();
            theText.Append(theArrow.enabled ? " | arrow at turn button " + b + (theArrow.flipX ? ", mirrored" : "") : "");
        }
        Transform theGuide = itsGame.itsSolverGuide.transform;
        // The angle change over the last frame is wrapped into -180 to 180 so that passing 0
        // works. Going from 350 to 10 gives Repeat(-160, 360) - 180 = 20, which is reported as
        // counterclockwise.
        float theTurn = Mathf.Repeat(theGuide.localEulerAngles.z - itsGuideAngle + 180.0f, 360.0f) - 180.0f;
        if (itsGame.itsSolverGuide.GetComponent<SpriteRenderer>().enabled)
        {
            // The quadrant gives the button number, 1 for positive x plus 2 for negative y, so top
            // left is 0 and bottom right is 3. This is the same numbering that TurnBlock uses for
            // its 2×2 blocks.
            theText.Append(" | guide at turn button ").Append((0 < theGuide.position.x ? 1 : 0) + (theGuide.position.y < 0 ? 2 : 0));
            theText.Append(theTurn == 0 ? "" : 0 < theTurn ? ", spinning counterclockwise" : ", spinning clockwise");
        }
        SpriteRenderer theResult = itsGame.itsResult.GetComponent<SpriteRenderer>();
        theText.Append(theResult.enabled ? " | result mark shown, alpha " + theResult.color.a.ToString("0.0", CultureInfo.InvariantCulture) : "");

        if (itsGame.itsHelp.RefBusy())
        {
            theText.Append("\nhelp window: \"").Append(Find<Text>("HelpText").text).Append('"');
            theText.Append(Find<Image>("HelpSample").enabled ? " + sample image" : "");
        }
        SolverController theSolver = itsGame.itsSolverController;
        if (theSolver.gameObject.activeSelf)
        {
            theText.Append("\nsolver window: \"").Append(theSolver.itsInfoText.text).Append("\" progress ").Append(theSolver.itsProgressText.text);
            theText.Append(theSolver.itsProgressGuide1.activeSelf ? ", snail at " + theSolver.itsProgressSnail1.localPosition.x : "");
        }
        if (theSolver.itsProgressGuide2.activeSelf)
        {
            theText.Append("\nbackground solver: snail at ").Append(theSolver.itsProgressSnail2.localPosition.x);
        }

        theText.Append("\ncontrols:");
        foreach (Selectable theControl in UnityEngine.Object.FindObjectsOfType<Selectable>())
        {
            theText.Append(' ').Append(theControl.gameObject.name).Append(theControl.interactable ? "" : "(off)");
            theText.Append(theControl is Toggle theToggle ? (theToggle.isOn ? "[on]" : "[ ]") : "");
        }

        AudioSource theTestSound = Find<AudioSource>("AudioVolume");
        theText.Append("\nvolume: ").Append(AudioListener.volume.ToString("0.000", CultureInfo.InvariantCulture));
        theText.Append(", slider ").Append(Find<Slider>("Volume").value).Append(" showing ").Append(Find<Text>("VolumeDisplay").text);
        theText.Append(theTestSound.isPlaying ? ", test sound at " + theTestSound.volume.ToString("0.00", CultureInfo.InvariantCulture) : "");

        Dropdown theSizes = Find<Dropdown>("WindowSize");
        Rect theView = Camera.main.rect;
        theText.Append("\nwindow: ").Append(Screen.width).Append('×').Append(Screen.height).Append(Screen.fullScreen ? " full screen" : "");
        theText.Append(" | sizes:").Append(string.Concat(theSizes.options.Select((theOption, i) => i == theSizes.value ? " [" + theOption.text + "]" : " " + theOption.text)));
        theText.Append(theView == new Rect(0, 0, 1, 1) ? "" : string.Format(CultureInfo.InvariantCulture, " | letterboxed to x {0:0.00} y {1:0.00} w {2:0.00} h {3:0.00}", theView.x, theView.y, theView.width, theView.height));

        // Lists the clips recorded since AudioSource.started was last emptied; emptying it here
        // makes each report name only the sounds that the latest command caused.
        theText.Append("\nsounds:").Append(AudioSource.started.Count == 0 ? " none" : string.Concat(AudioSource.started.Select(theClip => " " + theClip.name)));
        AudioSource.started.Clear();
        return theText.ToString();
    }

    private static T Find<T>(string theName)
    {
        return GameObject.Find(theName).GetComponent<T>();
    }
}
