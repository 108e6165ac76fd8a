/*
 * Implements a special command asset. In battle it plays an effect over one enemy, opens that
 * enemy's monster-index page and registers the enemy. On the field it reports the party's floor
 * and coordinates in a message. BattleAction is a coroutine whose waits are divided by the battle
 * speed, so faster settings shorten them. PreBattleAction only yields one frame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName = "Command/Explorer")]
public class CommandExplorer : SpecialCommand
{
    /// <summary>
    /// Prefab spawned over the targeted enemy. It must carry an Animator, because BattleAction sets
    /// its "speed" parameter right after instantiating it.
    /// </summary>
    [SerializeField]
    private GameObject BattleEffect;

    public override IEnumerator BattleAction(RPGSceneManager RPGSceneManager, int party, int target)
    {
        float battleSpeed = RPGSceneManager.BattleSystem.battleSpeed;
        BattleManager BattleManager = RPGSceneManager.BattleManager;

        // The raw target is mapped once to an index that is used for Encounter.Enemies and
        // EnemiesPosition alike, so both lists must share the same order.
        int targetNumber = RPGSceneManager.BattleSystem.TargetNumber(target);
        string cName = BattleManager.Party[party].charaName;
        string eName = RPGSceneManager.BattleSystem.Encounter.Enemies[targetNumber].Name;

        RPGSceneManager.BattleSystem.SystemMessage = Localize.Get("BATTLE_PARTY_ACTION1").Replace("{name}", cName).Replace("{enemy}", eName);

        // Only the attacker's cast animation depends on IsNotCommand; the effect, messages and
        // index registration run either way.
        if (!IsNotCommand)
        {
            RPGSceneManager.BattleSystem.BattleImageController.PlayAnime(party, "PlayerMagic");
        }
        GameObject effect = Instantiate(BattleEffect, RPGSceneManager.BattleSystem.Encounter.EnemiesPosition[targetNumber], Quaternion.identity, RPGSceneManager.BattleSystem.EnemyImageController.transform);
        // The position is reapplied as a local position, so the stored enemy position is read
        // relative to the enemy image controller the effect is parented to.
        effect.gameObject.transform.localPosition = RPGSceneManager.BattleSystem.Encounter.EnemiesPosition[targetNumber];
        effect.GetComponent<Animator>().SetFloat("speed", battleSpeed);
        // At battleSpeed 2 this waits 1 second, and at 0.5 it waits 4 seconds.
        yield return new WaitForSeconds(2f / battleSpeed);

        AudioManager.PlayDecideSE();

        RPGSceneManager.BattleSystem.SystemMessage = Localize.Get("BATTLE_PARTY_ACTION2").Replace("{name}", cName).Replace("{enemy}", eName);

        //モンスター図鑑発動
        yield return RPGSceneManager.MonsterIndexPage.LookMonsterCo(RPGSceneManager.BattleSystem.Encounter.Enemies[targetNumber]);

        AudioManager.PlayDecideSE();

        yield return new WaitForSeconds(0.5f / battleSpeed);

        // Registration waits until the index page coroutine has finished and the short pause has
        // elapsed.
        RPGSceneManager.MonsterIndex.RegisterIndex(RPGSceneManager.BattleSystem.Encounter.Enemies[targetNumber], true);//図鑑登録

    }

    public override IEnumerator PreBattleAction(RPGSceneManager RPGSceneManager, int party, int target)
    {
        yield return null;
    }


    public override IEnumerator FieldAction(RPGSceneManager RPGSceneManager, int party)
    {
        List<string> messageList = new List<string>();

        string playerName = RPGSceneManager.BattleManager.Party[party].CharaName;
        // Coordinates and floor are converted to full-width digits to match the full-width text of
        // the message.
        string playerPos_y = StringWidthConverter.ConvertToFullWidth(RPGSceneManager.Player.Pos.y.ToString());
        string playerPos_x = StringWidthConverter.ConvertToFullWidth(RPGSceneManager.Player.Pos.x.ToString());
        string playerFloor = StringWidthConverter.ConvertToFullWidth(RPGSceneManager.MapManager.Floor.ToString());

        // Above row 30 both coordinates become a question mark, but the floor is still shown.
        if (RPGSceneManager.Player.Pos.y > 30)
        {
            playerPos_y = "？";
            playerPos_x = "？";
        }

        messageList.Add(playerName + "は　コンパスを　ながめた！");
        messageList.Add("いまはダンジョンの\r\n・かいそう：" + playerFloor + "\r\n・きた：" + playerPos_y + "\r\n・ひがし：" + playerPos_x + "\r\nのちてんに　いるようだ");

        yield return RPGSceneManager.MessageWindow.ShowMessage("", messageList, true, false);

    }
}
