/*
 * Builds the whole game in code: cameras, sprite provider, tiles, turn buttons, help and solver
 * windows, audio and window-size controls. It wires each field and handler that
 * GameMasterController and the UI scripts read. Create sets a 640×480 window first and returns the
 * GameMasterController. The names it gives are the ones looked up by name, such as TileFrame under
 * each tile, and HelpText, Volume or WindowSize in the example host. Add creates each object,
 * AddButton adds a Button with its handler plus a click receiver, and ReadText loads page text
 * from embedded resources.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using System.IO;

// シーンの代わり：ゲームのオブジェクトを作り、シーンと同じようにフィールドとイベントをつなぐ
// 画像と音は空のプレースホルダ（アトラス、カーソル、クリップ）
public static class GameScene
{
    public static GameMasterController Create()
    {
        Screen.SetResolution(640, 480, false);

        var theMainCamera = Add<Camera>("Main Camera");
        // Camera.main picks a camera by this tag, so without it no main camera is found.
        theMainCamera.gameObject.tag = "MainCamera";
        theMainCamera.orthographicSize = 2.5f;
        theMainCamera.transform.position = new Vector3(0.0f, 0.0f, -10.0f);
        theMainCamera.gameObject.AddComponent<ScreenManagerCamera>();
        Add<Camera>("Letterbox Camera").gameObject.AddComponent<ScreenManager>().itsStandardSize = new Vector2Int(640, 480);

        var theSprites = Add<GameSpriteProvider>("GameSpriteProvider");
        theSprites.itsTexture = new Texture2D(1024, 1024);
        var theTitle = Add<TitleAction>("Title");
        theTitle.itsSpriteProvider = theSprites;
        theTitle.transform.position = new Vector3(0.0f, 2.1f, 0.0f);
        theTitle.gameObject.AddComponent<SpriteRenderer>();

        var theGame = Add<GameMasterController>("GameMaster");
        theGame.itsSpriteProvider = theSprites;
        for (int i = 0; i < 9; i++)
        {
            theGame.itsTile[i] = Add<GameTileMotor>("Tile" + i);
            theGame.itsTile[i].gameObject.AddComponent<SpriteRenderer>();
            Add<SpriteRenderer>("TileFrame", theGame.itsTile[i]);
        }
        for (int b = 0; b < 4; b++)
        {
            var theReceiver = Add<MouseClickReceiver>("TurnButton" + b);
            theReceiver.isEnterMessageEnable = true;
            theReceiver.isRightClickEnable = true;
            theReceiver.itsTargetType = 1;
            theReceiver.gameObject.AddComponent<SpriteRenderer>().enabled = false;
            theReceiver.gameObject.AddComponent<BoxCollider2D>().size = new Vector2(0.6f, 0.6f);
            theGame.itsTurnButton[b] = theReceiver.gameObject.AddComponent<TurnButtonAction>();
        }
        theGame.itsSolverGuide = Add<SolverGuideMotor>("SolverGuide");
        theGame.itsSolverGuide.gameObject.AddComponent<SpriteRenderer>().enabled = false;
        theGame.itsResult = Add<ResultAction>("Result");
        theGame.itsResult.itsSpriteProvider = theSprites;
        theGame.itsResult.transform.position = new Vector3(0.0f, 0.0f, -2.0f);
        theGame.itsResult.gameObject.AddComponent<SpriteRenderer>().enabled = false;

        theGame.itsMouseClickDispatcher = Add<MouseClickDispatcher>("MouseClickDispatcher");
        var theCursor = theGame.itsMouseClickDispatcher.gameObject.AddComponent<MouseCursorManager>();
        // Both cursor arrays share the same two textures; the hotspot of the second is 10 pixels
        // in from its left edge.
        theCursor.itsCursorM = new[] { new Texture2D(32, 32) { name = "arrow" }, new Texture2D(32, 32) { name = "hand" } };
        theCursor.itsCursorW = theCursor.itsCursorM;
        theCursor.itsHotspot = new[] { new Vector2(0.0f, 0.0f), new Vector2(10.0f, 0.0f) };
        theGame.itsMouseClickDispatcher.itsMouseCursorManager = theCursor;

        // ヘルプウィンドウ
        var theHelp = Add<HelpAction>("HelpWindow");
        for (int i = 0; i < 4; i++)
        {
            // A copy is made on each pass because the lambda would otherwise capture the one loop
            // variable i, and every page button would then call PageMove(4).
            int thePage = i;
            theHelp.itsHelpText[i] = ReadText("Help" + i);
            theHelp.itsPageButton[i] = AddButton("HelpPage" + i, theHelp, () => theHelp.PageMove(thePage));
        }
        theHelp.itsTextField = Add<Text>("HelpText", theHelp);
        theHelp.itsHelpSample = Add<Image>("HelpSample", theHelp);
        AddButton("HelpClose", theHelp, theHelp.CloseHelp);
        AddButton("Help", null, theHelp.OpenHelp);
        // The help window starts inactive. The Help button is made at the root, so it is not
        // hidden together with the window.
        theHelp.gameObject.SetActive(false);
        theGame.itsHelp = theHelp;

        // ソルバウィンドウ
        var theSolver = Add<SolverController>("SolverWindow");
        theSolver.gameObject.AddComponent<GameSolver>();
        theSolver.itsStartButton = AddButton("SolverStart", theSolver, theSolver.SolverStart);
        theSolver.itsCancelButton = AddButton("SolverCancel", theSolver, theSolver.SolverCancel);
        var theToggle = Add<Toggle>("SolverBackground", theSolver);
        theToggle.gameObject.AddComponent<MouseClickReceiver>();
        theSolver.itsBgModeToggle = theToggle.gameObject.AddComponent<UiToggleSwitcher>();
        theSolver.itsBgModeToggle.itsOnCursor = 1;
        theSolver.itsProgressText = Add<Text>("SolverProgress", theSolver);
        theSolver.itsProgressGuide1 = Add<SpriteRenderer>("ProgressGuide1", theSolver).gameObject;
        // Each snail is a child of its guide, so hiding a guide hides its snail as well. Guide 1
        // sits inside the solver window, while guide 2 stays at the root and can be shown with the
        // window closed.
        theSolver.itsProgressSnail1 = Add<SpriteRenderer>("ProgressSnail1", theSolver.itsProgressGuide1.transform).transform;
        theSolver.itsProgressGuide1.SetActive(false);
        theSolver.itsProgressGuide2 = Add<SpriteRenderer>("ProgressGuide2").gameObject;
        theSolver.itsProgressSnail2 = Add<SpriteRenderer>("ProgressSnail2", theSolver.itsProgressGuide2.transform).transform;
        theSolver.itsProgressGuide2.SetActive(false);
        theSolver.itsInfoText = Add<Text>("SolverInfo", theSolver);
        for (int i = 0; i < 5; i++)
        {
            theSolver.itsInfoTextAsset[i] = ReadText("Info" + i);
        }
        AddButton("Solver", null, theSolver.WakeUp);
        theSolver.gameObject.SetActive(false);
        theGame.itsSolverController = theSolver;
        var theBoard = Add<SlowAreaProbe>("Board");
        theBoard.itsHost = theSolver.GetComponent<GameSolver>();
        // A 3×3 box around the origin, covering the nine one-unit tile cells.
        theBoard.gameObject.AddComponent<BoxCollider2D>().size = new Vector2(3.0f, 3.0f);

        // 音量設定
        var theVolume = Add<AudioSource>("AudioVolume");
        // 44100 samples on one channel at 44100 Hz make a one-second clip.
        theVolume.clip = AudioClip.Create("test", 44100, 1, 44100, false);
        var theVolumeManager = theVolume.gameObject.AddComponent<AudioVolumeManager>();
        theVolumeManager.itsPrefsKey = "AudioVolume";
        theVolumeManager.itsDefaultPosition = 800;
        theVolume.gameObject.AddComponent<LoopAudio>();
        var theVolumeSetting = theVolume.gameObject.AddComponent<AudioVolumeSettingSd>();
        theVolumeSetting.isSelfAvail = true;
        theVolumeSetting.itsAudioVolumeSlider = Add<Slider>("Volume");
        theVolumeSetting.itsAudioVolumeSlider.maxValue = 1000.0f;
        theVolumeSetting.itsAudioVolumeSlider.onValueChanged.AddListener(theVolumeSetting.ChangeAudioVolume);
        theVolumeSetting.itsAudioVolumeDisplay = Add<Text>("VolumeDisplay");

        // ウィンドウサイズ
        var theDropdown = Add<Dropdown>("WindowSize");
        // The options stay in this order; the selected index is what ResizeWindow receives through
        // onValueChanged.
        theDropdown.AddOptions(new List<string> { "640×480", "960×720", "1280×960", "Full Screen" });
        var theSizeSelector = theDropdown.gameObject.AddComponent<ScreenSizeSelectorDd>();
        theSizeSelector.itsWindowSizeDropdown = theDropdown;
        theSizeSelector.isSelfAvail = true;
        theSizeSelector.itsFitWindowButton = AddButton("Fit", null, theSizeSelector.FitWindow).GetComponent<Button>();
        AddButton("Reset", null, theSizeSelector.ResetWindow);
        theDropdown.onValueChanged.AddListener(theSizeSelector.ResizeWindow);

        var theClipPlayer = Add<AudioClipPlayer>("AudioClipPlayer");
        theClipPlayer.gameObject.AddComponent<AudioSource>();
        theClipPlayer.itsResultClip = AudioClip.Create("result", 44100, 1, 44100, false);
        theClipPlayer.itsSolverClip = AudioClip.Create("solver", 44100, 1, 44100, false);

        return theGame;
    }

    private static T Add<T>(string theName, Component theParent = null) where T : Component, new()
    {
        var theObject = new GameObject(theName);
        // A null parent leaves the object at the root; false keeps its local position rather than
        // its world position.
        theObject.transform.SetParent(theParent?.transform, false);
        return theObject.AddComponent<T>();
    }

    private static UiButtonSwitcher AddButton(string theName, Component theParent, Action theHandler)
    {
        var theSwitcher = Add<UiButtonSwitcher>(theName, theParent);
        // The handler goes on onClick, which is what the example host's press command invokes.
        theSwitcher.gameObject.AddComponent<Button>().onClick.AddListener(theHandler);
        theSwitcher.gameObject.AddComponent<MouseClickReceiver>();
        theSwitcher.itsOnCursor = 1;
        return theSwitcher;
    }

    private static TextAsset ReadText(string theName)
    {
        // The name must match an embedded resource; otherwise GetManifestResourceStream returns
        // null and StreamReader throws.
        using var theReader = new StreamReader(typeof(GameScene).Assembly.GetManifestResourceStream(theName));
        return new TextAsset(theReader.ReadToEnd());
    }
}
