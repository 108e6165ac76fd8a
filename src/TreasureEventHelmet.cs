/*
 * A treasure event that sets the HasBraveHelmet flag in the manager's event flags.
 */
using UnityEngine;

/// <summary>
/// ブレイブヘルム取得時のイベント
/// </summary>
public class TreasureEventHelmet : TreasureEvent
{
    public override void EventOn(RPGSceneManager manager)
    {
        manager.EventFlag.HasBraveHelmet = true;
    }
}
