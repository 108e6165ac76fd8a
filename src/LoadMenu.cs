/*
 * Runs the opening menu, where the player either loads a save or starts a new game. OpenLoadMenu
 * plays the loop BGM and reopens the menu until a choice completes. Picking a slot goes to
 * SaveManager.LoadDataAll. When a temporary suspend file exists and a different slot was picked,
 * the menu first moves on to a further menu instead of loading. A new game passes through the
 * control-type, easy-mode and name screens. MenuNewGameConfig and MenuNewGameEasyMode write their
 * cursor choice into this object's public fields along the way. Both paths end in CloseLoadMenu,
 * which sets the flag that lets OpenLoadMenu return.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;

public enum ControlDevice
{
    Retro, Modern
}

public class LoadMenu : Menu
{
    [SerializeField] private SaveManager saveManager;
    [SerializeField] private ConfigManager ConfigManager;
    [SerializeField] private MapChange MapChange;
    string dataName;
    int screenWidth;
    int screenHeight;
    bool isFullScreen;
    [SerializeField] private AudioClip loopBGM;
    [SerializeField] private TextInputMenuRoot textInputMenuRoot;
    public ControlDevice ControlDevice;
    public TextMeshKeyIcon TextMeshKeyIcon;
    public bool IsEasyMode;

    /// <summary>
    /// Overrides Awake without calling the base, so Menu's own Awake logic does not run for this
    /// menu.
    /// </summary>
    protected override void Awake()
    {
    }

    bool isSelectedData;
    public IEnumerator OpenLoadMenu()
    {
        AudioManager.PlayBgm(loopBGM, null);
        // Cleared on every open, so the loop below keeps reopening the menu until CloseLoadMenu
        // sets it again.
        isSelectedData = false;
        while (!isSelectedData) yield return OpenMenuCo();
    }

    IEnumerator CloseLoadMenu()
    {
        // The map change is awaited before the flag is set, so the scene loop resumes only after
        // the map has been switched.
        yield return MapChange.ChangeMapCo("", "", 0, null);
        isSelectedData = true;
        Close();
    }

    public void DataLoad()
    {
        AudioManager.DestroyBgm();
        // The BGM is destroyed before loading. The load itself runs synchronously, so all state is
        // restored before the closing coroutine starts.
        saveManager.LoadDataAll(dataName);
        StartCoroutine(CloseLoadMenu());
    }

    /// <summary>
    /// Example: the temp file exists and the player picks a normal slot, so the menu advances with
    /// DecideNext and nothing loads yet. Picking the temp file itself, or any slot when no temp
    /// file exists, loads immediately.
    /// </summary>
    public void SelectData(string data)
    {
        dataName = data;
        if (ES3.FileExists(GameManager.SaveDirectory + GameManager.SaveFileTemp)
            && data != GameManager.SaveFileTemp)
        {
            StartCoroutine(DecideNext(CurrentMenuObj));
        }
        else
        {
            DataLoad();
        }
    }

    public void QuitGame()
    {
        Application.Quit();
    }

    /// <summary>
    /// Fullscreen only switches the flag and keeps the current resolution. Otherwise the window is
    /// resized to the size last stored by a SetSize method. Either way the title scene is reloaded.
    /// </summary>
    public void ChangeScreenSize()
    {
        if (isFullScreen)
        {
            Screen.fullScreen = true;
        }
        else
        {
            Screen.SetResolution(screenWidth, screenHeight, isFullScreen);
        }

        SceneManager.LoadScene(SceneName.TITLE);
    }

    public void SetSizeS()
    {
        // Each windowed preset is 16:9, from 480x270 up to 1920x1080.
        screenWidth = 480;
        screenHeight = 270;
        isFullScreen = false;
    }

    public void SetSizeM()
    {
        screenWidth = 960;
        screenHeight = 540;
        isFullScreen = false;
    }

    public void SetSizeL()
    {
        screenWidth = 1440;
        screenHeight = 810;
        isFullScreen = false;
    }

    public void SetSizeLL()
    {
        screenWidth = 1920;
        screenHeight = 1080;
        isFullScreen = false;
    }

    public void SetSizeFull()
    {
        isFullScreen = true;
    }

    /// <summary>
    /// The config is reset first, so only the control type chosen in MenuNewGameConfig carries over
    /// into the new game.
    /// </summary>
    public void SetNewGameConfig()
    {
        ConfigManager.ResetConfig();

        // メニュー選択で設定
        ConfigManager.ControlDevice = ControlDevice;

        TextMeshKeyIcon.text = "なんいどを　えらんでください\r\n　・レトロ：1980ねんだいの　なんいど\r\n　・モダン：サクサクすすめられる　なんいど\r\n※あとから　へんこうできません";
        AudioManager.PlayDecideSE();
    }


    public void SetEasyMode()
    {
        // Copies the choice that MenuNewGameEasyMode left in IsEasyMode. It then advances to the
        // menu targeted by the current item.
        GameManager.IsEasyMode = IsEasyMode;
        NextMenuRoot(CurrentMenuObj, CurrentMenuObj.CurrentItem.MoveTargetObj);
        TextMeshKeyIcon.text = "あなたのなまえを　おしえてください\r\n　・左右　：もじの　へんこう";
        AudioManager.PlayDecideSE();
    }

    public void NewGame()
    {
        // Does nothing until the name input reports it may proceed, so an unfinished name cannot
        // start the game.
        if (textInputMenuRoot.IsEnableNext)
        {
            saveManager.NewGame(textInputMenuRoot.CharaName);
            StartCoroutine(NewGameCo());
        }
    }

    IEnumerator NewGameCo()
    {
        AudioManager.PlayDecideLargeSE();
        // The one-second wait lets the decide sound play before the BGM is destroyed and the menu
        // closes.
        yield return new WaitForSeconds(1);
        AudioManager.DestroyBgm();
        StartCoroutine(CloseLoadMenu());
    }
}
