/*
 * Lights the map while the player's Y coordinate is above 30.
 */
using UnityEngine;

public class LightTriggerFloor9 : LightTrigger {

    public override bool IsOnLight(RPGSceneManager manager) {
        return manager.Player.Pos.y > 30;
    }
}
