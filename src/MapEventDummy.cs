/*
 * A placeholder event tile that is always walkable and does nothing on any hook.
 */
using System.Collections;
using UnityEngine;

public class MapEventDummy : MapEventTile
{
    // 移動可能かどうか判定
    public override bool IsMovable
    {
        get
        {
            // This overrides the serialized isMovable, so the inspector setting is ignored.
            return true;
        }
    }

    // キャラクターが乗った時
    public override IEnumerator OnTile(Player player = null)
    {
        yield break;
    }

    // マップのイベント上で調べた時
    public override IEnumerator InspectTile(Player player = null)
    {
        yield break;
    }

    // 特技で調べた時
    public override IEnumerator UseCommandTile(SpecialCommand command, Player player = null)
    {
        yield break;
    }

    // 呪文で調べた時
    public override IEnumerator UseMagicTile(Magic magic, Player player = null)
    {
        yield break;
    }
}
