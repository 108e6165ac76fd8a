/*
 * Map characters that wander at random, turn to face the player when inspected, show their
 * messages, and accept special commands. InitNPC applies the sprites, snaps the NPC to its cell
 * and starts the MoveNPC loop. That loop walks through the shared MoveCo, with passability judged
 * by isMovableNPC. Boss subclasses override the virtual hooks for player movement and commands.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class NPC : CharacterBase
{

    [TextArea(6, 8)]
    public List<string> Messages = new List<string>();
    [SerializeField] private bool stop;
    public List<Item> Items = new List<Item>();

    public bool IsStolen; // NPCが盗まれたかどうかのフラグ

    // 歩かないNPCについて
    public bool IsNotHuman; // この属性をオンにしておくと、盗賊の技が使えない＆押し戻せない等の効果がある

    /// <summary>
    /// IsEnableUseCommand only checks membership in this list.
    /// </summary>
    [SerializeField] protected List<SpecialCommand> enableCommands = new List<SpecialCommand>();

    // NPCは初期化時に足踏みさせる
    public virtual void InitNPC()
    {
        SetImage(null);
        // Setting the NPC to its own truncated Pos snaps it onto a cell and aligns targetPos, so
        // InspectNPC sees it as standing still.
        SetPosition(Pos);
        StartCoroutine(MoveNPC());
    }

    // NPCを上入り口から移動させるときに使う
    public IEnumerator MoveNpcForceCo(Vector3Int dir)
    {
        // Turning, blocking and the isMoving guard apply here just as for a normal step.
        yield return MoveCo(dir);
    }

    // NPC用移動コルーチン
    public IEnumerator MoveNpcSurinukeCo(Vector3Int direction)
    {
        PlayerDirection = direction;
        MoveAnime(PlayerDirection);

        targetPos = PosFloat + direction;

        while (true)
        {
            if ((targetPos - PosFloat).magnitude < speed * Time.deltaTime)
            {
                PosFloat = targetPos;
                TargetPosIntOld = TargetPosInt;
                SetCamera();
                break;
            }

            PosFloat += (Vector3)direction * speed * Time.deltaTime;

            yield return null;
        }

        StopAnime(PlayerDirection);
    }

    public void SetDirection(Vector3Int direction)
    {
        PlayerDirection = direction;
        StopAnime(PlayerDirection);
    }

    protected override bool IsMovable(Map.Mass mass)
    {
        return mass.isMovableNPC;
    }

    // NPCの移動
    private IEnumerator MoveNPC()
    {
        // stop is checked here and again before each move, so setting it later pauses wandering
        // without ending the loop.
        if (stop)
        {
            yield break;
        }

        Vector3Int direction = Vector3Int.zero;

        while (true)
        {
            // A wait of 0 to 3 s comes first. The integer Range gives 0 to 7, so half the rolls
            // pick a direction and the other half keep the current facing.
            yield return new WaitForSeconds(Random.Range(0f, 3f));

            switch (Random.Range(0, 8))
            {
                case 0:
                    direction = Vector3Int.up;
                    break;
                case 1:
                    direction = Vector3Int.down;
                    break;
                case 2:
                    direction = Vector3Int.left;
                    break;
                case 3:
                    direction = Vector3Int.right;
                    break;
                default:
                    // 歩かないでいいじゃん
                    direction = PlayerDirection;
                    break;
            }

            if (RPGSceneManager.IsMovableNPC && !stop)
            {
                massData = RPGSceneManager.ActiveMap.GetMassData(Pos + direction);

                // An NPC walks when the target cell is open, and tries a new direction even when
                // blocked, so MoveCo can turn it to face a wall. Keeping the current facing toward
                // a blocked cell does nothing.
                if (massData.isMovableNPC || (direction != PlayerDirection))
                {
                    yield return MoveCo(direction);
                }

            }

            // 停止状態に戻しておく
            StopAnime(PlayerDirection);
        }
    }


    public virtual IEnumerator InspectNPC()
    {
        // Inspection is ignored while the NPC is between cells.
        if (TargetPosIntOld != TargetPosInt)
        {
            yield break;
        }

        // The facing becomes the offset to the player. For example, a player at (5, 3) and an NPC
        // at (5, 4) give (0, -1), the front pose.
        PlayerDirection = RPGSceneManager.Player.Pos - Pos;
        StopAnime(PlayerDirection);
        yield return TalkNPC();
    }

    public virtual void PlayerMovingEvent(Vector3Int dir)
    {
        /* Bossで上書き */
    }


    // NPCと話す
    protected virtual IEnumerator TalkNPC()
    {
        // A single empty message marks a character with nothing to say.
        if (Messages.Count == 1 && Messages[0] == "")
        {
            yield break;
        }

        yield return RPGSceneManager.MessageWindow.ShowMessage("", Messages);
    }

    public bool IsEnableUseCommand(SpecialCommand command)
    {
        return enableCommands.Contains(command);
    }

    /// <summary>
    /// The default ignores every command. A subclass such as BossLich supplies the effects.
    /// </summary>
    public virtual IEnumerator UseCommandNPC(SpecialCommand command)
    {
        yield break;
    }
}
