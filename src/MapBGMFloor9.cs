/*
 * With player Y above 30 there is no intro and the event loop plays; at 30 or below the normal
 * intro and loop play. This is the same 30 threshold LightTriggerFloor9 and DungeonMap use.
 */
using UnityEngine;

//マップBGMの切替を管理する
public class MapBGMFloor9 : MapBGM {

    [SerializeField] AudioClip introBGMNormal;
    [SerializeField] AudioClip loopBGMNormal;
    [SerializeField] AudioClip loopBGMEvent;

    public override AudioClip IntroBGM(RPGSceneManager manager) {

        if (manager.Player.Pos.y > 30) {
            return null;
        }

        return introBGMNormal;
    }

    public override AudioClip LoopBGM(RPGSceneManager manager) {

        if (manager.Player.Pos.y > 30) {
            return loopBGMEvent;
        }
        return loopBGMNormal;
    }

}
