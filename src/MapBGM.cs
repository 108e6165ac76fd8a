/*
 * Map asks a subclass for its intro and loop clips based on scene state.
 */
using UnityEngine;

//マップBGMの切替を管理する
public abstract class MapBGM : MonoBehaviour {

    public abstract AudioClip IntroBGM(RPGSceneManager manager);

    public abstract AudioClip LoopBGM(RPGSceneManager manager);
}
