/*
 * Defines the samurai's special command, which needs a katana equipped. In battle it strikes every
 * living enemy with a rolled number of hits; on the field it draws the katana to trigger a tile in
 * front. The battle path computes all damage first, then starts the damage or miss coroutines for
 * each enemy in parallel, and finally lets EnemyDead resolve defeats. Attack buff turns are
 * lowered by 2 for the strike and raised back at its end.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

// 侍
[CreateAssetMenu(menuName = "Command/Samurai")]
public class CommandSamurai : SpecialCommand
{
    [SerializeField]
    private AudioClip katanaSE;

    public override IEnumerator BattleAction(RPGSceneManager RPGSceneManager, int party, int target)
    {
        // 生存している敵全員を攻撃（命中回数を抽選）
        float battleSpeed = RPGSceneManager.BattleSystem.battleSpeed;
        BattleManager BattleManager = RPGSceneManager.BattleManager;
        string charaName = BattleManager.Party[party].charaName;
        // A missing weapon and a non-katana weapon both end the command here, before any buff
        // change.
        if (RPGSceneManager.BattleManager.Party[party].BattleParameter.AttackWeapon == null || BattleManager.Party[party].BattleParameter.AttackWeapon.WeaponKind != WeaponKind.Katana)
        {
            RPGSceneManager.BattleSystem.SystemMessage = charaName + "は　カタナを　そうびしていない！";
            yield return new WaitForSeconds(1.0f / battleSpeed);
            yield break;
        }
        RPGSceneManager.BattleSystem.SystemMessage = charaName + "は　すばやく　きりつけた！";
        RPGSceneManager.BattleSystem.BattleImageController.PlayAnime(party, "PlayerSamurai");

        // Lowered before any hit is rolled, so every AttackToEnemy call sees the reduced value.
        // The matching +2 runs only if this coroutine reaches its last line.
        RPGSceneManager.BattleManager.Party[party].BattleParameter.atkBuffTurn -= 2;

        // 生存している敵を確認
        List<bool> TargetList = new List<bool>(); // true...生存、false...死亡
        for (int i = 0; i < RPGSceneManager.BattleSystem.Encounter.Enemies.Count; i++)
        {
            if (RPGSceneManager.BattleSystem.Encounter.Enemies[i].Data.Dead)
            {
                TargetList.Add(false);
            }
            else
            {
                TargetList.Add(true);
            }
        }

        // ダメージを格納
        List<int> DamageList = new List<int>();

        // ダメージを決定
        for (int i = 0; i < RPGSceneManager.BattleSystem.Encounter.Enemies.Count; i++)
        {
            int damage = 0;
            if (TargetList[i])
            {
                // HitToEnemy gives how many blows land, and each blow's damage is summed. For
                // example, hits of 12, 0 and 15 give 42, and zero hits give 0.
                int atkCount = BattleManager.HitToEnemy(BattleManager.Party[party].BattleParameter, RPGSceneManager.BattleSystem.Encounter.Enemies[i].Data);
                for (int attackCount = 0; attackCount < atkCount; attackCount++)
                {
                    damage += BattleManager.AttackToEnemy(BattleManager.Party[party].BattleParameter, RPGSceneManager.BattleSystem.Encounter.Enemies[i].Data, false);
                }
                // The hit animation plays for every living enemy, even when its damage total is 0.
                RPGSceneManager.BattleSystem.EnemyImageController.PlayAnime(i, "EnemyHitMagic");
            }
            DamageList.Add(damage);
        }

        AudioManager.PlaySE(commandSE);
        yield return new WaitForSeconds(1.0f / battleSpeed);

        for (int i = 0; i < RPGSceneManager.BattleSystem.Encounter.Enemies.Count; i++)
        {
            // Living enemies with damage get the damage coroutine, and those with 0 get the miss
            // coroutine; dead slots get neither.
            if (TargetList[i] && DamageList[i] != 0)
            {
                // Started without waiting, so all enemies react together; the fixed wait below
                // gives them time.
                RPGSceneManager.BattleSystem.StartCoroutine(RPGSceneManager.BattleSystem.EnemyDamage(i, DamageList[i], false));
            }
            else if (TargetList[i])
            {
                RPGSceneManager.BattleSystem.StartCoroutine(RPGSceneManager.BattleSystem.EnemyMiss(i, false));
            }
        }

        yield return new WaitForSeconds(1.0f / battleSpeed);
        RPGSceneManager.BattleSystem.BattleImageController.PlayAnime(party, "PlayerDefault");
        // Defeats are handled only after the damage coroutines have had their wait.
        yield return RPGSceneManager.BattleSystem.EnemyDead();
        yield return new WaitForSeconds(0.2f / battleSpeed);

        RPGSceneManager.BattleManager.Party[party].BattleParameter.atkBuffTurn += 2;
    }

    public override IEnumerator PreBattleAction(RPGSceneManager RPGSceneManager, int party, int target)
    {
        yield return null;
    }

    public override IEnumerator FieldAction(RPGSceneManager RPGSceneManager, int party)
    {
        string charaName = RPGSceneManager.BattleManager.Party[party].CharaName;
        if (RPGSceneManager.BattleManager.Party[party].BattleParameter.AttackWeapon == null || RPGSceneManager.BattleManager.Party[party].BattleParameter.AttackWeapon.WeaponKind != WeaponKind.Katana)
        {
            yield return RPGSceneManager.MessageWindow.ShowMessage(charaName + "は　カタナをそうびしていない！", null, true, false);
            yield break;
        }

        Vector3Int PlayerDirectionPos = RPGSceneManager.Player.Pos + RPGSceneManager.Player.PlayerDirection;
        Map.Mass frontMass = RPGSceneManager.ActiveMap.GetMassData(PlayerDirectionPos);

        // Any character in front stops the command before the katana is drawn or the tile is
        // checked.
        if (frontMass.character != null)
        {
            yield return RPGSceneManager.MessageWindow.ShowMessage("ここで　カタナをぬくのは　やめておこう…", null, true, false);
            yield break;
        }

        yield return RPGSceneManager.MessageWindow.ShowMessage(charaName + "は　すばやく　カタナをぬいた！", null, true, false);
        yield return new WaitForSeconds(0.2f);
        AudioManager.PlaySE(katanaSE);
        // These waits use fixed seconds because battleSpeed is not applied on the field path.
        yield return new WaitForSeconds(2.0f);
        if (frontMass.mapEventTile != null && frontMass.mapEventTile.IsEnableUseCommand(this))
        {
            yield return frontMass.mapEventTile.UseCommandTile(this);
        }
        else
        {
            yield return RPGSceneManager.MessageWindow.ShowMessage("しかし　なにもおこらなかった…", null, true, false);
        }
    }
}
