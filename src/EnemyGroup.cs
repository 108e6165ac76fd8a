using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 敵読み込み
/// </summary>
[CreateAssetMenu(menuName = "Enemy/EnemyGroup")]
public class EnemyGroup : ScriptableObject
{
    /// <summary>
    /// 敵
    /// </summary>
    public Enemy Enemy;
    /// <summary>
    /// 敵の位置リスト
    /// position.z を描画順に利用する
    /// </summary>
    [SerializeField]
    private List<Vector3> EnemiesPosition;
    /// <summary>
    /// 最小出現数
    /// </summary>
    [SerializeField]
    private int minNum;
    /// <summary>
    /// 最大出現数
    /// positionリストの要素数。増やせるだけ増やせるが反映されない。
    /// </summary>
    [SerializeField]
    private int maxNum;

    /// <summary>
    /// 行列数
    /// </summary>
    [SerializeField]
    private int _row;

    /// <summary>
    /// 敵の位置
    /// 指定数、行列数、LocalPositionに合わせて、敵の位置を指定する
    /// </summary>
    /// <param name="num">指定出現数</param>
    /// <param name="max">敵総出現数</param>
    /// <returns></returns>
    public Vector3 EnemyPos(int num, int max)
    {
        // A row value of 0 or less is treated as 1, which avoids division by zero below.
        int row = Mathf.Max(_row, 1);
        //指定出現数が合計出現数を超えている時
        if (num > max)
        {
            return Vector3.zero;
        }
        //合計出現数が最大出現数を超えている時
        if (max > maxNum)
        {
            return Vector3.zero;
        }
        //最大出現数が行列数以下の時
        if (MaxNum <= row)
        {
            // When everything fits in one row, the positions are taken from the start of the list
            // in order.
            return EnemiesPosition[num - 1];
        }
        //指定出現数が端数の時
        if (num <= (max % row))
        {
            // The first max % row enemies fill the partial row, placed so that the full rows end
            // at the tail of the list. Example: 6 positions, row 3, max 5: x = 6 - 3 - 3 = 0, so
            // enemies 1 and 2 use indices 0 and 1.
            int x = EnemiesPosition.Count - (((max - 1) / row) * row) - row;
            return EnemiesPosition[x + num - 1];
        }
        //端数以外はすべて最大要素数基準
        return EnemiesPosition[EnemiesPosition.Count - 1 - (max - num)];
    }

    /// <summary>
    /// 最小出現数
    /// 最低でも１体は出現させる
    /// </summary>
    public int MinNum
    {
        get
        {
            // Values of 0 or less become 1, so each group spawns at least one enemy.
            return Mathf.Max(minNum, 1);
        }
    }

    /// <summary>
    /// 最大出現数
    /// positionリストの要素数を超える出現数にできない。
    /// </summary>
    public int MaxNum
    {
        get
        {
            // Capped at the position count so that EnemyPos never indexes past the list.
            return Mathf.Min(maxNum, EnemiesPosition.Count);
        }
    }

    /// <summary>
    /// ダミー敵
    /// ダミー敵は倒したことにして遭遇時は行動させない
    /// </summary>
    public bool IsDummy;
}
