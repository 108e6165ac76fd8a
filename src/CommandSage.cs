/*
 * Defines the sage's special command: in battle it flashes and runs a configured magic, and on the
 * field it tries to lift a curse from a party member. The field attempt is refused if the sage is
 * cursed. Otherwise it finds the first cursed member in slot order and rolls success from the
 * sage's level against that member's cursed power. A failed roll may, with even odds, pass the
 * curse to the sage, and the sub-menu is reset after any attempt that reaches a roll.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

// 賢者
[CreateAssetMenu(menuName = "Command/Sage")]
public class CommandSage : SpecialCommand
{
    [SerializeField]
    private Color color; // フラッシュ色
    [SerializeField]
    private Magic magic;
    [SerializeField]
    private AudioClip cursedSE; // のろいSE

    public override IEnumerator BattleAction(RPGSceneManager RPGSceneManager, int party, int target)
    {
        float battleSpeed = RPGSceneManager.BattleSystem.battleSpeed;
        string charaName = RPGSceneManager.BattleManager.Party[party].charaName;
        RPGSceneManager.BattleSystem.SystemMessage = charaName + "は　じゃきを　はらった！";
        RPGSceneManager.BattleSystem.BattleImageController.PlayAnime(party, "PlayerMagic");
        AudioManager.PlaySE(commandSE);
        yield return RPGSceneManager.BattleSystem.MagicFlash(color);
        yield return magic.BattleAction(RPGSceneManager, party, target);
    }

    public override IEnumerator PreBattleAction(RPGSceneManager RPGSceneManager, int party, int target)
    {
        yield return null;
    }
    public override IEnumerator FieldAction(RPGSceneManager RPGSceneManager, int party)
    {
        string partyCharaName = RPGSceneManager.BattleManager.Party[party].CharaName;
        BattlePlayer partyCharaParams = RPGSceneManager.BattleManager.Party[party];

        // A cursed sage stops here, before any search or roll.
        if (partyCharaParams.BattleParameter.Condition == Condition.のろい)
        {
            yield return RPGSceneManager.MessageWindow.ShowMessage(partyCharaName + "は　のろわれていて　おはらいできない！", null, true, false);
            yield break;
        }
        List<string> messageList = new List<string>();

        // 全パーティの値をチェック
        int checkPartyNumber = -1;
        // Null slots are skipped. Since the sage was checked just above, the member found is never
        // the sage itself.
        for (int i = 0; i < RPGSceneManager.BattleManager.Party.Length; i++)
        {
            if (RPGSceneManager.BattleManager.Party[i] != null && RPGSceneManager.BattleManager.Party[i].BattleParameter.Condition == Condition.のろい)
            {
                checkPartyNumber = i;
                break;
            }
        }

        // 誰ものろわれていない場合
        if (checkPartyNumber == -1)
        {
            messageList.Add(partyCharaName + "は　じゃきを　はらおうとした！");
            messageList.Add("しかし　なにもおこらなかった…");
            yield return RPGSceneManager.MessageWindow.ShowMessage("", messageList, true, false);
            yield break;
        }

        // 表示する相手のパーティ情報
        BattlePlayer targetCharaParams = RPGSceneManager.BattleManager.Party[checkPartyNumber];
        string targetCharaName = targetCharaParams.charaName;

        // 成功を抽選
        bool successCure = Random.Range(0, partyCharaParams.BattleParameter.Level * 8) >= Random.Range(0, targetCharaParams.BattleParameter.CursedPower);

        // This is drawn on every attempt but only consulted after a failed cure; it is true half
        // the time.
        bool isSageFriend = Random.Range(0, 2) == 0;

        // 行動開始
        messageList.Add(partyCharaName + "は　" + targetCharaName + "の　のろいを　とこうとした！");

        if (successCure)
        {
            // The cure is applied before its messages and flash are shown.
            targetCharaParams.CureCurse();
            yield return RPGSceneManager.MessageWindow.ShowMessage("", messageList, true, false);
            yield return RPGSceneManager.Flash.FlashMagic(color, RPGSceneManager.Player, true);
            yield return RPGSceneManager.MessageWindow.ShowMessage(targetCharaName + "の　のろいがとけた！", null, true, false);
        }
        else if (isSageFriend && partyCharaParams.BattleParameter.Condition == Condition.ふつう)
        {
            // 賢者の友情
            yield return RPGSceneManager.MessageWindow.ShowMessage("", messageList, true, false);
            yield return RPGSceneManager.Flash.FlashMagic(color, RPGSceneManager.Player, true);
            // This branch needs the sage to be in the normal condition; otherwise the plain
            // failure branch runs. Here CursedItem is set to ItemKind.Item.
            partyCharaParams.BattleParameter.Condition = Condition.のろい;
            partyCharaParams.BattleParameter.CursedItem = ItemKind.Item;
            string messageSageFriend = "おはらいは　しっぱいした…\r\nさらに　" + partyCharaName + "に　のろいが　うつってしまった…";
            // The message runs as a separate coroutine so the sound and BGM pause proceed while it
            // shows. Input is blocked for 2.5 seconds and the music resumes half a second later.
            // Only then does this coroutine wait for the message to finish.
            Coroutine message2 = RPGSceneManager.StartCoroutine(RPGSceneManager.MessageWindow.ShowMessage(messageSageFriend, null, false, false));
            RPGSceneManager.IsInputEnable = false;
            AudioManager.PauseBgm();
            AudioManager.PlaySE(cursedSE);
            yield return new WaitForSeconds(2.5f);
            RPGSceneManager.IsInputEnable = true;
            yield return new WaitForSeconds(0.5f);
            AudioManager.ResumeBgm();
            yield return message2;
        }
        else
        {
            // 失敗
            messageList.Add("しかし　うまくいかなかった…");
            yield return RPGSceneManager.MessageWindow.ShowMessage("", messageList, true, false);
        }
        // Not reached by the early exits for a cursed sage or for a party with no cursed member.
        RPGSceneManager.SubMenu.ResetSubMenu();
    }
}
