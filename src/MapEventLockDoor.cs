/*
 * A locked door with several ways to open. Inspecting it opens it at once if a party member can
 * open doors by skill. Otherwise it offers a carried key item through a yes/no prompt, and failing
 * both it shows the tile's message. Any magic on the tile also opens it. Each success plays the
 * door sound, sets the square's broken flag and calls BreakTile, which blanks the mirrored sprites
 * before the base destroys the object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MapEventLockDoor : MapEventTile
{
    [SerializeField]
    private Item keyItem;

    /// <summary>
    /// Extra renderers that copy the main SpriteRenderer's sprite each time SpriteUpdate runs.
    /// </summary>
    [SerializeField]
    private List<SpriteRenderer> spriteRenderers;

    // キャラクターが乗った時
    public override IEnumerator OnTile(Player player = null)
    {
        yield return null;
    }

    public override void Init(RPGSceneManager manager, Map map)
    {
        // スプライト更新
        SpriteUpdate();
        base.Init(manager, map);
    }

    public override void BreakTile()
    {
        // Clearing the main sprite first makes SpriteUpdate blank every extra renderer too.
        SpriteRenderer.sprite = null;
        SpriteUpdate();
        base.BreakTile();
    }

    private void SpriteUpdate()
    {
        for (int i = 0; i < spriteRenderers.Count; i++)
        {
            spriteRenderers[i].sprite = SpriteRenderer.sprite;
        }
    }

    // マップのイベント上で調べた時
    public override IEnumerator InspectTile(Player player = null)
    {
        // 鍵の魔法を習得しているかどうか
        BattlePlayer opener = null;
        foreach (var member in RPGSceneManager.BattleManager.Party)
        {
            // Empty party slots are skipped, and the first member able to open doors is used.
            if (member == null) continue;
            if (RPGSceneManager.SkillManager.IsEnableOpenDoor(member.BattleParameter))
            {
                opener = member;
                break;
            }
        }

        // 習得している場合は開ける
        if (opener != null)
        {
            string openMessage = opener.charaName + "は　かぎを　こじあけた！";
            yield return RPGSceneManager.MessageWindow.ShowMessage(openMessage);
            RPGSceneManager.MapManager.PlayDoorSE();
            RPGSceneManager.MapManager.IsBrokenEventMass[PosNum] = true;
            BreakTile();
        }
        // 習得していない場合はアイテムを持っているか判定
        else if (RPGSceneManager.BattleManager.Items.Contains(keyItem))
        {
            // はい・いいえを選択
            yield return RPGSceneManager.MessageWindow.ShowMessageYesNo(keyItem.NameItem + "を　つかいますか？");
            // はいを選択した場合
            if (RPGSceneManager.MessageWindow.IsYes)
            {
                // アイテムを削除し、タイルを壊す
                RPGSceneManager.BattleManager.Items.Remove(keyItem);
                RPGSceneManager.MapManager.PlayDoorSE();
                RPGSceneManager.MapManager.IsBrokenEventMass[PosNum] = true;
                BreakTile();
            }
        }
        else
        {
            yield return RPGSceneManager.MessageWindow.ShowMessage(Message);
        }
    }

    // 特技で調べた時
    public override IEnumerator UseCommandTile(SpecialCommand command, Player player = null)
    {
        yield break;
    }

    // 呪文で調べた時
    public override IEnumerator UseMagicTile(Magic magic, Player player = null)
    {
        // The magic argument is not checked here, so any magic passed in opens the door.
        yield return RPGSceneManager.MessageWindow.ShowMessage(
        "トビラの　かぎが　ひらいた！"
        );
        RPGSceneManager.MapManager.PlayDoorSE();
        RPGSceneManager.MapManager.IsBrokenEventMass[PosNum] = true;
        BreakTile();
    }
}
