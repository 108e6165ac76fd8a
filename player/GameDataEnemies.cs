using System.Collections.Generic;
using UnityEngine;
using static SceneKit;

/// <summary>
/// The enemy tables: species, groups and encounters (what the library lists, the floors and the
/// story battles meet).
/// </summary>
internal static partial class GameData
{
    internal static List<Enemy> Enemies;
    internal static List<EnemyGroup> EnemyGroups;
    internal static List<EncounterEnemies> Encounters;

    static Enemy NewEnemy(string name, EnemyType type, int level, int hp, int str, int vit, int agi, int luc, int defense, int exp, int money, Item drop, params EnemyAction[] actions)
    {
        Enemy enemy = Asset<Enemy>(name);
        enemy.Name = name;
        enemy.Sprite = Blank(name, 64f);
        enemy.Money = money;
        enemy.Data = new EnemyParameterBase { level = level, MaxHP = hp, str = str, vit = vit, agi = agi, iq = 3, pie = 3, luc = luc, defense = defense, Exp = exp, EnemyType = type };
        enemy.Data.HP = hp;
        enemy.Action = new List<EnemyAction>(actions);
        enemy.DropItemList[0] = drop;
        return enemy;
    }

    static EnemyGroup NewGroup(Enemy enemy, int min, int max)
    {
        EnemyGroup group = Asset<EnemyGroup>(enemy.Name + "Group");
        group.Enemy = enemy;
        List<Vector3> positions = new List<Vector3>();
        for (int i = 0; i < max; i++)
        {
            positions.Add(new Vector3((i - (max - 1) / 2f) * 2f, 0f, i));
        }
        Set(group, "EnemiesPosition", positions);
        Set(group, "minNum", min);
        Set(group, "maxNum", max);
        Set(group, "_row", max);
        return group;
    }

    static EncounterEnemies NewEncounter(string name, params EnemyGroup[] groups)
    {
        EncounterEnemies encounter = Asset<EncounterEnemies>(name);
        encounter.EnemyGroups = new List<EnemyGroup>(groups);
        encounter.Enemies = new List<Enemy>();
        encounter.EnemiesPosition = new List<Vector3>();
        foreach (EnemyGroup group in groups)
        {
            encounter.Enemies.Add(group.Enemy);
            encounter.EnemiesPosition.Add(Vector3.zero);
        }
        return encounter;
    }

    static void MakeEnemies()
    {
        EnemyAction attack = Asset<EnemyAttack>("EnemyAttack");
        EnemyAction defense = Asset<EnemyDefense>("EnemyDefense");
        Complete(defense);
        Enemies = new List<Enemy>
        {
            NewEnemy("スライム", EnemyType.スライム, 1, 6, 5, 4, 4, 3, 1, 10, 5, NormalItems[0], attack),
            NewEnemy("コウモリ", EnemyType.ひこう, 1, 5, 4, 3, 8, 5, 1, 8, 4, NormalItems[3], attack),
            NewEnemy("ゴブリン", EnemyType.ひとがた, 2, 10, 7, 6, 6, 4, 2, 20, 12, NormalItems[1], attack, defense),
        };
        EnemyGroups = new List<EnemyGroup> { NewGroup(Enemies[0], 1, 3), NewGroup(Enemies[1], 1, 2), NewGroup(Enemies[2], 1, 2) };
        Encounters = new List<EncounterEnemies>
        {
            NewEncounter("スライムのむれ", EnemyGroups[0]),
            NewEncounter("ゴブリンとコウモリ", EnemyGroups[2], EnemyGroups[1]),
        };
    }
}
