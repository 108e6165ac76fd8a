/*
 * Makes a party member leap at a randomly chosen enemy in battle, and ram the tile ahead on the
 * field map. BattleAction first stores the scene manager in a field for MovePlayer, then runs the
 * arc-and-return animation and rolls and applies damage. It lets the battle system resolve deaths,
 * then may give the enemy Condition.まひ. FieldAction inspects the tile in front of the player and
 * picks one outcome from a fixed order of checks: event tile, door, character, blocking tile, else
 * nothing happens.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName = "Command/Anthro")]
public class CommandAnthro : SpecialCommand
{
    /// <summary>
    /// Set by BattleAction and read by MovePlayer, so MovePlayer must only run after BattleAction
    /// has assigned it.
    /// </summary>
    private RPGSceneManager rpgSceneManager;
    [SerializeField] private GameObject BattleEffect;

    public override IEnumerator BattleAction(RPGSceneManager RPGSceneManager, int party, int target)
    {
        rpgSceneManager = RPGSceneManager;
        float battleSpeed = RPGSceneManager.BattleSystem.battleSpeed;
        BattleManager battleManager = RPGSceneManager.BattleManager;

        // The target argument is not read; the struck enemy comes from RandomTarget, and that
        // index drives the message, animation, damage and condition roll.
        int randomTarget = RPGSceneManager.BattleSystem.RandomTarget();
        string name = battleManager.Party[party].charaName;
        RPGSceneManager.BattleSystem.SystemMessage = name + "は　" + RPGSceneManager.BattleSystem.Encounter.Enemies[randomTarget].Name + "に　とびかかった！";

        AudioManager.PlaySE(commandSE);
        yield return MovePlayer(party, randomTarget);

        // The upper damage bound is (STR + Level) * 1.5 truncated by the int cast, e.g. STR 10 and
        // Level 3 give 19.5, so 19; a total of 0 is raised to 1 so the random range stays valid.
        int maxDamage = (int)((battleManager.Party[party].BattleParameter.STR + battleManager.Party[party].BattleParameter.Level) * 1.5f);
        if (maxDamage == 0) {
            maxDamage = 1;
        }
        int damage = battleManager.RandomInt(1, maxDamage);
        yield return RPGSceneManager.BattleSystem.EnemyDamage(randomTarget, damage, false);
        // Deaths are resolved before the condition roll, so the roll below reads the enemy's state
        // after this hit.
        yield return RPGSceneManager.BattleSystem.EnemyDead();
        // Only an enemy still in Condition.ふつう can be affected; the float roll in [0, 5] must be
        // at or below its Condition.まひ resistance value, so a value of 2 succeeds about 40% of the
        // time and 5 or more always succeeds.
        if (RPGSceneManager.BattleSystem.Encounter.Enemies[randomTarget].Data.Condition == Condition.ふつう
                && Random.Range(0f, 5f) <= RPGSceneManager.BattleSystem.Encounter.Enemies[randomTarget].Data.ConditionResistance(Condition.まひ)) {
            //成功

            GameObject effect = Instantiate(BattleEffect, RPGSceneManager.BattleSystem.Encounter.EnemiesPosition[randomTarget],
                Quaternion.identity, RPGSceneManager.BattleSystem.EnemyImageController.transform);
            // Instantiate applied the position in world space; reassigning it as localPosition
            // places the effect at that same value relative to the enemy image container.
            effect.gameObject.transform.localPosition = RPGSceneManager.BattleSystem.Encounter.EnemiesPosition[randomTarget];
            effect.GetComponent<Animator>().SetFloat("speed", battleSpeed);
            yield return new WaitForSeconds(1 / battleSpeed);
            RPGSceneManager.BattleSystem.Encounter.Enemies[randomTarget].Data.Condition = Condition.まひ;
            RPGSceneManager.BattleSystem.RefreshCondition();
            RPGSceneManager.BattleSystem.SystemMessage = RPGSceneManager.BattleSystem.Encounter.Enemies[randomTarget].Name + "は　からだがしびれた！";
            yield return new WaitForSeconds(1 / battleSpeed);
        }

        yield return new WaitForSeconds(0.2f / battleSpeed);
    }

    /// <summary>
    /// Animates the attacker along an arc to one unit right of the enemy image, pauses, then runs
    /// it mirrored in a straight line back, finally restoring position and scale.
    /// </summary>
    private IEnumerator MovePlayer(int party, int enemy)
    {
        Transform playerTransform = rpgSceneManager.BattleSystem.BattleImageController.battlePlayerImages[party].transform;

        Vector3 defaultPos = playerTransform.position;
        Vector3 targetPos = rpgSceneManager.BattleSystem.EnemyImageController.EnemyImagesList[enemy].transform.position + new Vector3(1, 0, 0);
        Vector3 centerPos = (defaultPos + targetPos) / 2 + new Vector3(0, -3.0f, 0);
        rpgSceneManager.BattleSystem.BattleImageController.PlayAnime(party, "PlayerStopAction");

        // Step size is fixed from the first frame's delta time; at 60 fps and battleSpeed 1 it is
        // 3 * 0.0167 = 0.05, giving 20 frames per leg whatever later frames take.
        float deltaT = 3 * Time.deltaTime * rpgSceneManager.BattleSystem.battleSpeed;
        int count = 0;

        bool playEnemyAnime = false;

        // Slerp swings the start offset toward the target offset around a point 3 units below the
        // midpoint; its t is scaled by 1.5 and clamped, so the arc lands at count * deltaT ≈ 0.67
        // and the sprite waits at the target for the remaining frames.
        while (count * deltaT < 1) {
            //楕円
            Vector3 relativeCenterPos = Vector3.Slerp(defaultPos - centerPos, targetPos - centerPos, count * deltaT * 1.5f);
            playerTransform.position = relativeCenterPos + centerPos;

            count++;
            yield return null;

            // Checked after the yield, so the hit reaction fires once, on the first frame where
            // progress reaches 0.7, after the arc has landed.
            if (count * deltaT >= 0.7f && !playEnemyAnime) {
                rpgSceneManager.BattleSystem.EnemyImageController.PlayHit(enemy, 0);
                playEnemyAnime = true;
            }
        }

        playerTransform.position = targetPos;
        rpgSceneManager.BattleSystem.EnemyImageController.PlayAnime(enemy, "EnemyHitKoutai");

        yield return new WaitForSeconds(0.2f / rpgSceneManager.BattleSystem.battleSpeed);

        // A negative x scale mirrors the sprite so it faces back toward its start for the return
        // run.
        playerTransform.localScale = new Vector3(-1, 1, 1);

        rpgSceneManager.BattleSystem.BattleImageController.PlayAnime(party, "PlayerDefault");

        count = 0;

        while (count * deltaT < 1) {
            //直線移動
            playerTransform.position = Vector3.Lerp(targetPos, defaultPos, count * deltaT);

            count++;
            yield return null;
        }

        playerTransform.position = defaultPos;
        playerTransform.localScale = new Vector3(1, 1, 1);
    }

    public override IEnumerator PreBattleAction(RPGSceneManager RPGSceneManager, int party, int target)
    {
        yield return null;
    }

    /// <summary>
    /// Only the first matching case runs; the intro message is shown for event tiles, doors,
    /// blocking tiles and the empty case, while the character case shows its own lines.
    /// </summary>
    public override IEnumerator FieldAction(RPGSceneManager RPGSceneManager, int party)
    {
        List<string> message = new List<string>();
        string charaName = RPGSceneManager.BattleManager.Party[party].CharaName;

        message.Add(charaName + "は　しょうめんに　たいあたりした！");

        Vector3Int frontPos = RPGSceneManager.Player.Pos + RPGSceneManager.Player.PlayerDirection;
        Map.Mass mass = RPGSceneManager.ActiveMap.GetMassData(frontPos);
        if (mass.mapEventTile != null && mass.mapEventTile.IsEnableUseCommand(this)) {
            yield return RPGSceneManager.MessageWindow.ShowMessage("", message, true);
            yield return RPGSceneManager.MapManager.AttackWall(frontPos);
            yield return mass.mapEventTile.UseCommandTile(this, null);
        }
        else if (mass.isDoor) {
            yield return RPGSceneManager.MessageWindow.ShowMessage("", message, true);
            yield return RPGSceneManager.MapManager.AttackWall(frontPos);
            yield return RPGSceneManager.MapManager.OpenDoor(frontPos);
            yield return new WaitForSeconds(0.5f);
            yield return RPGSceneManager.MessageWindow.ShowMessage("ドアを　ぶちやぶった！");
        }
        else if (mass.character != null) {
            if ((mass.character as NPC).IsEnableUseCommand(this)) {
                yield return RPGSceneManager.MapManager.AttackWall(frontPos);
                yield return (mass.character as NPC).UseCommandNPC(this);
                // The tile is read again because UseCommandNPC may have changed it; if it is still
                // blocked, the pain line follows.
                if (RPGSceneManager.ActiveMap.GetMassData(frontPos).isMovable == false) {
                    yield return RPGSceneManager.MessageWindow.ShowMessage(charaName + "「いてて…」");
                }
            }
            else {
                yield return RPGSceneManager.MessageWindow.ShowMessage(charaName + "「ここに　たいあたりするのは　やめておこう…」");
            }
        }
        else if (mass.isMovable == false) {
            yield return RPGSceneManager.MessageWindow.ShowMessage("", message, true);
            yield return RPGSceneManager.MapManager.AttackWall(frontPos);
            yield return RPGSceneManager.MessageWindow.ShowMessage(charaName + "「いてて…」");
        }
        else {
            message.Add("しかし　なにもおこらなかった…");
            yield return RPGSceneManager.MessageWindow.ShowMessage("", message, true);
        }
    }
}
