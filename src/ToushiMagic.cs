/*
 * Makes traps visible, only inside a dungeon; the battle action does nothing. In the field it
 * stores a coroutine on the scene manager and yields true. That coroutine later waits briefly,
 * shows a message and then reveals the traps. Outside a dungeon the field action yields false.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ワナを見えるようにする
/// </summary>
[CreateAssetMenu(menuName="Magic/Toushi")]
public class ToushiMagic : Magic
{
    public override IEnumerator BattleAction(RPGSceneManager RPGSceneManager, int party, int target)
    {
        yield return null;
    }

    public override IEnumerator FieldAction(RPGSceneManager RPGSceneManager, int party, int target)
    {
        if (RPGSceneManager.InDungeon)
        {
            RPGSceneManager.EndMenuCoroutine = EndMenuCoroutine(RPGSceneManager);
            yield return true;
        }
        else
        {
            yield return false;
        }
    }

    private IEnumerator EndMenuCoroutine(RPGSceneManager RPGSceneManager)
    {
        // A fixed wait, not scaled by battleSpeed.
        yield return new WaitForSeconds(0.3f);
        
        yield return RPGSceneManager.MessageWindow.ShowMessage("ワナが\u3000みえるようになった！", null, true, false);
        // Traps are revealed only after the message finishes.
        RPGSceneManager.MapManager.VisibleTrap();
    }
}
