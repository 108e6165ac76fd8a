/*
 * Exposes each game setting as a property whose value lives in static GameManager fields, so this
 * component keeps no copy of its own. Setters clamp the numeric settings to 0–7 and push each new
 * value into the scene objects it affects: the audio sources, the CRT and post-process layers, the
 * pixel-perfect camera and the main menu. Awake loads the shared config file through these same
 * setters, so loaded values are clamped and applied just like menu input. SaveData writes the
 * current values to a named file and also to the shared config file.
 */
using BrewedInk.CRT;
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;
using UnityEngine.U2D;

/// <summary>
/// コンフィグのデータ
/// </summary>
public class ConfigManager : MonoBehaviour
{
    /// <summary>
    /// 操作ガイドタイプ
    /// </summary>
    public ControlDevice ControlDevice
    {
        get
        {
            return GameManager.ControlDevice;
        }
        set
        {
            GameManager.ControlDevice = value;
        }
    }

    /// <summary>
    /// レトロ表現
    /// </summary>
    public bool RetroGraphic
    {
        get
        {
            return GameManager.RetroGraphic;
        }
        set
        {
            GameManager.RetroGraphic = value;
            // The CRT effect and the post-process layer switch on together, and the pixel-perfect
            // camera switches the opposite way, so either the retro pair or the pixel-perfect
            // camera is active. All three references are used on every set, including the one made
            // during Awake.
            crt.enabled = value;
            postProcessLayer.enabled = value;
            pixelPerfectCamera.enabled = !value;
        }
    }

    /// <summary>
    /// BGM音量
    /// </summary>
    public int VolumeBGM
    {
        get
        {
            return GameManager.VolumeBGMint;
        }
        set
        {
            // This clamp is what bounds the menu's ++ and --: 7 incremented gives 8 and is stored
            // as 7, and 0 decremented gives -1 and is stored as 0.
            GameManager.VolumeBGMint = Mathf.Clamp(value, 0, 7);
            // The AudioSources receive GameManager.VolumeBGM, not the int level just stored. The
            // intro and loop sources get the same value, so they stay matched.
            audioSourceBGM.volume = GameManager.VolumeBGM;
            audioSourceBGMIntro.volume = GameManager.VolumeBGM;
        }
    }

    /// <summary>
    /// SE音量
    /// </summary>
    public int VolumeSE
    {
        get
        {
            return GameManager.VolumeSEint;
        }
        set
        {
            GameManager.VolumeSEint = Mathf.Clamp(value, 0, 7);
            audioSourceSE.volume = GameManager.VolumeSE;
        }
    }

    /// <summary>
    /// カーソルスピード
    /// </summary>
    public int CursorSpeed
    {
        get
        {
            return GameManager.CursorSpeed;
        }
        set
        {
            GameManager.CursorSpeed = Mathf.Clamp(value, 0, 7);
            // The null check lets this component work in a scene with no main menu assigned.
            // Otherwise SetParameter is called on the menu after the new speed is stored.
            if (mainMenu != null)
            {
                mainMenu.SetParameter();
            }
        }
    }

    /// <summary>
    /// 戦闘スピード
    /// </summary>
    public int BattleSpeed
    {
        get
        {
            return GameManager.BattleSpeed;
        }
        set
        {
            GameManager.BattleSpeed = Mathf.Clamp(value, 0, 7);
        }
    }

    /// <summary>
    /// コマンド記憶
    /// </summary>
    public bool IsRememberCommand
    {
        get
        {
            return GameManager.IsRememberCommand;
        }
        set
        {
            GameManager.IsRememberCommand = value;
        }
    }

    /// <summary>
    /// 各値をリセットする
    /// </summary>
    public void ResetConfig()
    {
        // Each assignment goes through its property setter, so a reset also clamps and updates the
        // audio, graphics and menu objects. Nothing is written to disk until SaveData is called.
        ControlDevice = DEFAULT_CONTROL_DEVICE;
        RetroGraphic = DEFAULT_RETRO_GRAPHIC;
        VolumeBGM = DEFAULT_VOLUME_BGM;
        VolumeSE = DEFAULT_VOLUME_SE;
        CursorSpeed = DEFAULT_CURSOR_SPEED;
        BattleSpeed = DEFAULT_BATTLE_SPEED;
        IsRememberCommand = DEFAULT_REMEMBER_COMMAND;
    }

    /// <summary>
    /// セーブデータの保存
    /// </summary>
    public void SaveData(string fileName)
    {
        // The same values go to the caller's file and then to the shared config file, so the
        // shared file always holds the latest settings, and Awake loads it on the next start.
        SaveDataConfig(fileName);
        SaveDataConfig(GameManager.CONFIG_FILE_NAME);
    }

    /// <summary>
    /// セーブデータの保存
    /// </summary>
    private void SaveDataConfig(string fileName)
    {
        string path = GameManager.SaveDirectory + fileName;
        // These key strings must match the ones read in LoadDataConfig exactly, or that setting
        // falls back to its default on load.
        ES3.Save("ControlDeviceKey", ControlDevice, path);
        ES3.Save("RetroGraphicKey", RetroGraphic, path);
        ES3.Save("VolumeBGMKey", VolumeBGM, path);
        ES3.Save("VolumeSEKey", VolumeSE, path);
        ES3.Save("CursorSpeedKey", CursorSpeed, path);
        ES3.Save("BattleSpeedKey", BattleSpeed, path);
        ES3.Save("IsRememberCommandKey", IsRememberCommand, path);
    }

    /// <summary>
    /// セーブデータの読み込み
    /// </summary>
    public void LoadData(string fileName)
    {
        LoadDataConfig(fileName);
    }

    /// <summary>
    /// セーブデータの読み込み
    /// </summary>
    private void LoadDataConfig(string fileName)
    {
        string path = GameManager.SaveDirectory + fileName;
        // ES3.Load with a default returns that default when the key or file is missing, so a first
        // run gets the DEFAULT_ constants. A stored number outside 0–7, such as 9, is clamped to 7
        // by the setter.
        ControlDevice = ES3.Load("ControlDeviceKey", path, DEFAULT_CONTROL_DEVICE);
        RetroGraphic = ES3.Load("RetroGraphicKey", path, DEFAULT_RETRO_GRAPHIC);
        VolumeBGM = ES3.Load("VolumeBGMKey", path, DEFAULT_VOLUME_BGM);
        VolumeSE = ES3.Load("VolumeSEKey", path, DEFAULT_VOLUME_SE);
        CursorSpeed = ES3.Load("CursorSpeedKey", path, DEFAULT_CURSOR_SPEED);
        BattleSpeed = ES3.Load("BattleSpeedKey", path, DEFAULT_BATTLE_SPEED);
        IsRememberCommand = ES3.Load("IsRememberCommandKey", path, DEFAULT_REMEMBER_COMMAND);
    }

    private void Awake()
    {
        // Running in Awake applies the saved settings to the audio and camera components before
        // any Start method runs.
        LoadData(GameManager.CONFIG_FILE_NAME);
    }

    // Update is called once per frame
    private void Update()
	{

	}

    /// <summary>
    /// デフォルト操作ガイドタイプ
    /// </summary>
    private const ControlDevice DEFAULT_CONTROL_DEVICE = ControlDevice.Retro;

    /// <summary>
    /// デフォルトレトロ表現フラグ
    /// </summary>
    private const bool DEFAULT_RETRO_GRAPHIC = false;

    /// <summary>
    /// デフォルトBGM音量
    /// </summary>
    private const int DEFAULT_VOLUME_BGM = 3;

    /// <summary>
    /// デフォルトSE音量
    /// </summary>
    private const int DEFAULT_VOLUME_SE = 3;

    /// <summary>
    /// デフォルトカーソルスピード
    /// </summary>
    private const int DEFAULT_CURSOR_SPEED = 3;

    /// <summary>
    /// デフォルト戦闘スピード
    /// </summary>
    private const int DEFAULT_BATTLE_SPEED = 3;

    /// <summary>
    /// デフォルトコマンド記憶
    /// </summary>
    private const bool DEFAULT_REMEMBER_COMMAND = false;

    /// <summary>
    /// QuitScene用 CRTエフェクト
    /// </summary>
    [SerializeField]
    private CRTCameraBehaviour crt;

    /// <summary>
    /// QuitScene用 画面を歪めるエフェクト
    /// </summary>
    [SerializeField]
    private PostProcessLayer postProcessLayer;

    /// <summary>
    /// QuitScene用 画面をピクセル風に戻す
    /// </summary>
    [SerializeField]
    private PixelPerfectCamera pixelPerfectCamera;

    /// <summary>
    /// BGM音量調整用変数
    /// </summary>
    [SerializeField]
    private AudioSource audioSourceBGM;

    /// <summary>
    /// BGM音量調整用変数
    /// </summary>
    [SerializeField]
    private AudioSource audioSourceBGMIntro;

    /// <summary>
    /// SE音量調整用変数
    /// </summary>
    [SerializeField]
    private AudioSource audioSourceSE;

    /// <summary>
    /// メインメニュー
    /// カーソルスピード用
    /// </summary>
    [SerializeField]
    private Menu mainMenu;
}
