/*
 * Dungeon-only field spell. FieldAction yields false outside a dungeon; otherwise it queues
 * EndMenuCoroutine on RPGSceneManager and yields true. The queued routine shows a fixed message
 * and then waits for DungeonLight.LightUp with the asset's lightSize.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;

[CreateAssetMenu(menuName = "Magic/Light")]
public class LightMagic : Magic
{
    [SerializeField] private float lightSize;

    /// <summary>
    /// Read-only access to the configured light size for other code.
    /// </summary>
    public float LightSize
    {
        get { return lightSize; }
    }

    public override IEnumerator BattleAction(RPGSceneManager RPGSceneManager, int party, int target)
    {
        yield return null;
    }

    public override IEnumerator FieldAction(RPGSceneManager RPGSceneManager, int party, int target)
    {
        if (!(RPGSceneManager.InDungeon))
        {
            yield return false;
            yield break;
        }

        RPGSceneManager.EndMenuCoroutine = EndMenuCoroutine(RPGSceneManager);
        yield return true;
    }

    IEnumerator EndMenuCoroutine(RPGSceneManager RPGSceneManager)
    {
        yield return new WaitForSeconds(0.3f);
        yield return RPGSceneManager.MessageWindow.ShowMessage("ダンジョンを\u3000あかるくてらす！", null, true, false);
        yield return RPGSceneManager.MapManager.DungeonLight.LightUp(lightSize);
        Debug.Log("dummy");
        yield return null;
    }
}
