/*
 * A pushable NPC. A special command slides it one tile along the player's facing when the tile
 * past it is movable, and isMovableOnlyOne limits this to a single push. Inspecting it works only
 * while it is not mid-slide, and it turns toward the player before talking.
 */
using System.Collections;
using UnityEngine;

public class RockNPC : NPC
{
    [SerializeField] bool isMovableOnlyOne;
    bool isMoved;

    public override IEnumerator UseCommandNPC(SpecialCommand command)
    {
        if (isMoved && isMovableOnlyOne)
        {
            yield break;
        }

        // Checks the tile one step past the rock along the player's facing; when that tile is not
        // movable, nothing happens and isMoved stays false.
        if (RPGSceneManager.ActiveMap.GetMassData(Pos + RPGSceneManager.Player.PlayerDirection).isMovable)
        {
            PlayerDirection = RPGSceneManager.Player.PlayerDirection;
            targetPos = PosFloat + PlayerDirection;
            while (true)
            {
                if ((targetPos - PosFloat).magnitude < speed * Time.deltaTime)
                {
                    // ターゲットの位置に着いていたらループを抜ける
                    PosFloat = targetPos;
                    TargetPosIntOld = TargetPosInt;
                    break;
                }
                PosFloat += (Vector3)PlayerDirection * speed * Time.deltaTime;

                // 1フレーム後にまた来る
                yield return null;
            }

            isMoved = true;
        }
    }

    protected override bool IsMovable(Map.Mass mass)
    {
        return mass.isMovable;
    }

    public override IEnumerator InspectNPC()
    {
        // The old and current target tiles differ while a slide is running, so inspection is
        // ignored until the move loop records arrival.
        if (TargetPosIntOld != TargetPosInt)
        {
            yield break;
        }

        // From an adjacent tile, the player position minus the rock position is a unit vector
        // pointing at the player.
        PlayerDirection = RPGSceneManager.Player.Pos - Pos;
        yield return TalkNPC();
    }
}
