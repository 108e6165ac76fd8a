/*
 * Defines the hero's special command as an asset that trades defence for attack in battle. On the
 * field it triggers the tile in front, but only when two event-flag conditions hold. Battle and
 * field entries are coroutines driven by the caller, and both read party data through the scene
 * manager's BattleManager, indexed by the party slot. The pre-battle step yields once and does
 * nothing.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

// 勇者
[CreateAssetMenu(menuName = "Command/Hero")]
public class CommandHero : SpecialCommand
{
    /// <summary>
    /// Effect prefab spawned over the hero's battle image when attack rises; it needs an Animator
    /// with a "speed" float parameter.
    /// </summary>
    [SerializeField]
    private GameObject BattleEffectUp;
    /// <summary>
    /// Effect prefab for the defence drop, spawned at the same spot after the attack effect has had
    /// its wait.
    /// </summary>
    [SerializeField]
    private GameObject BattleEffectDown;

    public override IEnumerator BattleAction(RPGSceneManager RPGSceneManager, int party, int target)
    {
        float battleSpeed = RPGSceneManager.BattleSystem.battleSpeed;
        BattleManager BattleManager = RPGSceneManager.BattleManager;
        string charaName = BattleManager.Party[party].charaName;
        RPGSceneManager.BattleSystem.SystemMessage = charaName + "は　ゆうきを　ふりしぼった！";

        AudioManager.PlaySE(commandSE);

        RPGSceneManager.BattleSystem.BattleImageController.PlayAnime(party, "PlayerMagic");
        yield return new WaitForSeconds(1.2f / battleSpeed);

        // The buff only runs while atkBuffBattle is below 2. From 0 it becomes 2 and further uses
        // are refused, and from 1 it becomes 3. Each success also lowers defence by one step, and
        // nothing here bounds how far defence falls.
        if (BattleManager.Party[party].BattleParameter.atkBuffBattle < 2)
        {
            BattleManager.Party[party].BattleParameter.defBuffBattle -= 1;
            BattleManager.Party[party].BattleParameter.atkBuffBattle += 2;
            int targetNumber = party;

            // Instantiate with a parent treats the given position as world space, so the next line
            // re-applies the image's local position inside the image controller.
            GameObject animObj = Instantiate(BattleEffectUp, RPGSceneManager.BattleSystem.BattleImageController.battlePlayerImages[targetNumber].gameObject.transform.localPosition, Quaternion.identity, RPGSceneManager.BattleSystem.BattleImageController.transform);
            animObj.gameObject.transform.localPosition = RPGSceneManager.BattleSystem.BattleImageController.battlePlayerImages[targetNumber].gameObject.transform.localPosition;
            // Setting the animator speed to battleSpeed keeps the effect in step with the waits,
            // which are all divided by the same value.
            animObj.GetComponent<Animator>().SetFloat("speed", battleSpeed);

            RPGSceneManager.BattleSystem.SystemMessage = "こうげきりょくが　あがった！";
            yield return new WaitForSeconds(1.0f / battleSpeed);

            GameObject animObj2 = Instantiate(BattleEffectDown, RPGSceneManager.BattleSystem.BattleImageController.battlePlayerImages[targetNumber].gameObject.transform.localPosition, Quaternion.identity, RPGSceneManager.BattleSystem.BattleImageController.transform);
            animObj2.gameObject.transform.localPosition = RPGSceneManager.BattleSystem.BattleImageController.battlePlayerImages[targetNumber].gameObject.transform.localPosition;
            animObj2.GetComponent<Animator>().SetFloat("speed", battleSpeed);

            RPGSceneManager.BattleSystem.SystemMessage = "ぼうぎょりょくが　さがった…";
            yield return new WaitForSeconds(1.5f / battleSpeed);
        }
        else
        {
            // This is the refusal path taken once the attack buff is already 2 or more; no stats
            // change.
            RPGSceneManager.BattleSystem.SystemMessage = Localize.Get("BATTLE_BUFF_ATK_NO_UP");
            yield return new WaitForSeconds(1.5f / battleSpeed);
        }
    }

    public override IEnumerator PreBattleAction(RPGSceneManager RPGSceneManager, int party, int target)
    {
        yield return null;
    }

    public override IEnumerator FieldAction(RPGSceneManager RPGSceneManager, int party)
    {
        List<string> messageList = new List<string>();
        messageList.Add(RPGSceneManager.BattleManager.Party[party].CharaName + "は　ゆうきをふりしぼった！");
        Vector3Int PlayerDirectionPos = RPGSceneManager.Player.Pos + RPGSceneManager.Player.PlayerDirection;
        Map.Mass frontMass = RPGSceneManager.ActiveMap.GetMassData(PlayerDirectionPos);
        // The front tile reacts only if it accepts this command, the party holds the brave sword
        // and the floor-10 event is not yet cleared. If any of these fails, the no-effect line is
        // appended and shown instead.
        if (frontMass.mapEventTile != null && frontMass.mapEventTile.IsEnableUseCommand(this) && RPGSceneManager.EventFlag.HasBraveSword && !RPGSceneManager.EventFlag.IsClearFloor10Event)
        {
            yield return RPGSceneManager.MessageWindow.ShowMessage("", messageList, true, false);
            yield return frontMass.mapEventTile.UseCommandTile(this);
        }
        else
        {
            messageList.Add("しかし　なにもおこらなかった…");
            yield return RPGSceneManager.MessageWindow.ShowMessage("", messageList, true, false);
        }
    }
}
