/*
 * Drives a shortcut window for field actions. OpenCo shows the window only while the cancel input
 * is held. Each Input coroutine waits briefly, hides the window and then performs its action.
 * Light and mapping first look for a party member who can cast the matching spell, spending that
 * member's MP, and fall back to consuming an item. The stored SpecialCommand is chosen from the
 * sub menu's selected character and later run through FieldAction by the first living party member
 * who owns that same command.
 */
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;

/// <summary>
/// Shortcut window for field actions: monster ward, light, map reveal, and setting or using one
/// stored special command.
/// </summary>
public class ShortCutCommand : MonoBehaviour
{
    public RPGSceneManager RPGSceneManager;
    [SerializeField]
    private GameObject windowObj;
    [SerializeField]
    private Item itemMayoke;
    [SerializeField]
    private Item itemMap;
    [SerializeField]
    private Magic magicMap;
    [SerializeField]
    private Item itemLight;
    [SerializeField]
    private LightMagic magicLight;

    /// <summary>
    /// Shared between OpenCo's label, InputSetCommandCo, which assigns it, and InputUseCommandCo,
    /// which runs it. It stays null until a command is set.
    /// </summary>
    public SpecialCommand SpecialCommand;

    [SerializeField]
    private TextMeshProUGUI commandText;

    private PlayerInput PlayerInput => RPGSceneManager.PlayerInput;

    //戻り値　魔法持ちのPartyの位置　-1がいない
    public int PlayerNumMagic(Magic magic, ref MagicClass magicClass, ref int magicNum, int startNum = 0, bool isUse = false)
    {
        int returnParty = -1;
        magicClass = MagicClass.Mage;
        magicNum = -1;
        //どの魔法なのか確認
        for (int i = 0; i < RPGSceneManager.MagicManager.MageMagic.Length; i++)
        {
            if (magicNum != -1) break;
            if (RPGSceneManager.MagicManager.MageMagic[i] == magic)
            {
                magicClass = MagicClass.Mage;
                magicNum = i;
                break;
            }
        }
        for (int i = 0; i < RPGSceneManager.MagicManager.PriestMagic.Length; i++)
        {
            if (magicNum != -1) break;
            if (RPGSceneManager.MagicManager.PriestMagic[i] == magic)
            {
                magicClass = MagicClass.Priest;
                magicNum = i;
                break;
            }
        }
        for (int i = 0; i < RPGSceneManager.MagicManager.HeroMagic.Length; i++)
        {
            if (magicNum != -1) break;
            if (RPGSceneManager.MagicManager.HeroMagic[i] == magic)
            {
                magicClass = MagicClass.Hero;
                magicNum = i;
                break;
            }
        }


        // Every three spells share one MP level: indices 0–2 use MP[0], 3–5 use MP[1], and index 7
        // uses MP[2].
        int mpLevel = magicNum / 3;

        //魔法持ちか判定
        for (int i = 0; i < RPGSceneManager.BattleManager.Party.Length; i++)
        {
            int searchNum = i + startNum;
            if (searchNum >= RPGSceneManager.BattleManager.Party.Length)
            {
                searchNum -= RPGSceneManager.BattleManager.Party.Length;
            }
            BattlePlayer searchPlayer = RPGSceneManager.BattleManager.Party[searchNum];

            // A member qualifies only if alive, free of the three listed conditions, holding at
            // least 1 MP at that level, and having learned the spell in the matching class list.
            if (searchPlayer != null
                && !searchPlayer.BattleParameter.Dead
                && searchPlayer.BattleParameter.Condition != Condition.ちんもく
                && searchPlayer.BattleParameter.Condition != Condition.まひ
                && searchPlayer.BattleParameter.Condition != Condition.ねむり
                && searchPlayer.BattleParameter.MP[mpLevel] >= 1)
            {
                switch (magicClass)
                {
                    case MagicClass.Mage:
                        if (searchPlayer.BattleParameter.MageMagic[magicNum])
                        {
                            returnParty = searchNum;
                        }
                        break;
                    case MagicClass.Priest:
                        if (searchPlayer.BattleParameter.PriestMagic[magicNum])
                        {
                            returnParty = searchNum;
                        }
                        break;
                    case MagicClass.Hero:
                        if (searchPlayer.BattleParameter.HeroMagic[magicNum])
                        {
                            returnParty = searchNum;
                        }
                        break;
                }
            }
            if (returnParty != -1)
            {
                break;
            }
        }
        // MP is spent only when isUse is set, and only from the member that was returned.
        if (returnParty != -1 && isUse)
        {
            RPGSceneManager.BattleManager.Party[returnParty].BattleParameter.MP[mpLevel]--;
        }
        return returnParty;
    }

    //アニメーション
    public IEnumerator OpenCo()
    {
        if (SpecialCommand != null)
        {
            commandText.text = SpecialCommand.CommandName;
        }
        else
        {
            commandText.text = Localize.Get("ENENT_MESSAGE56"); //ショートカットプラグイン
        }

        yield return new WaitForSeconds(0.15f);

        windowObj.SetActive(true);

        //入力終了まで待機
        while (
            RPGSceneManager.IsInputEnable
            && PlayerInput.currentActionMap[RPGSceneManager.INPUT_CANCEL].IsPressed()
            && !RPGSceneManager.Player.IsMoving) yield return null;

        windowObj.SetActive(false);
    }

    //リレミト
    public IEnumerator InputMayokeCo()
    {
        yield return new WaitForSeconds(0.15f);

        windowObj.SetActive(false);
        // The ward item is consumed only after the ward has been set.
        if (RPGSceneManager.BattleManager.Items.Contains(itemMayoke))
        {
            yield return RPGSceneManager.MessageWindow.ShowMessage(Localize.Get("ENENT_MESSAGE13"), isEnableAutoPrefix: false);
            // The ward length is read from the item's magic, which must be a MayokeMagic.
            RPGSceneManager.Player.Mayoke(((MayokeMagic)itemMayoke.Magic).CountMayoke);
            RPGSceneManager.BattleManager.Items.Remove(itemMayoke);
        }
        else
        {
            yield return RPGSceneManager.MessageWindow.ShowMessage(Localize.Get("ENENT_MESSAGE51").Replace("{item}", itemMayoke.NameItem), isEnableAutoPrefix: false);
        }
    }

    //アバカム
    public IEnumerator InputLightCo()
    {
        yield return new WaitForSeconds(0.15f);

        windowObj.SetActive(false);

        //魔法を使う
        MagicClass MagicClass = MagicClass.Mage;
        int magicNum = -1;
        // Casting is tried before the item. The search starts at the top character and spends MP
        // immediately, so the item is used only when no one can cast.
        int playerNum = PlayerNumMagic(magicLight, ref MagicClass, ref magicNum, RPGSceneManager.TopCharacterNum, true);
        if (playerNum != -1)
        {
            string playerName = RPGSceneManager.BattleManager.Party[playerNum].charaName;
            yield return RPGSceneManager.MessageWindow.ShowMessage(Localize.Get("ENENT_MESSAGE52").Replace("{magic}", magicLight.Name).Replace("{name}", playerName), isEnableAutoPrefix: false);
            yield return RPGSceneManager.MapManager.DungeonLight.LightUp(magicLight.LightSize);
        }

        else if (RPGSceneManager.BattleManager.Items.Contains(itemLight))
        {
            yield return RPGSceneManager.MessageWindow.ShowMessage(Localize.Get("ENENT_MESSAGE53").Replace("{item}", itemLight.NameItem), isEnableAutoPrefix: false);
            // The item's magic must be a LightMagic, because its LightSize sets the light radius.
            yield return RPGSceneManager.MapManager.DungeonLight.LightUp(((LightMagic)itemLight.Magic).LightSize);
            RPGSceneManager.BattleManager.Items.Remove(itemLight);
        }
        else
        {
            yield return RPGSceneManager.MessageWindow.ShowMessage(Localize.Get("ENENT_MESSAGE51").Replace("{item}", itemLight.NameItem), isEnableAutoPrefix: false);
        }
    }

    //ホイミ
    public IEnumerator InputHealCo()
    {
        // Only waits and closes the window; no heal is performed here.
        yield return new WaitForSeconds(0.15f);

        windowObj.SetActive(false);
    }

    //トヘロス
    public IEnumerator InputMappingCo()
    {
        yield return new WaitForSeconds(0.15f);

        windowObj.SetActive(false);
        //魔法を使う
        MagicClass MagicClass = MagicClass.Mage;
        int magicNum = -1;
        int playerNum = PlayerNumMagic(magicMap, ref MagicClass, ref magicNum, RPGSceneManager.TopCharacterNum, true);
        if (playerNum != -1)
        {
            string playerName = RPGSceneManager.BattleManager.Party[playerNum].charaName;
            yield return RPGSceneManager.MessageWindow.ShowMessage(Localize.Get("ENENT_MESSAGE52").Replace("{magic}", magicMap.Name).Replace("{name}", playerName), isEnableAutoPrefix: false);
            // The map data is filled in before the map view opens, so the view shows the newly
            // revealed area.
            RPGSceneManager.MapManager.Mapping(RPGSceneManager.Player);
            //マップ表示
            yield return RPGSceneManager.DungeonMap.ViewMap(RPGSceneManager.MapManager, RPGSceneManager.Player);
        }
        else if (RPGSceneManager.BattleManager.Items.Contains(itemMap))
        {
            yield return RPGSceneManager.MessageWindow.ShowMessage(Localize.Get("ENENT_MESSAGE53").Replace("{item}", itemMap.NameItem), isEnableAutoPrefix: false);
            RPGSceneManager.MapManager.Mapping(RPGSceneManager.Player);
            //マップ表示
            yield return RPGSceneManager.DungeonMap.ViewMap(RPGSceneManager.MapManager, RPGSceneManager.Player);
            // The map item is removed only after the map view coroutine has returned.
            RPGSceneManager.BattleManager.Items.Remove(itemMap);
        }
        else
        {
            yield return RPGSceneManager.MessageWindow.ShowMessage(Localize.Get("ENENT_MESSAGE51").Replace("{item}", itemMap.NameItem), isEnableAutoPrefix: false);
        }
    }

    public IEnumerator InputSetCommandCo()
    {
        yield return new WaitForSeconds(0.15f);

        windowObj.SetActive(false);
        // The sub menu's race-or-class choice decides which of the selected character's two
        // commands becomes the shortcut. Setting one replaces any command stored before.
        if (RPGSceneManager.SubMenu.IsSelectedRaceSkill)
        {
            SpecialCommand = RPGSceneManager.SubMenu.BattlePlayer.BattleParameter.RaceCommand;
        }
        else
        {
            SpecialCommand = RPGSceneManager.SubMenu.BattlePlayer.BattleParameter.ClassCommand;
        }

        commandText.text = SpecialCommand.CommandName;

        yield return RPGSceneManager.MessageWindow.ShowMessage(Localize.Get("ENENT_MESSAGE55").Replace("{skill}", SpecialCommand.CommandName), isEnableAutoPrefix: false);

    }

    public IEnumerator InputUseCommandCo()
    {
        yield return new WaitForSeconds(0.15f);

        windowObj.SetActive(false);

        if (SpecialCommand == null)
        {
            yield return RPGSceneManager.MessageWindow.ShowMessage(Localize.Get("ENENT_MESSAGE58"), isEnableAutoPrefix: false);
            yield break;
        }
        int party = -1;
        // Picks the first living member whose class or race command is this same asset, so a
        // stored command does nothing while its owner is dead or absent.
        for (int i = 0; i < RPGSceneManager.BattleManager.Party.Length; i++)
        {
            if (RPGSceneManager.BattleManager.Party[i] == null || RPGSceneManager.BattleManager.Party[i].BattleParameter.Dead)
            {
                continue;
            }
            if (RPGSceneManager.BattleManager.Party[i].BattleParameter.ClassCommand == SpecialCommand)
            {
                party = i;
                break;
            }
            else if (RPGSceneManager.BattleManager.Party[i].BattleParameter.RaceCommand == SpecialCommand)
            {
                party = i;
                break;
            }
        }

        if (party == -1)//いないったらいない
        {
            yield return RPGSceneManager.MessageWindow.ShowMessage(Localize.Get("ENENT_MESSAGE57").Replace("{skill}", SpecialCommand.CommandName), isEnableAutoPrefix: false);
        }
        else
        {
            // The member's index is passed on, so the command's field action speaks and acts as
            // that member.
            yield return SpecialCommand.FieldAction(RPGSceneManager, party);
        }
    }

    void Start()
    {
        // The window starts hidden and is shown only inside OpenCo.
        windowObj.SetActive(false);
    }

    void Update()
    {

    }
}
