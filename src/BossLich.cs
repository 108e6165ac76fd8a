/*
 * A boss that takes one step in the player's direction each time it is notified of the player's
 * movement, keeping its cell coordinates in a 20-by-20 range. A thief command hands over its item
 * once. A priest or paladin command plays a blinking sequence, then runs BeatBossCo, then removes
 * the boss from the map. BeatBossCo gives the item only if the party does not already hold it, and
 * it sets the floor-8 beaten flag.
 */
using System.Collections;
using UnityEngine;

// ****************************************************************************************
//
// 【ボスと戦闘を発生させるタイプのボス】
//
// ****************************************************************************************
public class BossLich : Boss
{

    /// <summary>
    /// This one item comes from either the thief command or the defeat, and the Items list is
    /// checked each time so it is added at most once.
    /// </summary>
    [SerializeField] private Item item;

    [SerializeField] private SpecialCommand thiefCommand;

    [SerializeField] private SpecialCommand priestCommand;
    [SerializeField] private SpecialCommand paladinCommand;


    public override void InitNPC()
    {
        // The base call applies the sprites, snaps the boss to its cell and starts the random-walk
        // coroutine.
        base.InitNPC();
        SetDirection(Vector3Int.down);

        if (!RPGSceneManager.EventFlag.IsBeatBossFloor8) { SetDirection(Vector3Int.down); }
        

    }
    /// <summary>
    /// The dir argument sets both the facing and the step, so the boss copies the player's moves
    /// instead of choosing its own.
    /// </summary>
    public override void PlayerMovingEvent(Vector3Int dir)
    {
        PlayerDirection = dir;
        directionBuf = dir;

        // Each axis is shifted by at most 20 once. For example, x 20 becomes 0 and x -1 becomes
        // 19, so a value from -20 to 39 lands in 0 to 19.
        if (Pos.x >= 20) { Pos += Vector3Int.left * 20; }
        if (Pos.x < 0) { Pos += Vector3Int.right * 20; }
        if (Pos.y >= 20) { Pos += Vector3Int.down * 20; }
        if (Pos.y < 0) { Pos += Vector3Int.up * 20; }


        // Passability comes from isMovable, the player's rule, rather than the isMovableNPC rule
        // that NPC.IsMovable uses.
        massData = RPGSceneManager.ActiveMap.GetMassData(Pos + dir);
        if (massData.isMovable)
        {
            StartCoroutine(MoveBossCo(dir));
        }
        
    }

    /// <summary>
    /// A one-cell glide that does not use MoveCo, so isMoving and the animation triggers are left
    /// unchanged.
    /// </summary>
    private IEnumerator MoveBossCo(Vector3Int dir)
    {

        targetPos = (Vector3)PosFloat + (Vector3)dir;

        while (true)
        {
            // It snaps once the remaining distance is below one frame's step. With speed 3 and a
            // 0.02 s frame, the step is 0.06.
            if ((targetPos - PosFloat).magnitude < speed * Time.deltaTime)
            {
                PosFloat = targetPos;
                TargetPosIntOld = TargetPosInt;
                break;
            }
            PosFloat += (Vector3)dir * speed * Time.deltaTime;

            yield return null;
        }


        // This repeats the wrap after arrival, because the step may have carried the boss from
        // cell 19 to 20 or from 0 to -1.
        if (Pos.x >= 20) { Pos += Vector3Int.left * 20; }
        if (Pos.x < 0) { Pos += Vector3Int.right * 20; }
        if (Pos.y >= 20) { Pos += Vector3Int.down * 20; }
        if (Pos.y < 0) { Pos += Vector3Int.up * 20; }
    }

    protected override IEnumerator BeatBossCo()
    {
        Debug.Log("beat");


        // The thief command may already have given the item, and in that case no message is shown.
        if (!RPGSceneManager.BattleManager.Items.Contains(item))
        {
            yield return new WaitForSeconds(0.2f);
            yield return RPGSceneManager.MessageWindow.ShowMessageYesNoSE(Localize.Get("ENENT_MESSAGE16").Replace("{item}", item.NameItem));
            RPGSceneManager.BattleManager.Items.Add(item);
        }
        

        RPGSceneManager.EventFlag.IsBeatBossFloor8 = true;
    }

    /// <summary>
    /// Any command other than these three does nothing.
    /// </summary>
    public override IEnumerator UseCommandNPC(SpecialCommand command)
    {
        if (command == thiefCommand)
        {
            if (RPGSceneManager.BattleManager.Items.Contains(item))
            {
                yield return RPGSceneManager.MessageWindow.ShowMessage(Localize.Get("BATTLE_PARTY_ACTION7"), null);
            }
            else
            {
                yield return RPGSceneManager.MessageWindow.ShowMessageYesNoSE(Localize.Get("BATTLE_PARTY_ACTION6").Replace("{item}", item.NameItem));
                RPGSceneManager.BattleManager.Items.Add(item);
            }
        }
        else if (command == priestCommand || command == paladinCommand)
        {

            // After a 0.5 s pause come three slow blinks of 0.25 s each and ten fast blinks of 0.1
            // s each, 2.25 s in all.
            yield return new WaitForSeconds(0.5f);
            for (int i = 0; i < 3; i++)
            {
                SetActiveChild(false);
                yield return new WaitForSeconds(0.05f);
                SetActiveChild(true);
                yield return new WaitForSeconds(0.2f);
            }

            for (int i = 0; i < 10; i++)
            {
                SetActiveChild(false);
                yield return new WaitForSeconds(0.05f);
                SetActiveChild(true);
                yield return new WaitForSeconds(0.05f);
            }

            SetActiveChild(false);
            yield return BeatBossCo();
            // The NPC is removed only after BeatBossCo finishes, so its message and flag come
            // first.
            RPGSceneManager.ActiveMap.DestroyNPC(this);
        }
    }
}
