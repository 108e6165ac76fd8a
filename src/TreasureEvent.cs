using UnityEngine;

/// <summary>
/// MapEventTreasureに付けるイベント
/// </summary>
public abstract class TreasureEvent : MonoBehaviour
{
    /// <summary>
    /// イベント発動メソッド
    /// </summary>
    /// <param name="manager">RPGSceneManager</param>
    public abstract void EventOn(RPGSceneManager manager);
}
