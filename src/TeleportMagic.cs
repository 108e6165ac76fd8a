/*
 * Escapes from battle, and inside a dungeon moves the party to a spot picked on the dungeon map.
 * In battle, after the base action, the effect and hide coroutines are started on the battle
 * system so they run alongside this one, staggered by scaled waits. The battle is then marked as
 * run and closed. In the field, the map is opened and a cancelled pick yields false. A chosen cell
 * is turned into a position, and a deferred coroutine that performs the warp is stored on the
 * scene manager.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 戦闘から離脱し、フィールドでは指定した場所へワープする
/// </summary>
[CreateAssetMenu(menuName="Magic/Teleport")]
public class TeleportMagic : Magic
{
    public override IEnumerator BattleAction(RPGSceneManager RPGSceneManager, int party, int target)
    {
        float battleSpeed = RPGSceneManager.BattleSystem.battleSpeed;
        var BattleManager = RPGSceneManager.BattleManager;

        yield return base.BattleAction(RPGSceneManager, party, target);

        yield return new WaitForSeconds(0.5f / battleSpeed);
	
        // Effects start 0.5 seconds after the base action and hiding starts 0.4 seconds after
        // that; at battleSpeed 2 these waits become 0.25 and 0.2 seconds.
        RPGSceneManager.BattleSystem.StartCoroutine(AnimationCo(RPGSceneManager));

        yield return new WaitForSeconds(0.4f / battleSpeed);
	
        RPGSceneManager.BattleSystem.StartCoroutine(PlayerHideCo(RPGSceneManager));
	
        // This wait covers both started coroutines, each of which steps 0.2 scaled seconds per
        // existing member.
        yield return new WaitForSeconds(3.0f / battleSpeed);

        // The flag is set first, so it is already true when CloseBattle runs.
        RPGSceneManager.BattleSystem.IsRun = true;
        
        RPGSceneManager.BattleSystem.CloseBattle(false);
    }

    /// <summary>
    /// アニメーションを再生する
    /// </summary>
    /// <param name="RPGSceneManager"></param>
    IEnumerator AnimationCo(RPGSceneManager RPGSceneManager)
	{
	    float battleSpeed = RPGSceneManager.BattleSystem.battleSpeed;
	    var BattleManager = RPGSceneManager.BattleManager;

	    // Null party slots are skipped, and no wait is spent on them.
	    for (int i = 0; i < BattleManager.Party.Length; i++)
		{
			if (BattleManager.Party[i] != null)
			{
				// The effect is created in world space and then moved to the member image's local
				// position under the image controller.
				GameObject g = Instantiate(BattleEffect,
                                           RPGSceneManager.BattleSystem.BattleImageController.battlePlayerImages[i].gameObject
                                                                                                                   .transform.localPosition,
				                           Quaternion.identity,
                                           RPGSceneManager.BattleSystem.BattleImageController.transform);
				g.gameObject.transform.localPosition =
                    RPGSceneManager.BattleSystem.BattleImageController.battlePlayerImages[i].gameObject.transform
                                   .localPosition;
				g.GetComponent<Animator>().SetFloat("speed", battleSpeed);
				yield return new WaitForSeconds(0.2f / battleSpeed);
			}
		}
	}

	/// <summary>
    /// プレイヤーを見えなくする
    /// </summary>
    /// <param name="RPGSceneManager"></param>
    IEnumerator PlayerHideCo(RPGSceneManager RPGSceneManager)
	{
	    float battleSpeed = RPGSceneManager.BattleSystem.battleSpeed;
	    var BattleManager = RPGSceneManager.BattleManager;

		for (int i = 0; i < BattleManager.Party.Length; i++)
		{
			if (BattleManager.Party[i] != null)
			{
				// Each existing member's image gets the PlayerHide animation, 0.2 scaled seconds
				// apart.
				RPGSceneManager.BattleSystem.BattleImageController.PlayAnime(i,"PlayerHide");
				yield return new WaitForSeconds(0.2f / battleSpeed);
			}
		}
	}

    public override IEnumerator FieldAction(RPGSceneManager RPGSceneManager, int party, int target)
    {
        // Outside a dungeon the spell yields false without opening the map.
        if (RPGSceneManager.InDungeon)
        {
            yield return RPGSceneManager.DungeonMap.OpenMap(RPGSceneManager.MapManager, true);

            // A negative PosNum means no cell was picked.
            if (RPGSceneManager.DungeonMap.PosNum < 0)
            {
                yield return false;
            }
            else
            {
                // PosNum packs the cell as y*20+x, so PosNum 47 gives x 7 and y 2; z is the floor
                // currently shown on the map.
                Vector3Int targetPos = new Vector3Int(RPGSceneManager.DungeonMap.PosNum % 20,
                    RPGSceneManager.DungeonMap.PosNum / 20, RPGSceneManager.DungeonMap.ViewFloor);
                // The warp is stored as a coroutine rather than run now, and true is yielded to
                // report success.
                RPGSceneManager.EndMenuCoroutine = EndMenuCoroutine(RPGSceneManager, targetPos);
                yield return true;
            }
        }
        else
        {
            yield return false;
        }
    }
    
    IEnumerator EndMenuCoroutine(RPGSceneManager RPGSceneManager, Vector3Int pos)
    {
        // These waits are fixed and not scaled by battleSpeed.
        yield return new WaitForSeconds(0.3f);
        yield return RPGSceneManager.MessageWindow.ShowMessage("ワープ！", null, true, false);
        // For a floor value of 10 or more, a second message is shown and the player is not moved.
        if (pos.z >= 10)
        {
            yield return new WaitForSeconds(0.3f);
            yield return RPGSceneManager.MessageWindow.ShowMessage(Localize.Get("ENENT_MESSAGE54"), null, true, false);
            yield break;
        }
        // The map change runs first with empty arguments. The player is then placed at the picked
        // cell, and the map is set from the player's new floor and position.
        yield return RPGSceneManager.MapChange.ChangeMapCo("", "", 0, null);
        RPGSceneManager.SetPlayer(pos);
        RPGSceneManager.MapManager.SetMap(RPGSceneManager.Player.Floor, RPGSceneManager.Player.Pos);
    }
}
