/*
 * A one-time scripted event guarded by IsClearFloor10Event. While the flag is false, stepping on
 * the tile shows messages and moves the player two cells down. A special command then plays the
 * cutscene. It silences the BGM, plays sounds and flashes, and shows two messages naming the main
 * character. It then cures the curse and swaps that character's weapon for swordNew, walks the
 * player two cells up at a set speed, and shows messagesEvent.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EventTileFloor10 : MapEventTile
{
    [SerializeField] List<string> messages;
    [SerializeField] List<string> messagesEvent;
    [SerializeField] Item swordOld;
    [SerializeField] Weapon swordNew;
    [SerializeField] AudioClip se;
    [SerializeField] AudioClip seYuki;

    public override IEnumerator OnTile(Player player = null)
    {
        if(RPGSceneManager.EventFlag.IsClearFloor10Event == false)
        {
            yield return RPGSceneManager.MessageWindow.ShowMessage("", messages);

            // Two downward moves of one cell each; the animation is stopped only after both
            // finish.
            yield return RPGSceneManager.Player.MovePlayerNoEventCo(Vector3Int.down);
            yield return RPGSceneManager.Player.MovePlayerNoEventCo(Vector3Int.down);
            RPGSceneManager.Player.StopAnimation();
        }
    }

    public override IEnumerator InspectTile(Player player = null)
    {
        yield break;
    }

    public override IEnumerator UseCommandTile(SpecialCommand command, Player player = null)
    {
        // The flag is set at the very start of the cutscene, before any wait. A command issued
        // while the cutscene plays therefore takes this empty branch.
        if(RPGSceneManager.EventFlag.IsClearFloor10Event == true)
        {
            //なにもない
            yield break;
        }
        else
        {
            //極光石をつかう　
            RPGSceneManager.EventFlag.IsClearFloor10Event = true;
            AudioManager.DestroyBgm();
            yield return new WaitForSeconds(3);

            AudioManager.PlaySE(seYuki);

            yield return RPGSceneManager.Flash.FlashMagic(default(Color), RPGSceneManager.Player, false);
            
            // The name is read once and used in both cutscene messages.
            string cName = RPGSceneManager.BattleManager.MainCharacterName;

            yield return RPGSceneManager.MessageWindow.ShowMessage(Localize.Get("ENENT_MESSAGE37").Replace("{name}", cName), null, false);

            yield return new WaitForSeconds(1);

            AudioManager.PlaySE(se);
            yield return RPGSceneManager.Flash.FlashOne(RPGSceneManager.Player);

            yield return new WaitForSeconds(2);

            yield return RPGSceneManager.MessageWindow.ShowMessage(Localize.Get("ENENT_MESSAGE38").Replace("{name}", cName), null, false);
            yield return new WaitForSeconds(1);

            
            RPGSceneManager.BattleManager.MainCharacter.CureCurse();

            //主人公の装備をチェンジ
            if (RPGSceneManager.BattleManager.MainCharacter.BattleParameter.AttackWeapon != null)
            {
                // Whatever weapon is equipped goes back into Items first, so it is kept when the
                // weapon is replaced.
                RPGSceneManager.BattleManager.Items.Add(RPGSceneManager.BattleManager.MainCharacter.BattleParameter.AttackWeapon);
            }

            // List.Remove drops the first swordOld in Items and does nothing if there is none. If
            // swordOld was the equipped weapon, the Add above and this Remove cancel out.
            RPGSceneManager.BattleManager.Items.Remove(swordOld);
            // swordNew is equipped directly and never placed in Items.
            RPGSceneManager.BattleManager.MainCharacter.BattleParameter.AttackWeapon = swordNew;

            // The changed speed applies to the two scripted moves below; ResetSpeed at the end
            // restores it.
            RPGSceneManager.Player.SetSpeed(3f);
         
            // The map BGM restarts here because DestroyBgm stopped it at the start of the
            // cutscene.
            RPGSceneManager.ActiveMap.PlayBGM();
            yield return new WaitForSeconds(1.5f);

            yield return RPGSceneManager.Player.MovePlayerNoEventCo(Vector3Int.up);
            RPGSceneManager.Player.StopAnimation();
            yield return new WaitForSeconds(3);
            
            yield return RPGSceneManager.Player.MovePlayerNoEventCo(Vector3Int.up);
            RPGSceneManager.Player.StopAnimation();
         
            yield return new WaitForSeconds(1);
            
            yield return RPGSceneManager.MessageWindow.ShowMessage("", messagesEvent);

            RPGSceneManager.Player.ResetSpeed();
        }
    }

    public override IEnumerator UseMagicTile(Magic magic, Player player = null)
    {
        yield return null;
    }
}
