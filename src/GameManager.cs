/*
 * Holds static game settings, save-file names, save keys and a play-time counter. The settings are
 * plain integers that properties turn into runtime values: volume fractions, a cursor frame count
 * and a battle speed multiplier. The component fixes the frame rate in Start and adds each frame's
 * time to TimeCounter in Update; TimeCounterText formats that counter.
 */
using System;
using UnityEngine;

public class GameManager : MonoBehaviour
{
    public static bool IsTrial = true;
    public static int FloorNumTrial = 3;
    public static bool IsEasyMode = false;
    public static ControlDevice ControlDevice = ControlDevice.Retro;
    public static bool RetroGraphic = false;
    public static int VolumeBGMint = 3;
    public static int VolumeSEint = 3;
    public static int CursorSpeed = 3;
    public static int BattleSpeed = 3;

    public static string TimeCounterText
    {
        get
        {
            return TimeCounter2Text(TimeCounter);
        }
    }

    public static string TimeCounter2Text(double time)
    {
        // Truncates to whole seconds, and hours are neither padded nor wrapped: 3725.9 becomes
        // 1:02:05.
        int t = (int)time;
        int counterH = t / 60 / 60;
        int counterM = (t / 60) % 60;
        int counterS = t % 60;
        return counterH.ToString() + ":" + counterM.ToString("D2") + ":" + counterS.ToString("D2");
    }

    public static float VolumeBGM
    {
        get
        {
            // The integer level is divided by 7, so level 3 gives about 0.43 and level 7 gives 1.
            return VolumeBGMint * 1.0f / 7.0f;
        }
    }

    public static float VolumeSE
    {
        get
        {
            return VolumeSEint * 1.0f / 7.0f;
        }
    }

    public static int CursorSpeedFrame
    {
        get
        {
            // Speed 0 returns 99999, far above any other result. Otherwise the result is 60 minus
            // 6 per step, so speed 3 gives 42 and speed 10 gives 0.
            if (CursorSpeed == 0) return 99999;
            return 60 - CursorSpeed * 6;
        }
    }

    public static float BattleSpeedFloat
    {
        get
        {
            // Levels 0 to 7 map to a multiplier from 1 up to 3.5, and any other level falls back
            // to 1.
            switch (BattleSpeed)
            {
                case 0:
                    return 1f;
                case 1:
                    return 1.1f;
                case 2:
                    return 1.2f;
                case 3:
                    return 1.3f;
                case 4:
                    return 1.5f;
                case 5:
                    return 2f;
                case 6:
                    return 2.5f;
                case 7:
                    return 3.5f;
                default:
                    return 1f;
            }
        }
    }

    public const string CHUDAN_FILE_NAME = "SaveFileTemp.es3";                          // 中断セーブファイル名
    public const string CONFIG_FILE_NAME = "SaveFileConfig.es3";                        // コンフィグセーブファイル名
    public const string SaveDirectory = "SaveData/";                                   // セーブファイルのフォルダ
    /// <summary>
    /// SaveFileTemp is an alias of CHUDAN_FILE_NAME, so both hold the same string.
    /// </summary>
    public const string SaveFileTemp = CHUDAN_FILE_NAME;

    // セーブデータのキー
    public const string MonsterIndexKey = "MonsterIndexKey";
    public const string MonsterIndexLookKey = "MonsterIndexLookKey";
    public const string EventFlagKey = "EventFlagKey";
    public const string InDugeonKey = "InDugeonKey";
    public const string PlayerPosKey = "PlayerPosKey";
    public const string MapSaveDataKey = "MapSaveDataKey";
    public const string LightRudiusKey = "LightRudiusKey";
    public const string MoneyKey = "MoneyKey";
    public const string PartyKey = "PartyKey";
    public const string ItemsKey = "ItemsKey";
    public const string CursedItemsKey = "CursedItemsKey";
    public const string PlayableCharaKey = "PlayableCharaKey";
    public const string FormationFrontThreeKey = "FormationFrontThreeKey";
    public const string ShopItemsStockKey = "ShopItemsStockKey";
    public const string IsEasyModeKey = "IsEasyModeKey";
    public const string ShortCutCommandKey = "ShortCutCommandKey";
    public const string LastSaveTimeKey = "LastSaveTimeKey";
    public const string TimeCounterKey = "TimeCounterKey";
    public const string LoadDataNumKey = "LoadDataNumKey";
    public const string PartySpriteKey = "PartySpriteKey";
    public const string PartyNameKey = "PartyNameKey";
    public const string PartyLevelKey = "PartyLevelKey";

    public static int LoadDataNum = 0;
    public static double TimeCounter;                                                   // タイムカウンター
    public static bool IsRememberCommand;                                               // コマンド位置を記憶するか
    public static DateTime LastSaveTime;

    private void Start()
    {
        // vSyncCount must be 0 for Application.targetFrameRate to take effect; the frame rate is
        // capped at 60.
        QualitySettings.vSyncCount = 0;
        Application.targetFrameRate = 60;
    }

    private void Update()
    {
        // Time.deltaTime is scaled time, so the counter stops while Time.timeScale is 0. It also
        // counts only while this component is enabled in a loaded scene.
        TimeCounter += Time.deltaTime;
    }
}
