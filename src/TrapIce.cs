/*
 * Trap that slides the player one square onward in the facing direction at 12 units per second
 * when that square is movable. It then yields the player's MoveEvent for the new square.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName = "Trap/Ice")]
public class TrapIce : Trap
{
    public override IEnumerator OnTile(RPGSceneManager manager)
    {
        if (!manager.ActiveMap.GetMassData(manager.Player.Pos + manager.Player.PlayerDirection).isMovable)
        {
            yield break;
        }
        Vector3 targetPos = manager.Player.PosFloat + manager.Player.PlayerDirection;

        float speed = 12;
        while (true)
        {
            // Snaps to the target once the remaining distance is less than one frame's movement,
            // so the slide does not overshoot.
            if ((targetPos - manager.Player.PosFloat).magnitude < speed * Time.deltaTime)
            {
                manager.Player.PosFloat = targetPos;
                manager.Player.SetCamera();
                manager.Player.SetPosition(manager.Player.PosFloor);
                break;
            }
            manager.Player.PosFloat += (Vector3)(manager.Player.PlayerDirection) * speed * Time.deltaTime;
            manager.Player.SetCamera();
            yield return null;
        }
        yield return manager.Player.MoveEvent();
    }
}
