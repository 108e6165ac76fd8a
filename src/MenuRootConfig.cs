/*
 * Config menu root that turns left/right input on the current item into changes on ConfigManager,
 * and keeps the value texts and the description line in sync. Items are told apart by their
 * visible label: CurrentItem.Text is compared with the label constants, so a label changed in the
 * scene without its constant stops responding. Value changes go through ConfigManager's property
 * setters, which clamp and apply them, and this class redraws the text afterwards.
 */
using System;
using TMPro;
using UnityEngine;

/// <summary>
/// ゲーム設定のメニューのルート要素を管理
/// </summary>
public class MenuRootConfig : MenuRoot
{
    /// <summary>
    /// 設定のタイプとデータの取得用
    /// </summary>
    [SerializeField]
    private ConfigManager configManager;

    /// <summary>
    /// 操作ガイドタイプ用テキスト
    /// </summary>
    [SerializeField]
    private TextMeshProUGUI textControlDevice;

    /// <summary>
    /// レトログラフィック用テキスト
    /// </summary>
    [SerializeField]
    private TextMeshProUGUI textRetro;

    /// <summary>
    /// BGMの音量用テキスト
    /// </summary>
    [SerializeField]
    private TextMeshProUGUI textBGM;

    /// <summary>
    /// SEの音量用テキスト
    /// </summary>
    [SerializeField]
    private TextMeshProUGUI textSE;

    /// <summary>
    /// カーソルスピード用テキスト
    /// </summary>
    [SerializeField]
    private TextMeshProUGUI textCursorSpeed;

    /// <summary>
    /// 戦闘スピード用テキスト
    /// </summary>
    [SerializeField]
    private TextMeshProUGUI textBattleSpeed;

    /// <summary>
    /// 戦闘コマンド記憶用テキスト
    /// </summary>
    [SerializeField]
    private TextMeshProUGUI textBattleRemember;

    /// <summary>
    /// 項目説明
    /// </summary>
    [SerializeField]
    private TextMeshProUGUI textDescription;

    /// <summary>
    /// 操作ガイドのタイプ
    /// </summary>
    private const string CONTROL_DEVICE = "そうさガイド";

    /// <summary>
    /// レトログラフィック
    /// </summary>
    private const string RETRO_GRAPHIC = "レトログラフィック";

    /// <summary>
    /// ＢＧＭの音量
    /// </summary>
    private const string BGM_VOLUME = "ＢＧＭおんりょう";

    /// <summary>
    /// ＳＥの音量
    /// </summary>
    private const string SE_VOLUME = "ＳＥおんりょう";

    /// <summary>
    /// カーソルのスピード
    /// </summary>
    private const string CURSOR_SPEED = "カーソルそくど";

    /// <summary>
    /// バトルのスピード
    /// </summary>
    private const string BATTLE_SPEED = "バトルスピード";

    /// <summary>
    /// バトルのコマンド記憶
    /// </summary>
    private const string BATTLE_REMEMBER = "バトルコマンドきおく";

    /// <summary>
    /// 設定のデフォルトに戻す
    /// </summary>
    private const string SET_DEFAULT = "しょきせっていに　もどす";

    /// <summary>
    /// インデックスを右に動かす
    /// </summary>
    override public void InputRight()
    {
        // The base class handles its own input first, and the selected setting is then stepped
        // upward.
        base.InputRight();
        SettingConfig(true);
    }

    /// <summary>
    /// インデックスを左に動かす
    /// </summary>
    override public void InputLeft()
    {
        base.InputLeft();
        // Same as InputRight, but the selected setting is stepped downward.
        SettingConfig(false);
    }

    /// <summary>
    /// メニューが切り替わる時
    /// SetRootChildrenの中から呼ばれる
    /// </summary>
    override public void ChangeMenuRoot()
    {
        base.ChangeMenuRoot();
        // All seven value texts are redrawn when the menu root changes, so values changed
        // elsewhere, such as by ResetConfig or a load, are shown.
        UpdateText();
    }

    /// <summary>
    /// テキストを更新する
    /// </summary>
    public void UpdateText()
    {
        //操作タイプ
        textControlDevice.text = configManager.ControlDevice.ToString();

        //レトログラフィックス
        textRetro.text = configManager.RetroGraphic ? "ＯＮ" : "ＯＦＦ";

        //BGMのボリューム
        textBGM.text = StringWidthConverter.ConvertToFullWidth(configManager.VolumeBGM.ToString());

        //SEのボリューム
        textSE.text = StringWidthConverter.ConvertToFullWidth(configManager.VolumeSE.ToString());

        //カーソルスピード
        textCursorSpeed.text = StringWidthConverter.ConvertToFullWidth(configManager.CursorSpeed.ToString());

        //バトルスピード
        textBattleSpeed.text = StringWidthConverter.ConvertToFullWidth(configManager.BattleSpeed.ToString());

        //バトルのコマンド記憶
        textBattleRemember.text = configManager.IsRememberCommand ? "ＯＮ" : "ＯＦＦ";
    }

    /// <summary>
    /// 設定メニューの操作
    /// </summary>
    private void SettingConfig(bool right)
    {
        // The decide sound plays on every left/right press, including labels this switch ignores,
        // such as the reset item.
        AudioManager.PlayDecideSE();
        int device;
        // Dispatch is by the item's label text, which must equal one of the constants character
        // for character, including full-width letters.
        switch (CurrentItem.Text)
        {
            case CONTROL_DEVICE:
                //ゲームパッド
                //キーボード
                //マウス
                device = (int)configManager.ControlDevice;
                // The enum is stepped as an int and wrapped with its value count, which relies on
                // its values running 0, 1, 2 and so on. With three values, right from 2 gives 3
                // and wraps to 0, and left from 0 gives -1 and wraps to 2.
                if (right)
                {
                    device++;
                    if (device >= Enum.GetValues(typeof(ControlDevice)).Length)
                    {
                        device = 0;
                    }
                }
                else
                {
                    device--;
                    if (device < 0)
                    {
                        device = Enum.GetValues(typeof(ControlDevice)).Length - 1;
                    }
                }
                // Assigning through the property stores the new device in GameManager.
                configManager.ControlDevice = (ControlDevice)device;

                //テキストの置き換え
                textControlDevice.text = configManager.ControlDevice.ToString();
                break;
            // Toggling through the property switches the CRT, post-process and pixel-perfect
            // components at once.
            case RETRO_GRAPHIC:
                //レトログラフィック
                configManager.RetroGraphic = !configManager.RetroGraphic;

                //テキストの置き換え
                textRetro.text = configManager.RetroGraphic ? "ＯＮ" : "ＯＦＦ";
                break;
            case BGM_VOLUME:
                //ＢＧＭの音量
                if (right)
                {
                    // No range check is needed here because the setter clamps: at 7, another right
                    // press stores 7 again and the text still shows 7 in full width.
                    configManager.VolumeBGM++;
                }
                else
                {
                    configManager.VolumeBGM--;
                }
                //テキストの置き換え
                textBGM.text = StringWidthConverter.ConvertToFullWidth(configManager.VolumeBGM.ToString());
                break;
            case SE_VOLUME:
                //ＳＥの音量
                if (right)
                {
                    // SE volume steps the same way and is bounded by the same clamp.
                    configManager.VolumeSE++;
                }
                else
                {
                    configManager.VolumeSE--;
                }
                //テキストの置き換え
                textSE.text = StringWidthConverter.ConvertToFullWidth(configManager.VolumeSE.ToString());
                break;
            case CURSOR_SPEED:
                //カーソルスピード
                if (right)
                {
                    // Through its setter, cursor speed also calls SetParameter on the main menu
                    // when one is assigned.
                    configManager.CursorSpeed++;
                }
                else
                {
                    configManager.CursorSpeed--;
                }
                //テキストの置き換え
                textCursorSpeed.text = StringWidthConverter.ConvertToFullWidth(configManager.CursorSpeed.ToString());
                break;
            case BATTLE_SPEED:
                //バトルスピード
                if (right)
                {
                    // Battle speed is only stored in GameManager, and nothing else is refreshed
                    // here.
                    configManager.BattleSpeed++;
                }
                else
                {
                    configManager.BattleSpeed--;
                }
                //テキストの置き換え
                textBattleSpeed.text = StringWidthConverter.ConvertToFullWidth(configManager.BattleSpeed.ToString());
                break;
            // A plain toggle: either direction flips it.
            case BATTLE_REMEMBER:
                //バトルコマンド記憶
                configManager.IsRememberCommand = !configManager.IsRememberCommand;

                //テキストの置き換え
                textBattleRemember.text = configManager.IsRememberCommand ? "ＯＮ" : "ＯＦＦ";
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// インデックスを反映
    /// </summary>
    override protected void IndexSetting()
    {
        // The description is refreshed after the base index handling, on each cursor move.
        base.IndexSetting();
        SettingDescription();
    }

    /// <summary>
    /// 説明の設定
    /// </summary>
    private void SettingDescription()
    {
        // Labels with no case here get an empty description. SET_DEFAULT does have a description
        // here, even though SettingConfig ignores it on left/right.
        switch (CurrentItem.Text)
        {
            case CONTROL_DEVICE:
                //操作ガイド
                textDescription.text = "ゲームちゅうの　そうさガイドの　タイプを　へんこうします";
                break;
            case RETRO_GRAPHIC:
                //レトログラフィック
                textDescription.text = "がめんを　レトロふうに　にじませます";
                break;
            case BGM_VOLUME:
                //ＢＧＭの音量
                textDescription.text = "ＢＧＭのおんりょうを　ちょうせいします" +
                    "\r\nおそい　０　１　２　３　４　５　６　７　はやい";
                break;
            case SE_VOLUME:
                //ＳＥの音量
                textDescription.text = "ＳＥのおんりょうを　ちょうせいします" +
                    "\r\nおそい　０　１　２　３　４　５　６　７　はやい";
                break;
            case CURSOR_SPEED:
                //カーソルスピード
                textDescription.text = "カーソルのいどうそくどを　ちょうせいします" +
                    "\r\nおそい　０　１　２　３　４　５　６　７　はやい";
                break;
            case BATTLE_SPEED:
                //バトルスピード
                textDescription.text = "せんとうの　スピードを　ちょうせいします" +
                    "\r\nおそい　０　１　２　３　４　５　６　７　はやい";
                break;
            case SET_DEFAULT:
                //設定のデフォルトに戻す
                textDescription.text = "せっていを　デフォルトに　もどします";
                break;
            case BATTLE_REMEMBER:
                //バトルコマンド記憶
                textDescription.text = "バトルでえらんだコマンドを　きおくします";
                break;
            default:
                //その他
                textDescription.text = "";
                break;
        }
    }
}
