/*
 * Builds a concrete battle lineup from an asset's EnemyGroups. Clone rolls how many of each group
 * appear, clones each enemy and records its position. The two read-only properties then scan the
 * resulting Enemies list for the highest level and the highest luck.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 敵出現設定
/// </summary>
[CreateAssetMenu(menuName = "Enemy/EncounterEnemy")]
public class EncounterEnemies : ScriptableObject
{
    /// <summary>
    /// 敵グループ
    /// </summary>
    public List<Enemy> Enemies;
    /// <summary>
    /// 敵の位置リスト
    /// position.z を描画順に利用する
    /// </summary>
    public List<Vector3> EnemiesPosition;
    /// <summary>
    /// 参照用敵群
    /// </summary>
    public List<EnemyGroup> EnemyGroups;

    /// <summary>
    /// 複製
    /// </summary>
    /// <returns></returns>
    public EncounterEnemies Clone()
    {
        EncounterEnemies clone = CreateInstance<EncounterEnemies>();
        clone.Enemies = new List<Enemy>();
        clone.EnemiesPosition = new List<Vector3>();
        for (int i = 0; i < EnemyGroups.Count; i++)
        {
            // Random.Range with ints excludes its upper bound, hence MaxNum + 1: with MinNum 1 and
            // MaxNum 3 the roll is 1, 2 or 3.
            int max = Random.Range(EnemyGroups[i].MinNum, EnemyGroups[i].MaxNum + 1);
            // j starts at 1 because EnemyPos takes a 1-based index together with the rolled total.
            // Enemies and EnemiesPosition are filled in step, so index k in one matches index k in
            // the other.
            for (int j = 1; j <= max; j++)
            {
                Enemy enemy = EnemyGroups[i].Enemy.Clone();
                if (EnemyGroups[i].IsDummy)
                {
                    enemy.Data.HP = 0;
                }
                clone.Enemies.Add(enemy);
                clone.EnemiesPosition.Add(EnemyGroups[i].EnemyPos(j, max));
            }
        }
        return clone;
    }

    /// <summary>
    /// 最大レベル取得
    /// </summary>
    public int LevelEnemies
    {
        get
        {
            // Starting from 0 means an empty Enemies list yields 0.
            int maxLevel = 0;
            for (int i = 0; i < Enemies.Count; i++)
            {
                if (maxLevel < Enemies[i].Data.Level)
                {
                    maxLevel = Enemies[i].Data.Level;
                }
            }
            return maxLevel;
        }
    }

    /// <summary>
    /// 最大運取得
    /// </summary>
    public int LucEnemies
    {
        get
        {
            int maxLuc = 0;
            for (int i = 0; i < Enemies.Count; i++)
            {
                if (maxLuc < Enemies[i].Data.LUC)
                {
                    maxLuc = Enemies[i].Data.LUC;
                }
            }
            return maxLuc;
        }
    }
}
