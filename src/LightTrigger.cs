/*
 * Base for per-map rules that decide from scene state whether a map is lit.
 */
using UnityEngine;

public abstract class LightTrigger : MonoBehaviour {

    public abstract bool IsOnLight(RPGSceneManager manager);

}
