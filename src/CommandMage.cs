/*
 * Defines the mage's special command, which in battle casts whatever magic the equipped rod
 * carries. On the field it triggers a command tile in front of or under the player. The battle
 * path stops early with a message when nothing is equipped, or when the weapon is not a rod
 * holding magic. The target passed in by the caller is ignored, and a new one is drawn at random
 * from the group the magic aims at.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

// 魔法使い
// 杖に依存
[CreateAssetMenu(menuName = "Command/Mage")]
public class CommandMage : SpecialCommand
{
    /// <summary>
    /// Used only for the field flash; the battle flash takes the colour from the rod's magic
    /// instead.
    /// </summary>
    [SerializeField] private Color color; // フラッシュ色

    public override IEnumerator BattleAction(RPGSceneManager RPGSceneManager, int party, int target)
    {
        // 装備している魔法の杖を使う
        float battleSpeed = RPGSceneManager.BattleSystem.battleSpeed;
        BattleManager BattleManager = RPGSceneManager.BattleManager;
        string charaName = BattleManager.Party[party].charaName;
        Weapon weapon = BattleManager.Party[party].BattleParameter.AttackWeapon;

        // The attack animation starts before any check, so it plays even when the command then
        // fails.
        RPGSceneManager.BattleSystem.BattleImageController.PlayAnime(party, "PlayerAttack");

        if (weapon == null)
        {
            RPGSceneManager.BattleSystem.SystemMessage = charaName + "は　なにも　もっていない！";
            yield return new WaitForSeconds(1.2f / battleSpeed);
            yield break;
        }
        RPGSceneManager.BattleSystem.SystemMessage = charaName + "は　" + weapon.NameItem + "を　ふりかざした！";
        // Any non-rod weapon, or a rod with no magic, only shows the swing and the no-effect
        // message, with two waits scaled by battleSpeed.
        if (weapon.WeaponKind != WeaponKind.Rod || weapon.Magic == null)
        {
            yield return new WaitForSeconds(1.2f / battleSpeed);
            RPGSceneManager.BattleSystem.SystemMessage = "しかし　なにも　おこらなかった！";
            yield return new WaitForSeconds(1.2f / battleSpeed);
            yield break;
        }
        // The command sound and flash happen only once a usable rod magic is confirmed.
        AudioManager.PlaySE(commandSE);
        yield return RPGSceneManager.BattleSystem.MagicFlash(weapon.Magic.Color);
        int randomTarget;
        // Enemy and Party magic get a random enemy-group or party index; None and any other value
        // fall back to index 0.
        switch (weapon.Magic.MagicBattleTarget)
        {
            case BattleTarget.Enemy:
                randomTarget = RPGSceneManager.BattleSystem.RandomTargetEnemyGroup();
                break;
            case BattleTarget.Party:
                randomTarget = RPGSceneManager.BattleSystem.RandomTargetParty();
                break;
            case BattleTarget.None:
                randomTarget = 0;
                break;
            default:
                randomTarget = 0;
                break;
        }
        // The magic's own BattleAction then runs with the mage as caster and the drawn target, and
        // this coroutine waits for it to finish.
        yield return weapon.Magic.BattleAction(RPGSceneManager, party, randomTarget);
    }

    public override IEnumerator PreBattleAction(RPGSceneManager RPGSceneManager, int party, int target)
    {
        yield return null;
    }

    public override IEnumerator FieldAction(RPGSceneManager RPGSceneManager, int party)
    {
        List<string> messageList = new List<string>();
        string partyCharaName = RPGSceneManager.BattleManager.Party[party].CharaName;
        messageList.Add(partyCharaName + "は　まほうのちからを　ねりあげた！");
        Vector3Int PlayerOnPos = RPGSceneManager.Player.Pos;
        Vector3Int PlayerDirectionPos = RPGSceneManager.Player.Pos + RPGSceneManager.Player.PlayerDirection;
        Map.Mass frontMass = RPGSceneManager.ActiveMap.GetMassData(PlayerDirectionPos);
        Map.Mass onMass = RPGSceneManager.ActiveMap.GetMassData(PlayerOnPos);
        // The square in front is checked first, so it wins when both it and the player's own
        // square accept this command.
        if (frontMass.mapEventTile != null && frontMass.mapEventTile.IsEnableUseCommand(this))
        {
            yield return RPGSceneManager.MessageWindow.ShowMessage("", messageList, true, false);
            yield return RPGSceneManager.Flash.FlashMagic(color, RPGSceneManager.Player, true);
            yield return frontMass.mapEventTile.UseCommandTile(this);
        }
        else if (onMass.mapEventTile != null && onMass.mapEventTile.IsEnableUseCommand(this))
        {
            yield return RPGSceneManager.MessageWindow.ShowMessage("", messageList, true, false);
            yield return RPGSceneManager.Flash.FlashMagic(color, RPGSceneManager.Player, true);
            yield return onMass.mapEventTile.UseCommandTile(this);
        }
        else
        {
            messageList.Add("しかし　なにもおこらなかった…");
            yield return RPGSceneManager.MessageWindow.ShowMessage("", messageList, true, false);
        }
    }
}
