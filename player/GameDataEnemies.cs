/*
 * Builds the enemy side of the game data: the enemy actions, ten enemy species with stats and
 * drops, one group per species with its formation positions, six encounters, and the enemy image
 * prefab. All results go into the shared static fields (Enemies, EnemyGroups, Encounters,
 * EnemyPrefab). MakeEnemies indexes NormalItems, Weapons, Shields, Armors, Helmets, MageMagic and
 * PriestMagic by position, so it must run after those tables are filled, and reordering them
 * changes which drop or spell each enemy gets. FillBattle reads EnemyPrefab, so it must run after
 * MakeEnemies.
 */
using System.Collections.Generic;
using UnityEngine;
using static SceneKit;

/// <summary>
/// The enemy tables: species, groups and encounters (what the library lists, the floors and the
/// story battles meet), the enemy actions, and the enemy image prefab the battle instantiates.
/// </summary>
internal static partial class GameData
{
    internal static List<Enemy> Enemies;
    internal static List<EnemyGroup> EnemyGroups;
    internal static List<EncounterEnemies> Encounters;
    internal static EnemyImage EnemyPrefab;

    /// <summary>
    /// Arguments run name, type, level, hp, str, vit, agi, luc, defense, exp, money, drop, then
    /// actions in order; iq and pie are fixed at 3 for every enemy.
    /// </summary>
    static Enemy NewEnemy(string name, EnemyType type, int level, int hp, int str, int vit, int agi, int luc, int defense, int exp, int money, Item drop, params EnemyAction[] actions)
    {
        Enemy enemy = Asset<Enemy>(name);
        enemy.Name = name;
        enemy.Sprite = Blank(name, 64f);
        enemy.Money = money;
        enemy.Data = new EnemyParameterBase { level = level, MaxHP = hp, str = str, vit = vit, agi = agi, iq = 3, pie = 3, luc = luc, defense = defense, Exp = exp, EnemyType = type };
        // HP is set after the initializer, to the same value as MaxHP, so each enemy starts at
        // full health.
        enemy.Data.HP = hp;
        enemy.Action = new List<EnemyAction>(actions);
        // Only the first drop slot is set here; writing to index 0 requires DropItemList to
        // already hold a slot. MakeEnemies fills further slots afterwards.
        enemy.DropItemList[0] = drop;
        return enemy;
    }

    /// <summary>
    /// 1 to max of one enemy, side by side in rows of row (the first row in front: lower z).
    /// </summary>
    static EnemyGroup NewGroup(Enemy enemy, int min, int max, int row = 0)
    {
        // A row of 0 or less means one row holding all max enemies.
        row = row > 0 ? row : max;
        EnemyGroup group = Asset<EnemyGroup>(enemy.Name + "Group");
        group.Enemy = enemy;
        List<Vector3> positions = new List<Vector3>();
        for (int i = 0; i < max; i++)
        {
            // x centres each row on 0 with 2 units between enemies; the integer i / row is the row
            // number, giving y and z. For max 4 and row 2: (-1,0,0), (1,0,0), (-1,1.5,1),
            // (1,1.5,1). For max 3 and row 3: x is -2, 0, 2 on row 0.
            positions.Add(new Vector3((i % row - (row - 1) / 2f) * 2f, i / row * 1.5f, i / row));
        }
        Set(group, "EnemiesPosition", positions);
        Set(group, "minNum", min);
        Set(group, "maxNum", max);
        Set(group, "_row", row);
        return group;
    }

    /// <summary>
    /// Enemies and EnemiesPosition are filled in parallel: one entry per group, in the order given,
    /// with every position left at zero.
    /// </summary>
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

    /// <summary>
    /// One enemy action; fields is pairs of field name and value. The message fields hold the
    /// literal message, which is also its Localize key.
    /// </summary>
    static EnemyAction Act<T>(params object[] fields) where T : EnemyAction
    {
        // The asset is named after the action type, so two Act calls with the same T give assets
        // with the same name.
        T action = Asset<T>(typeof(T).Name);
        // Fields are read two at a time. An odd count throws on fields[i + 1], and a name that is
        // not a string throws on the cast.
        for (int i = 0; i < fields.Length; i += 2)
        {
            Set(action, (string)fields[i], fields[i + 1]);
        }
        // Runs only after every given field has been set.
        Complete(action);
        return action;
    }

    /// <summary>
    /// The enemy image prefab: sprite, hit and damage labels, condition icon.
    /// </summary>
    static EnemyImage MakeEnemyPrefab()
    {
        EnemyImage image = Scenes.BattleImagePart<EnemyImage>(prefabRoot.transform, "EnemyImage");
        image.image = Obj("Image", image.transform);
        image.image.AddComponent<SpriteRenderer>();
        return image;
    }

    static void MakeEnemies()
    {
        // Made first, because the split action below takes it as a field.
        EnemyPrefab = MakeEnemyPrefab();
        EnemyAction attack = Act<EnemyAttack>();
        EnemyAction defense = Act<EnemyDefense>();
        EnemyAction run = Act<EnemyRun>();
        EnemyAction bow = Act<EnemyAttackBow>();
        EnemyAction poisonBite = Act<EnemyAttackCondition>("condition", Condition.どく, "messageKey", "{name}は　どくに　おかされた！");
        EnemyAction drain = Act<EnemyAttackDrain>("messageKey", "{name}は　けいけんちを　すいとられた！");
        EnemyAction fireBreath = Act<EnemyBreathGroup>("battleMessageKey", "{name}は　ほのおを　はいた！", "minDamage", 3, "maxDamage", 8, "isAlleffect", true);
        EnemyAction iceBreath = Act<EnemyBreathSingle>("battleMessageKey", "{name}は　つめたい　いきを　はいた！", "minDamage", 4, "maxDamage", 9);
        // The spell arguments are table positions. PriestMagic[10] is ミナマモリ; below, MageMagic[6]
        // is イカズチ, [2] ネムリ, [3] ツララ, [0] ヒノコ, and PriestMagic[6] is ミナイヤシ, [0] イヤシ.
        EnemyAction guardAll = Act<EnemyActionBuffAll>("buffAllMagic", PriestMagic[10]);
        EnemyAction buffReset = Act<EnemyBuffReset>();
        EnemyAction sleepGas = Act<EnemyConditionDamage>("messageKey1", "{name}は　あまい　いきを　はいた！", "messageKey2", "ねむけが　なかまを　おそう！", "condition", Condition.ねむり);
        EnemyAction blow = Act<EnemyFukitobashi>();
        EnemyAction thunder = Act<EnemyMagicAllAttack>("allAttackMagic", MageMagic[6]);
        EnemyAction sleepSpell = Act<EnemyMagicConditionDamage>("statusDamageMagic", MageMagic[2]);
        EnemyAction icicles = Act<EnemyMagicGroupAttack>("groupAttackMagic", MageMagic[3]);
        EnemyAction healAll = Act<EnemyMagicRecoveryAll>("allRecoveryMagic", PriestMagic[6]);
        EnemyAction heal = Act<EnemyMagicRecoverySingle>("singleRecoveryMagic", PriestMagic[0]);
        EnemyAction spark = Act<EnemyMagicSingleAttack>("singleAttack", MageMagic[0]);
        EnemyAction aimedSpark = Act<EnemyMagicSingleTarget>("singleAttack", MageMagic[0]);
        EnemyAction noBreath = Act<EnemyNoBreath>();
        EnemyAction noise = Act<EnemyActionNoise>();
        EnemyAction quake = Act<EnemyQuake>();
        // Needs EnemyPrefab, which MakeEnemyPrefab set above.
        EnemyAction split = Act<EnemyZoushoku>("EnemyPrefab", EnemyPrefab);
        // Guard first: an attack first could wipe the party, and the second action would then look
        // for a living member forever.
        EnemyAction twice = Act<EnemyDouble>("enemyAction1", defense, "enemyAction2", attack);

        // Drops by position: NormalItems[0] is やくそう, [1] どくけしそう, [3] たいまつ, [5] まりょくのみず, [6]
        // だっしゅつのまきもの; Weapons[5] is ショートボウ, Weapons[2] ハンドアクス; Shields[2] is まもりのゆびわ; Armors[1] is
        // かわのよろい.
        Enemies = new List<Enemy>
        {
            NewEnemy("スライム", EnemyType.スライム, 1, 6, 5, 4, 4, 3, 1, 10, 5, NormalItems[0], attack),
            NewEnemy("コウモリ", EnemyType.ひこう, 1, 5, 4, 3, 8, 5, 1, 8, 4, NormalItems[3], attack, noise),
            NewEnemy("ゴブリン", EnemyType.ひとがた, 2, 10, 7, 6, 6, 4, 2, 20, 12, NormalItems[1], attack, defense, run),
            NewEnemy("コボルド", EnemyType.まじゅう, 2, 9, 6, 5, 7, 4, 2, 18, 10, Weapons[5], bow, attack, poisonBite),
            NewEnemy("ヒトクイソウ", EnemyType.しょくぶつ, 2, 12, 6, 6, 3, 3, 1, 22, 8, NormalItems[1], attack, sleepGas, iceBreath, split),
            NewEnemy("ようせい", EnemyType.ひこう, 2, 8, 3, 4, 9, 8, 1, 20, 15, NormalItems[5], heal, healAll, guardAll, buffReset),
            NewEnemy("まどうし", EnemyType.ひとがた, 3, 11, 4, 5, 6, 6, 2, 30, 25, NormalItems[6], spark, aimedSpark, icicles, sleepSpell),
            NewEnemy("ゆうれい", EnemyType.アンデッド, 3, 13, 7, 6, 5, 6, 3, 32, 20, Shields[2], drain, noise, attack, thunder),
            NewEnemy("ヒトカゲ", EnemyType.ほのお, 3, 16, 8, 7, 6, 4, 3, 36, 22, Armors[1], fireBreath, noBreath, twice),
            NewEnemy("オーガ", EnemyType.まじゅう, 4, 24, 11, 9, 5, 5, 4, 50, 40, Weapons[2], attack, quake, blow, twice),
        };
        // Drop lists: a second and third slot for some, rare and super-rare finds.
        Enemies[3].DropItemList[1] = NormalItems[0];
        // Enemies[3] is コボルド; Enemies[6] is まどうし, [8] ヒトカゲ and [9] オーガ.
        Enemies[3].DropItemRare = Shields[0];
        Enemies[6].DropItemList[1] = NormalItems[5];
        Enemies[6].DropItemRare = Weapons[4];
        Enemies[8].DropItemRare = Helmets[1];
        Enemies[9].DropItemList[1] = Armors[2];
        Enemies[9].DropItemRare = NormalItems[7];
        Enemies[9].DropItemSuperRare = Weapons[3];
        Enemies[9].IsDropRateLow = true;

        // EnemyGroups[i] holds Enemies[i]. Every group except ゆうれい's keeps one row; ゆうれい's meets
        // up to 4 enemies in rows of 2.
        EnemyGroups = new List<EnemyGroup>
        {
            NewGroup(Enemies[0], 1, 3), NewGroup(Enemies[1], 1, 2), NewGroup(Enemies[2], 1, 2), NewGroup(Enemies[3], 1, 3),
            NewGroup(Enemies[4], 1, 2), NewGroup(Enemies[5], 1, 2), NewGroup(Enemies[6], 1, 1), NewGroup(Enemies[7], 1, 4, 2),
            NewGroup(Enemies[8], 1, 2), NewGroup(Enemies[9], 1, 1),
        };
        // Floor 1 meets the first two, floor 2 the next two, floor 3 the rest.
        Encounters = new List<EncounterEnemies>
        {
            NewEncounter("スライムのむれ", EnemyGroups[0]),
            NewEncounter("ゴブリンとコウモリ", EnemyGroups[2], EnemyGroups[1]),
            NewEncounter("コボルドのむれ", EnemyGroups[3], EnemyGroups[4]),
            NewEncounter("ようせいとまどうし", EnemyGroups[5], EnemyGroups[6]),
            NewEncounter("ゆうれいのむれ", EnemyGroups[7]),
            NewEncounter("ヒトカゲとオーガ", EnemyGroups[8], EnemyGroups[9]),
        };
    }

    /// <summary>
    /// The battle screen's prefabs and sprites.
    /// </summary>
    static void FillBattle(GameObject root)
    {
        // Each runs the setter on every matching component under the given object. The controller
        // gets the prefab's GameObject, not the EnemyImage component.
        Each<EnemyImageController>(root, m => Set(m, "EnemyPrefab", EnemyPrefab.gameObject));
        Each<BattleTreasureManager>(root, m => Set(m, "coin", Blank("coin")));
        // ToutekiEffect is searched under Prefabs.Root, not under the battle root passed in.
        Each<ToutekiEffect>(Prefabs.Root.gameObject, m => Set(m, "arrowSprite", Blank("arrow")));
    }
}
