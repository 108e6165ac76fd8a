/*
 * Implements a special command asset whose battle use has two phases and whose field use is a
 * dash. PreBattleAction raises the user's defence and plays an effect on the user. BattleAction
 * rolls damage, plays an effect on the target enemy, and then runs the battle system's damage
 * coroutine followed by its death coroutine. FieldAction checks the squares one and two steps
 * ahead and moves the player through the private MoveCo coroutine. It may then trigger a map tile
 * or NPC reaction to this command.
 */
using System.Collections;
using UnityEngine;

[CreateAssetMenu(menuName = "Command/RaceHero")]
public class CommandHeroRace : SpecialCommand
{
    [SerializeField]
    GameObject BattleEffect;
    [SerializeField]
    AudioClip se;

    public override IEnumerator PreBattleAction(RPGSceneManager RPGSceneManager, int party, int target)
    {
        float battleSpeed = RPGSceneManager.BattleSystem.battleSpeed;
        BattleManager battleManager = RPGSceneManager.BattleManager;
        string charaName = battleManager.Party[party].charaName;
        RPGSceneManager.BattleSystem.SystemMessage = Localize.Get("BATTLE_PARTY_ACTION4")
            .Replace("{name}", charaName);

        // Adds two turns to the defence buff instead of overwriting it, so repeated use stacks.
        // IsDefense marks the character as defending.
        battleManager.Party[party].BattleParameter.defBuffTurn += 2;
        battleManager.Party[party].BattleParameter.IsDefense = true;

        AudioManager.PlaySE(commandSE);

        RPGSceneManager.BattleSystem.BattleImageController.PlayAnime(party, "PlayerMagic");
        // Every wait divides by battleSpeed, so at a speed of 2 this pause lasts 0.5 seconds and
        // the pause after the effect lasts 0.7 seconds.
        yield return new WaitForSeconds(1f / battleSpeed);
        RPGSceneManager.BattleSystem.BattleImageController.PlayAnime(party, "PlayerDefault");

        GameObject battleEffect = Instantiate<GameObject>(BattleEffect, RPGSceneManager.BattleSystem.BattleImageController.battlePlayerImages[party].gameObject.transform.localPosition, Quaternion.identity, RPGSceneManager.BattleSystem.BattleImageController.transform);
        // Instantiate treats its position argument as world space, so the local position is set
        // again to place the effect at the image's local coordinates inside the controller.
        battleEffect.gameObject.transform.localPosition = RPGSceneManager.BattleSystem.BattleImageController.battlePlayerImages[party].gameObject.transform.localPosition;
        battleEffect.GetComponent<Animator>().SetFloat("speed", battleSpeed);
        yield return new WaitForSeconds(1.4f / battleSpeed);
    }

    public override IEnumerator BattleAction(RPGSceneManager RPGSceneManager, int party, int target)
    {
        float battleSpeed = RPGSceneManager.BattleSystem.battleSpeed;
        BattleManager battleManager = RPGSceneManager.BattleManager;
        string charaName = battleManager.Party[party].charaName;
        RPGSceneManager.BattleSystem.SystemMessage = Localize.Get("BATTLE_PARTY_ACTION5") 
            .Replace("{name}", charaName);

        // The bounds run from half to double the user's Attack, using integer division: Attack 30
        // passes 15 and 60, and Attack 1 passes 0 and 2.
        int damage = battleManager.RandomInt(battleManager.Party[party].BattleParameter.Attack / 2, battleManager.Party[party].BattleParameter.Attack * 2);

        int targetNumber = RPGSceneManager.BattleSystem.TargetNumber(target);
        // The target number is passed by reference, so this call may replace it before the effects
        // and the damage use it.
        RPGSceneManager.BattleSystem.TargetChange(ref targetNumber, damage);

        RPGSceneManager.BattleSystem.BattleImageController.PlayAnime(party, "PlayerSamurai");
        RPGSceneManager.BattleSystem.EnemyImageController.PlayAnime(targetNumber, "EnemyHitMagic");

        GameObject battleEffect = Instantiate<GameObject>(BattleEffect, RPGSceneManager.BattleSystem.Encounter.EnemiesPosition[targetNumber], Quaternion.identity, RPGSceneManager.BattleSystem.EnemyImageController.transform);
        battleEffect.gameObject.transform.localPosition = RPGSceneManager.BattleSystem.Encounter.EnemiesPosition[targetNumber];
        battleEffect.GetComponent<Animator>().SetFloat("speed", battleSpeed);

        yield return new WaitForSeconds(1f / battleSpeed);
        RPGSceneManager.BattleSystem.BattleImageController.PlayAnime(party, "PlayerDefault");

        // Damage is fully applied before EnemyDead runs, so a kill from this hit is handled within
        // the same action.
        yield return RPGSceneManager.BattleSystem.EnemyDamage(targetNumber, damage, false);
        yield return RPGSceneManager.BattleSystem.EnemyDead();
    }

    public override IEnumerator FieldAction(RPGSceneManager RPGSceneManager, int party)
    {
        // vector is the square one step ahead and mass2 is the square two steps ahead, because the
        // dash covers up to two squares.
        Vector3Int vector = RPGSceneManager.Player.Pos + RPGSceneManager.Player.PlayerDirection;
        Map.Mass massData = RPGSceneManager.ActiveMap.GetMassData(vector);
        Map.Mass mass2 = RPGSceneManager.ActiveMap.GetMassData(RPGSceneManager.Player.Pos + RPGSceneManager.Player.PlayerDirection * 2);
        Map.Mass massEvent = null;

        bool isMove = true;
        bool isEvent = false;
        
        // Branches test the nearer square first. A door or wall directly ahead stops the dash
        // without moving. A door or wall two squares ahead lets the player advance one square
        // before acting on it.
        if (massData.isDoor)
        {
            yield return RPGSceneManager.MapManager.OpenDoor(vector);
            isMove = false;
        }
        else if (!massData.isMovable)
        {
            yield return RPGSceneManager.MapManager.AttackWall(vector);
            // Only blocking squares record massEvent and doors never do, so opening a door never
            // triggers a command reaction below.
            massEvent = massData;
            isMove = false;
        }
        else if (mass2.isDoor)
        {
            Vector3 vector2 = RPGSceneManager.Player.PosFloat + RPGSceneManager.Player.PlayerDirection;
            yield return MoveCo(RPGSceneManager, vector2);
            yield return RPGSceneManager.MapManager.OpenDoor(vector + RPGSceneManager.Player.PlayerDirection);
        }
        else if (!mass2.isMovable)
        {
            Vector3 vector2 = RPGSceneManager.Player.PosFloat + RPGSceneManager.Player.PlayerDirection;
            yield return MoveCo(RPGSceneManager, vector2);
            // The wall is at the second square, and mass2 is what gets checked for a command
            // reaction.
            yield return RPGSceneManager.MapManager.AttackWall(vector + RPGSceneManager.Player.PlayerDirection);
            massEvent = mass2;
        }
        else
        {
            // Both squares are open, so the player moves the full two squares.
            Vector3 vector2 = RPGSceneManager.Player.PosFloat + RPGSceneManager.Player.PlayerDirection * 2;
            yield return MoveCo(RPGSceneManager, vector2);
        }
        // The tile reaction and the NPC reaction are tested separately, so both can run for the
        // same square.
        if (massEvent != null && massEvent.mapEventTile != null && massEvent.mapEventTile.IsEnableUseCommand(this))
        {
            yield return massEvent.mapEventTile.UseCommandTile(this, null);
            isEvent = true;
        }
        // The character standing on the square is treated as an NPC here.
        if (massEvent != null && massEvent.character != null && ((NPC)massEvent.character).IsEnableUseCommand(this))
        {
            yield return ((NPC)massEvent.character).UseCommandNPC(this);
            isEvent = true;
        }
        // MoveEvent runs only after an actual advance that triggered no reaction. With a door or
        // wall directly ahead, isMove stays false.
        if (isMove && !isEvent )
        {
            yield return RPGSceneManager.Player.MoveEvent();
        }
        yield break;
    }

    /// <summary>
    /// Moves the player along PlayerDirection at 20 units per second, one frame at a time, until
    /// the player is within one frame's step of targetPos, then snaps to it. Every caller passes a
    /// target straight ahead along PlayerDirection, which the loop needs in order to reach it.
    /// </summary>
    private IEnumerator MoveCo(RPGSceneManager manager, Vector3 targetPos)
    {
        AudioManager.PlaySE(se);

        float MOVE_SPEED = 20f;

        while (true)
        {
            // At 60 frames per second a step is about 0.33 units, so a one-unit move takes about
            // three frames before the remaining distance falls below one step.
            if ((targetPos - manager.Player.PosFloat).magnitude < MOVE_SPEED * Time.deltaTime)
            {
                // 移動完了時
                manager.Player.PosFloat = targetPos;
                manager.Player.SetCamera();
                // After the snap, the grid position is refreshed from the floored float position.
                manager.Player.SetPosition(manager.Player.PosFloor);
                break;
            }


            // 移動
            manager.Player.PosFloat +=  (Vector3)manager.Player.PlayerDirection * MOVE_SPEED * Time.deltaTime;
            manager.Player.SetCamera();

            yield return null;
        }
    }
}
