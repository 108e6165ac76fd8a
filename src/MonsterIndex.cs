/*
 * Keeps a monster encyclopedia. Each enemy met is matched by name against the EnemyList catalog,
 * and that catalog entry is recorded as seen; it is also recorded as inspected when the caller
 * says an inspect skill was used.
 */
using System.Collections.Generic;
using UnityEngine;

public class MonsterIndex : MonoBehaviour
{
    public List<Enemy> EnemyList = new List<Enemy>();
    public List<Enemy> EnemyIndexList = new List<Enemy>();
    public List<Enemy> EnemyIndexLookList = new List<Enemy>();
    
    /// <summary>
    /// Stores the EnemyList entry, not the passed enemy, so there is one entry per catalog name;
    /// both adds skip duplicates.
    /// </summary>
    public void RegisterIndex(Enemy enemy, bool isUseInspectSkill = false)
    {
        Enemy listedEnemy = null;
        for (int i=0;i< EnemyList.Count; i++)
        {
            if(EnemyList[i].Name== enemy.Name)
            {
                listedEnemy = EnemyList[i];
                break;
            }
        }
        if (!EnemyIndexList.Contains(listedEnemy) & isUseInspectSkill)
        {
            EnemyIndexList.Add(listedEnemy);
        }
        if (!EnemyIndexLookList.Contains(listedEnemy))
        {
            EnemyIndexLookList.Add(listedEnemy);
        }
    }

    /// <summary>
    /// Records each non-null enemy of an encounter as seen only, since isUseInspectSkill stays
    /// false.
    /// </summary>
    public void RegisterIndexEncounter(EncounterEnemies encounterEnemies)
    {
        for (int i = 0; i < encounterEnemies.Enemies.Count; i++)
        {
            if (encounterEnemies.Enemies[i] != null)
            {
                RegisterIndex(encounterEnemies.Enemies[i]);
            }
        }
    }
    private void Start()
    {
        
    }

    private void Update()
    {
        
    }
}
