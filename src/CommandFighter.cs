/*
 * Implements a charge command. In battle it resolves an attack through BattleSystem, runs the
 * attacker toward the enemy and back, and then applies damage to both sides. On the field it rams
 * the tile in front of the player and opens doors or triggers event tiles and NPCs that accept
 * this command. BattleAction and PreBattleAction both store the scene manager in a field, because
 * the MovePlayer animation reads it from there. The attack buff counter is raised in
 * PreBattleAction, and BattleAction raises it again only around the attack calculation.
 */
using System.Collections;
using UnityEngine;

[CreateAssetMenu(menuName = "Command/Fighter")]
public class CommandFighter : SpecialCommand
{
    /// <summary>
    /// Set by BattleAction and PreBattleAction before MovePlayer runs; MovePlayer has no other
    /// source for it.
    /// </summary>
    private RPGSceneManager rpgSceneManager;

    public override IEnumerator BattleAction(RPGSceneManager RPGSceneManager, int party, int target)
    {
        rpgSceneManager = RPGSceneManager;
        //入力情報などセット
        float battleSpeed = RPGSceneManager.BattleSystem.battleSpeed;
        BattleManager BattleManager = RPGSceneManager.BattleManager;

        // The buff counter is raised only for the TargetChangeAttack call and lowered again right
        // after, so any increment from PreBattleAction is left in place.
        BattleManager.Party[party].BattleParameter.atkBuffTurn += 1;

        int targetNumber = RPGSceneManager.BattleSystem.TargetNumber(target);

        int damage = 0;
        int hit = 0;
        bool isSpecial = false;

        // TargetChangeAttack may replace targetNumber and fills in damage and hit, so the message
        // and animation below use the enemy it finally picked.
        RPGSceneManager.BattleSystem.TargetChangeAttack(party, ref targetNumber, ref damage, ref hit, ref isSpecial, false);

        BattleManager.Party[party].BattleParameter.atkBuffTurn -= 1;
        string cName = BattleManager.Party[party].charaName;

        RPGSceneManager.BattleSystem.SystemMessage = cName + "は　" + RPGSceneManager.BattleSystem.Encounter.Enemies[targetNumber].Name + "に　とつげきした！";
        AudioManager.PlaySE(commandSE);

        yield return MovePlayer(party, targetNumber);

        //最大値の4分の1のダメージ判定
        int cannotKillDamage = BattleManager.Party[party].BattleParameter.MaxHP / 4;
        if (cannotKillDamage >= BattleManager.Party[party].BattleParameter.HP)
        {
            cannotKillDamage = BattleManager.Party[party].BattleParameter.HP - 1;
        }

        // The attacker's cost and the enemy damage go through one call, and defeated enemies are
        // resolved only after that.
        yield return RPGSceneManager.BattleSystem.PlayerAndEnemyDamage(party, cannotKillDamage, targetNumber, damage);

        yield return RPGSceneManager.BattleSystem.EnemyDead();

        yield return new WaitForSeconds(0.2f / battleSpeed);
    }

    //キャラ移動
    private IEnumerator MovePlayer(int party, int enemy)
    {
        Transform playerTransform = rpgSceneManager.BattleSystem.BattleImageController.battlePlayerImages[party].transform;

        Vector3 defaultPos = playerTransform.position;
        Vector3 targetPos = rpgSceneManager.BattleSystem.EnemyImageController.EnemyImagesList[enemy].transform.position + new Vector3(1f, 0f, 0f);
        // Shifting the midpoint down by 10 makes the Slerp around it curve the path instead of
        // drawing a straight line.
        Vector3 centerPos = (defaultPos + targetPos) / 2 + new Vector3(0f, -10f, 0f);

        rpgSceneManager.BattleSystem.BattleImageController.PlayAnime(party, "PlayerStopAction");

        // The frame time is sampled once, so both loops run a fixed number of frames. At 60 fps
        // and speed 1, deltaT is about 0.05, so each loop lasts about 20 frames.
        float deltaT = 3f * Time.deltaTime * rpgSceneManager.BattleSystem.battleSpeed;
        int count = 0;
        bool playEnemyAnime = false;
        //接敵
        while (true)
        {
            // Slerp clamps its parameter, so with the 2.5 factor the attacker reaches the enemy at
            // 40% of the loop and waits there until it ends.
            Vector3 interPos = Vector3.Slerp(defaultPos - centerPos, targetPos - centerPos, count * deltaT * 2.5f);
            playerTransform.position = interPos + centerPos;

            count++;
            yield return null;
            // The hit reaction starts at 70% of the loop, and the flag keeps it from restarting on
            // later frames.
            if (count * deltaT >= 0.7f && !playEnemyAnime)
            {
                rpgSceneManager.BattleSystem.EnemyImageController.PlayHit(enemy, 0);
                playEnemyAnime = true;
            }
            if (count * deltaT >= 1f)
            {
                break;
            }
        }
        // The final positions are snapped exactly, because the loops stop on a frame count and may
        // not land on their end points.
        playerTransform.position = targetPos;

        rpgSceneManager.BattleSystem.EnemyImageController.PlayAnime(enemy, "EnemyHitKoutai");

        yield return new WaitForSeconds(0.2f / rpgSceneManager.BattleSystem.battleSpeed);
        //後退
        playerTransform.localScale = new Vector3(-1f, 1f, 1f);

        rpgSceneManager.BattleSystem.BattleImageController.PlayAnime(party, "PlayerDefault");

        count = 0;
        while (true)
        {
            playerTransform.position = Vector3.Lerp(targetPos, defaultPos, count * deltaT);
            count++;
            yield return null;

            if (count * deltaT >= 1f)
            {
                break;
            }
        }
        playerTransform.position = defaultPos;

        playerTransform.localScale = new Vector3(1f, 1f, 1f);
    }

    public override IEnumerator PreBattleAction(RPGSceneManager RPGSceneManager, int party, int target)
    {
        rpgSceneManager = RPGSceneManager;
        // Raises the attack buff counter ahead of the turn; BattleAction does not undo this
        // increment.
        RPGSceneManager.BattleManager.Party[party].BattleParameter.atkBuffTurn += 1;

        yield return null;
    }


    public override IEnumerator FieldAction(RPGSceneManager RPGSceneManager, int party)
    {
        var messageList = new System.Collections.Generic.List<string>();
        string charaName = RPGSceneManager.BattleManager.Party[party].CharaName;

        messageList.Add(charaName + "は　しょうめんに　とつげきした！");

        // Only the single tile directly in front of the player, in the direction the player is
        // facing, is examined.
        var frontPos = RPGSceneManager.Player.Pos + RPGSceneManager.Player.PlayerDirection;
        var frontMass = RPGSceneManager.ActiveMap.GetMassData(frontPos);

        // The branches are tried in order: an event tile that accepts this command, a door, a
        // character, a blocked tile, and otherwise nothing happens.
        if (frontMass.mapEventTile != null && frontMass.mapEventTile.IsEnableUseCommand(this))
        {
            yield return RPGSceneManager.MessageWindow.ShowMessage("", messageList, true, false);

            yield return RPGSceneManager.MapManager.AttackWall(frontPos);

            yield return frontMass.mapEventTile.UseCommandTile(this);
        }
        else if (frontMass.isDoor)
        {
            yield return RPGSceneManager.MessageWindow.ShowMessage("", messageList, true, false);

            //とつげき開始
            yield return RPGSceneManager.MapManager.AttackWall(frontPos);
            //とつげき成功
            yield return RPGSceneManager.MapManager.OpenDoor(frontPos);

            yield return new WaitForSeconds(0.5f);

            yield return RPGSceneManager.MessageWindow.ShowMessage("ドアを　ぶちやぶった！", isEnableAutoPrefix: false);
        }
        else if (frontMass.character != null)
        {
            // The occupant is cast to NPC, so any character found here must be an NPC. In this
            // branch the opening charge message is not shown.
            if (((NPC)frontMass.character).IsEnableUseCommand(this))
            {
                yield return RPGSceneManager.MapManager.AttackWall(frontPos);

                yield return ((NPC)frontMass.character).UseCommandNPC(this);

                // The tile is read again after the NPC reacts; if it is still blocked, the "ouch"
                // line follows.
                if (!RPGSceneManager.ActiveMap.GetMassData(frontPos).isMovable)
                {
                    yield return RPGSceneManager.MessageWindow.ShowMessage(charaName + "「いてて…」", isEnableAutoPrefix: false);
                }
            }
            else
            {
                yield return RPGSceneManager.MessageWindow.ShowMessage(charaName + "「ここに　とつげきするのは　やめておこう…」", isEnableAutoPrefix: false);
            }
        }
        else if (!frontMass.isMovable)
        {
            yield return RPGSceneManager.MessageWindow.ShowMessage("", messageList, true, false);

            //とつげき開始
            yield return RPGSceneManager.MapManager.AttackWall(frontPos);
            //とつげき失敗

            yield return RPGSceneManager.MessageWindow.ShowMessage(charaName + "「いてて…」", isEnableAutoPrefix: false);
        }
        else
        {
            messageList.Add("しかし　なにもおこらなかった…");
            yield return RPGSceneManager.MessageWindow.ShowMessage("", messageList, true, false);
        }
    }
}
