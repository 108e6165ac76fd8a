/*
 * Picks clips for one map: with player Y above 25 both are null; otherwise it uses the event pair
 * once the floor-10 event flag is set, and the normal pair before that.
 */
using UnityEngine;

//マップBGMの切替を管理する
public class MapBGMFloor10 : MapBGM {

    [SerializeField] AudioClip introBGMNormal;
    [SerializeField] AudioClip introBGMEvent;
    [SerializeField] AudioClip loopBGMNormal;
    [SerializeField] AudioClip loopBGMEvent;

    public override AudioClip IntroBGM(RPGSceneManager manager) {

        if (manager.Player.Pos.y > 25) {
            return null;
        }

        // Both methods use the same checks, so the intro and loop always come from the same pair.
        if (manager.EventFlag.IsClearFloor10Event) {
            return introBGMEvent;
        }
        return introBGMNormal;
    }

    public override AudioClip LoopBGM(RPGSceneManager manager) {

        if (manager.Player.Pos.y > 25) {
            return null;
        }

        if (manager.EventFlag.IsClearFloor10Event) {
            return loopBGMEvent;
        }
        return loopBGMNormal;
    }

}
