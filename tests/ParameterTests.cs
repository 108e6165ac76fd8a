using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using static SceneKit;

/// <summary>
/// Party member rules of BattleParameterBase, driven through the game's own callers.
/// </summary>
public class ParameterTests : GameTest
{
    // The scene parts the callers look up: "RPGScene" and "InitParameterManager".
    RPGSceneManager scene;
    BattleManager battleManager;
    SkillManager skillManager;
    ClassParameter classParameter;
    RaceParameter raceParameter;

    static T Make<T>(string name) where T : ScriptableObject
    {
        T asset = ScriptableObject.CreateInstance<T>();
        asset.name = name;
        return asset;
    }

    static List<Skill> Skills(int count)
    {
        var list = new List<Skill>();
        for (int i = 0; i < count; i++)
        {
            list.Add(Make<Skill>("skill" + i));
        }
        return list;
    }

    public ParameterTests() : base(false)
    {
        Random.InitState(1);

        // The scene manager's own start (load menu, town loop) is not part of these rules.
        scene = new GameObject("RPGScene").AddComponent<RPGSceneManager>();
        scene.enabled = false;
        battleManager = new GameObject("BattleManager").AddComponent<BattleManager>();
        scene.BattleManager = battleManager;
        skillManager = new GameObject("SkillManager").AddComponent<SkillManager>();
        skillManager.MageMagicSkillList = Skills(6);
        skillManager.PriestMagicSkillList = Skills(6);
        skillManager.HeroMagicSkillList = Skills(6);
        scene.SkillManager = skillManager;
        var magicManager = new GameObject("MagicManager").AddComponent<MagicManager>();
        magicManager.enabled = false;
        scene.MagicManager = magicManager;

        classParameter = Make<ClassParameter>("class");
        classParameter.LevelUpExpBase = 100;
        classParameter.hpGrowthRate = ClassParameter.HpGrowthRate.普通;
        classParameter.ClassCommand = Make<CommandThief>("classCommand");
        raceParameter = Make<RaceParameter>("race");
        raceParameter.RaceCommand = Make<CommandHuman>("raceCommand");
        var init = new GameObject("InitParameterManager").AddComponent<InitParameterManager>();
        for (int i = 0; i < System.Enum.GetValues(typeof(ClassJob)).Length; i++)
        {
            init.ClassParameters.Add(classParameter);
        }
        for (int i = 0; i < System.Enum.GetValues(typeof(Race)).Length; i++)
        {
            init.RaceParameters.Add(raceParameter);
        }
    }

    BattlePlayer Member(string name)
    {
        BattlePlayer member = new GameObject(name).AddComponent<BattlePlayer>();
        member.CharaName = name;
        member.BattleParameter = new BattleParameterBase();
        BattleParameterBase param = member.BattleParameter;
        param.ClassJob = ClassJob.まじゅつし;
        param.str = param.vit = param.agi = param.iq = param.pie = param.luc = 10;
        param.MaxHP = 20;
        param.HP = 20;
        param.SkillManager = skillManager;
        return member;
    }

    Skill GiveSkill(BattleParameterBase param, string field)
    {
        Skill skill = Make<Skill>(field);
        Set(skillManager, field, skill);
        param.Skills.Add(skill);
        return skill;
    }

    [Fact]
    public void ExpGainRaisesLevelAndMpThroughTheLevelUpManager()
    {
        // The reserve member that takes experience: BattleLevelUpManager adds Exp, then steps
        // LevelUpStatusUpdate once per level the new Exp reaches.
        BattlePlayer member = Member("reserve");
        BattleParameterBase param = member.BattleParameter;
        classParameter.MpUpList.Add(MagicClass.Mage);
        param.Skills.Add(skillManager.MageMagicSkillList[0]);
        GiveSkill(param, "doubleMP");
        // All three level-1 mage spells known, so nothing is learned at random.
        param.MageMagic[0] = param.MageMagic[1] = param.MageMagic[2] = true;
        param.MaxMP[0] = 3;
        param.MP[0] = 6;
        battleManager.ExpPlayer = member;

        var levelUp = new GameObject("LevelUp").AddComponent<BattleLevelUpManager>();

        // 99 short of level 2 (100 exp) stays level 1.
        battleManager.StartCoroutine(levelUp.LevelUpJudgeCo(99));
        Engine.Frames(5);
        Assert.Equal(1, param.Level);
        Assert.Equal(1, param.NextExp);

        // 901 more is 1000 = level 5 exactly (100 + 200 + 300 + 400).
        battleManager.StartCoroutine(levelUp.LevelUpJudgeCo(901));
        Engine.Frames(5);
        Assert.Equal(5, param.Level);
        Assert.Equal(500, param.NextExp);
        Assert.True(param.MaxHP >= 24);
        // Level-1 MP grows at new levels 4 and 5 (MaxMP below the new level); the double-MP
        // skill makes each step worth 2.
        Assert.Equal(5, param.MaxMP[0]);
        Assert.Equal(10, param.MP[0]);
        Assert.Equal(10, param.MaxMPHosei[0]);
        Assert.Equal(new[] { 0, 0, 0, 0, 0 }, param.MaxMP[1..]);
    }

    [Fact]
    public void ClassChangeDropsADrainNotYetGivenBack()
    {
        // What EnemyAttackDrain leaves on a level 4 member (BattleTests drains it on the enemy's
        // turn): Exp one short of level 4's total, the loss kept in ExpDrain.
        BattlePlayer member = Member("drained");
        BattleParameterBase param = member.BattleParameter;
        param.Exp = 599;
        param.ExpDrain = 101;

        // A class change zeroes Exp and calls ResetManager: the drain is not given back to the
        // new class.
        raceParameter.InitialParameter = Make<BattleParameter>("raceBase");
        classParameter.SkillList = new List<Skill> { null, null };
        member.ClassChange(ClassJob.そうりょ, null);
        param.ExpRefresh();
        Assert.Equal(0, param.Exp);
        Assert.Equal(1, param.Level);
    }

    [Fact]
    public void EquipmentAndSkillsReachAttackDefenseStatsAndCommands()
    {
        BattleParameterBase param = Member("fighter").BattleParameter;
        classParameter.atkHosei = 1;
        Assert.Equal(11, param.Attack);
        Assert.Equal(0, param.Defense);

        var weapon = Make<Weapon>("sword");
        weapon.Power = 7;
        var shield = Make<Shield>("ring");
        shield.Power = 2;
        Set(shield, "classCommand", Make<CommandNinja>("ringCommand"));
        var armor = Make<Armor>("mail");
        armor.Power = 5;
        var helmet = Make<Helmet>("helm");
        helmet.Power = 1;
        param.AttackWeapon = weapon;
        param.Shield = shield;
        param.Armor = armor;
        param.Helmet = helmet;
        Assert.Equal(18, param.Attack);
        Assert.Equal(8, param.Defense);
        // A +1 defense rank at level 1 adds (int)(1 * 1.5) = 1.
        param.defBuffTurn = 1;
        Assert.Equal(9, param.Defense);

        // Strength skill +5 to STR, the all-stats skill +3 to every stat.
        GiveSkill(param, "upStr");
        Assert.Equal(15, param.STR);
        Assert.Equal(23, param.Attack);
        GiveSkill(param, "upAll");
        Assert.Equal(new[] { 18, 13, 13, 13, 13, 13 }, param.ParameterListHosei);
        Assert.Equal(new[] { 10, 10, 10, 10, 10, 10 }, param.ParameterList);

        // Commands: the ring's class command replaces the class's; the 電光 skill gives the hero
        // race command, and armour with a race command wins over both.
        Assert.Same(shield.ClassCommand, param.ClassCommand);
        Assert.Same(raceParameter.RaceCommand, param.RaceCommand);
        var heroCommand = Make<CommandHeroRace>("hero");
        Set(skillManager, "heroRaceCommand", heroCommand);
        GiveSkill(param, "denkou");
        Assert.Same(heroCommand, param.RaceCommand);
        var armorCommand = Make<CommandElf>("armorCommand");
        Set(armor, "raceCommand", armorCommand);
        Assert.Same(armorCommand, param.RaceCommand);

        // The level-up HP roll reads VIT through the skills only once a SkillManager is set.
        param.SkillManager = null;
        Assert.Equal(10, param.VIT);
    }

    [Fact]
    public void CursedSlotStaysOnUntilTheCurseIsCured()
    {
        BattlePlayer member = Member("cursed");
        BattleParameterBase param = member.BattleParameter;
        var weapon = Make<Weapon>("sword");
        var helmet = Make<Helmet>("cursed helm");
        helmet.Power = 12;
        param.AttackWeapon = weapon;
        param.Helmet = helmet;
        Assert.Null(param.CursedEquip);
        Assert.Equal(0, param.CursedPower);

        // What EquipMenu sets when a cursed item is put on.
        param.Condition = Condition.のろい;
        param.CursedItem = ItemKind.Helmet;
        Assert.Same(helmet, param.CursedEquip);
        Assert.Equal(12, param.CursedPower);

        member.RemoveEquip();
        Assert.Null(param.AttackWeapon);
        Assert.Same(helmet, param.Helmet);
        Assert.Equal(new Item[] { weapon }, battleManager.Items);

        member.CureCurse();
        Assert.Equal(Condition.ふつう, param.Condition);
        Assert.Null(param.CursedEquip);
        member.RemoveEquip();
        Assert.Null(param.Helmet);
    }

    [Fact]
    public void NewMemberCopiedFromTemplateSharesNoState()
    {
        BattlePlayer template = Member("template");
        BattleParameterBase source = template.BattleParameter;
        source.Race = Race.Elf;
        source.Exp = 300;
        source.MaxMP[0] = 2;
        source.MP[0] = 2;
        source.MageMagic[0] = true;
        source.Skills.Add(Make<Skill>("learned"));
        source.AttackWeapon = Make<Weapon>("staff");
        source.CursedItem = ItemKind.Weapon;

        var presets = new GameObject("Presets").AddComponent<PresetCharacters>();
        presets.RPGSceneManager = scene;
        presets.MainCharacter = template;
        Set(presets, "defaultBattlePlayer", Member("blank"));

        BattleParameterBase copy = presets.NewGameCharacter("hero").BattleParameter;
        Assert.Equal(3, copy.Level);
        Assert.Equal(Race.Elf, copy.Race);
        Assert.Same(source.AttackWeapon, copy.AttackWeapon);
        Assert.Same(skillManager, copy.SkillManager);
        Assert.Same(source.AttackWeapon, copy.CursedEquip);

        copy.MP[0]--;
        copy.MaxMP[1] = 1;
        copy.MageMagic[1] = true;
        copy.Skills.Clear();
        copy.SkillsKeisho.Add(Make<Skill>("kept"));
        Assert.Equal(2, source.MP[0]);
        Assert.Equal(0, source.MaxMP[1]);
        Assert.False(source.MageMagic[1]);
        Assert.Single(source.Skills);
        Assert.Empty(source.SkillsKeisho);
    }

    /// <summary>
    /// Exposes EnemyAction's status hit check, which enemy attacks and spells use.
    /// </summary>
    class StatusCheck : EnemyAction
    {
        public bool Hit(RPGSceneManager manager, BattlePlayer target, Enemy enemy, Condition condition)
        {
            return IsHitCondition(manager, target, enemy, condition);
        }
    }

    [Fact]
    public void GuardedConditionsNeverLand()
    {
        BattlePlayer member = Member("guarded");
        BattleParameterBase param = member.BattleParameter;
        var enemy = Make<Enemy>("enemy");
        enemy.Data = new EnemyParameterBase { level = 50, luc = 50 };
        var check = ScriptableObject.CreateInstance<StatusCheck>();

        int Hits(Condition condition)
        {
            int hits = 0;
            for (int i = 0; i < 40; i++)
            {
                if (check.Hit(scene, member, enemy, condition)) hits++;
            }
            return hits;
        }

        Assert.True(Hits(Condition.ねむり) > 0);
        var helmet = Make<Helmet>("sleepless");
        helmet.GuardConditons = new List<Condition> { Condition.ねむり, Condition.まひ };
        param.Helmet = helmet;
        Assert.Equal(0, Hits(Condition.ねむり));
        Assert.Equal(0, Hits(Condition.まひ));
        Assert.True(Hits(Condition.ちんもく) > 0);

        GiveSkill(param, "guardSilent");
        Assert.Equal(0, Hits(Condition.ちんもく));
        Assert.True(Hits(Condition.くらやみ) > 0);

        // Drain: a level-1 member or IsGuardDrain equipment is never drained.
        var amulet = Make<Shield>("amulet");
        Set(amulet, "isGuardDrain", true);
        Assert.False(param.IsGuardDrain);
        param.Shield = amulet;
        Assert.True(param.IsGuardDrain);
    }
}
