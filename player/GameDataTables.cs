/*
 * Builds the player-side data tables: special commands, skills, the three spell tables, items and
 * equipment, the shop lists, races, classes and the player image sets, all kept in shared static
 * fields. Many entries refer to others by list position, so the builders depend on order.
 * MakeCommands must run before MakeMagic, because HeroMagic and the casting commands call
 * CommandOf. MakeMagic must run before MakeItems, because items carry spells. MakeSkills and
 * MakeCommands must run before MakeRacesAndClasses, and that must run before MakeImages, which
 * reads ClassParameters.Count. Each asset comes from Asset, and non-public fields are set by name
 * through Set.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using static SceneKit;

/// <summary>
/// The data tables: one line per command, skill, spell, item, race and class.
/// </summary>
internal static partial class GameData
{
    /// <summary>
    /// Filled by MakeCommands: race commands first, then the skill-given ones, then the class
    /// commands.
    /// </summary>
    internal static List<SpecialCommand> Commands;
    /// <summary>
    /// Each table holds 18 spells. Slot i is spell level i / 3 + 1, so slots 0–2 are level 1 and
    /// slots 15–17 are level 6.
    /// </summary>
    internal static Magic[] MageMagic, PriestMagic, HeroMagic;
    internal static LightMagic MagicLight;
    internal static Magic MagicMap;
    internal static List<NormalItem> NormalItems;
    internal static List<BookItem> BookItems;
    internal static List<BookMagic> BookMagics;
    internal static List<Weapon> Weapons;
    internal static List<Shield> Shields;
    internal static List<Armor> Armors;
    internal static List<Helmet> Helmets;
    /// <summary>
    /// ShopDefault lists goods that never run out; ShopStock lists one entry per copy for sale.
    /// </summary>
    internal static List<Item> ShopDefault, ShopStock;
    /// <summary>
    /// Set in MakeItems as fixed positions of NormalItems.
    /// </summary>
    internal static Item BraveItem, LifeOrb, Lamp, ItemMayoke, ItemMap, ItemLight;
    internal static Armor Shuurengi;

    // ---- commands ----

    static T CommandOf<T>() where T : SpecialCommand
    {
        // Returns the first command that is a T, subclasses included, or null if none matches; it
        // needs Commands to be filled.
        return (T)Commands.Find(command => command is T);
    }

    /// <summary>
    /// The name is both the asset name and the command's name key; the two descriptions are the
    /// battle and field texts.
    /// </summary>
    static SpecialCommand Command<T>(string name, string battle, string field, BattleTarget target) where T : SpecialCommand
    {
        T command = Asset<T>(name);
        Set(command, "commandNameKey", name);
        Set(command, "descriptionBattleKey", battle);
        Set(command, "descriptionFieldKey", field);
        command.BattleTarget = target;
        return command;
    }

    static void MakeCommands()
    {
        Commands = new List<SpecialCommand>
        {
            // Race commands, then the skill-given ones, then class commands.
            Command<CommandHuman>("まもる", "みを　まもる", "まわりを　けいかいする", BattleTarget.None),
            Command<CommandElf>("めいそう", "めいそうして　ちからを　える", "ふしぎな　ものを　かんじとる", BattleTarget.None),
            Command<CommandAnthro>("たいあたり", "てきに　たいあたりする", "まえに　たいあたりする", BattleTarget.None),
            Command<CommandThief>("ぬすむ", "てきから　ぬすむ", "まえの　ひとから　ぬすむ", BattleTarget.None),
            Command<CommandHeroRace>("でんこうせっか", "すばやく　きりこむ", "まえへ　かけぬける", BattleTarget.Enemy),
            Command<CommandExplorerRace>("まものよび", "まものを　ひきつける", "まものを　よびよせる", BattleTarget.None),
            Command<CommandFighter>("とつげき", "てきに　とつげきする", "まえに　とつげきする", BattleTarget.Enemy),
            Command<CommandMage>("つえ", "つえの　ちからを　つかう", "つえを　ふる", BattleTarget.Enemy),
            Command<CommandPriest>("おまじない", "ふしぎな　おまじないを　する", "おまじないを　する", BattleTarget.None),
            Command<CommandExplorer>("しらべる", "てきを　しらべる", "あたりを　しらべる", BattleTarget.Enemy),
            Command<CommandHero>("ゆうき", "ゆうきを　ふりしぼる", "ゆうきを　ふりしぼる", BattleTarget.None),
            Command<CommandSage>("おはらい", "じゃきを　はらう", "のろいを　はらう", BattleTarget.Enemy),
            Command<CommandSamurai>("いあい", "カタナで　すばやく　きる", "カタナを　ぬく", BattleTarget.None),
            Command<CommandPaladin>("いのり", "いのりを　ささげる", "いのりを　ささげる", BattleTarget.Party),
            Command<CommandNinja>("にんじゅつ", "てきを　じょうたいいじょうに　する", "にんじゅつを　つかう", BattleTarget.None),
        };
        // The ninja's command draws from these four conditions.
        Set(CommandOf<CommandNinja>(), "conditionList", new List<Condition> { Condition.どく, Condition.まひ, Condition.ねむり, Condition.ちんもく });
        foreach (SpecialCommand command in Commands)
        {
            // Runs once every command and the ninja's list are set.
            Complete(command);
        }
    }

    // ---- skills ----

    static Skill NewSkill(string name, string description, bool inheritable = false)
    {
        // Skills are inheritable only where a caller passes true.
        Skill skill = Asset<Skill>(name);
        Set(skill, "skillName", name);
        skill.Description = description;
        skill.IsInheritable = inheritable;
        return skill;
    }

    static List<Skill> MagicSkills(string className)
    {
        List<Skill> list = new List<Skill>();
        // Makes one skill per spell level, at index level − 1. For example, "まほう" gives まほうLv1 to
        // まほうLv6, and NewClass reads "M1" as index 0.
        for (int level = 1; level <= 6; level++)
        {
            list.Add(NewSkill(className + "Lv" + level, className + "の　じゅもんLv" + level + "を　おぼえられる"));
        }
        return list;
    }

    static void MakeSkills()
    {
        // These three lists and Skills are the ones NewClass resolves skill names against.
        MageMagicSkills = MagicSkills("まほう");
        PriestMagicSkills = MagicSkills("きせき");
        HeroMagicSkills = MagicSkills("ゆうき");
        // SkillManager field name, then the skill.
        Skills = new Dictionary<string, Skill>
        {
            { "fukkatsu", NewSkill("ふくつのたましい", "しんでも　まちで　よみがえる", true) },
            { "equipSword", NewSkill("けんのこころえ", "せんしの　けんを　そうびできる") },
            { "equipAx", NewSkill("おののこころえ", "せんしの　おのを　そうびできる") },
            { "equipShield", NewSkill("たてのこころえ", "せんしの　たてを　そうびできる") },
            { "equipArmor", NewSkill("よろいのこころえ", "せんしの　よろいを　そうびできる") },
            { "getTreasure", NewSkill("たからさがし", "たからを　みつけやすい") },
            { "upRunRate", NewSkill("にげあし", "にげやすく　なる") },
            { "visibleTrap", NewSkill("わなさがし", "わなが　みえる") },
            { "openDoor", NewSkill("かぎあけ", "かぎの　かかった　とびらを　あける") },
            { "notSensei", NewSkill("けいかい", "ふいうちを　うけない") },
            { "getDoubleItem", NewSkill("ぶんどり", "アイテムを　おおく　てにいれる") },
            { "allRecoveryMagic", NewSkill("いのりのちから", "イノリが　なかま　すべてを　いやす") },
            { "guardSilent", NewSkill("ちんもくたいせい", "ちんもくに　ならない", true) },
            { "autoMapping", NewSkill("オートマッピング", "あるいた　ばしょを　ちずに　かく") },
            { "kubikiri", NewSkill("くびきり", "ときどき　いちげきで　たおす") },
            { "kouretsu", NewSkill("こうれつこうげき", "うしろからも　こうげき　できる") },
            { "doubleAttack", NewSkill("れんぞくこうげき", "こうげきの　かいすうが　ふえる", true) },
            { "firstAttack", NewSkill("せんせいこうげき", "さきに　こうどうする") },
            { "doubleMP", NewSkill("まりょくぞうふく", "ＭＰが　２ばいに　なる") },
            { "upStr", NewSkill("ちからじまん", "ちからが　あがる", true) },
            { "upVit", NewSkill("がんじょう", "みのまもりが　あがる", true) },
            { "upAgi", NewSkill("しゅんそく", "すばやさが　あがる", true) },
            { "upIq", NewSkill("ひらめき", "かしこさが　あがる", true) },
            { "upPie", NewSkill("しんじんぶかい", "しんこうが　あがる", true) },
            { "upLuc", NewSkill("きょううん", "うんのよさが　あがる", true) },
            { "upAll", NewSkill("ばんのう", "すべての　のうりょくが　あがる") },
            { "denkou", NewSkill("でんこう", "しゅぞくスキルが　でんこうせっかに　なる") },
            { "mamonoyobi", NewSkill("まものよせ", "しゅぞくスキルが　まものよびに　なる") },
            { "specialOrga", NewSkill("オーガごろし", "オーガに　つよい") },
            { "specialGolem", NewSkill("ゴーレムごろし", "ゴーレムに　つよい") },
            { "specialMetal", NewSkill("メタルごろし", "メタルに　つよい") },
        };
    }

    // ---- magic ----

    // Kinds whose FieldAction ends with a bool, so the field menus may use them.
    static readonly HashSet<Type> FieldKinds = new HashSet<Type>
    {
        typeof(AllRecoveryMagic), typeof(CureMagicPower), typeof(EscapeMagic), typeof(LiftMagic), typeof(LightMagic),
        typeof(MapMagic), typeof(MayokeMagic), typeof(PriestRecovery), typeof(RebornMagic), typeof(SelfRecoveryMagic),
        typeof(SingleRecoveryMagic), typeof(StatusRecoveryMagic), typeof(StatusRecoveryAllMagic), typeof(StatusUp),
        typeof(TeleportMagic), typeof(ToushiMagic), typeof(UnlockMagic),
    };
    // Kinds whose BattleAction does nothing.
    static readonly HashSet<Type> FieldOnlyKinds = new HashSet<Type>
    {
        typeof(LiftMagic), typeof(LightMagic), typeof(MapMagic), typeof(MayokeMagic), typeof(StatusUp), typeof(ToushiMagic),
        typeof(UnlockMagic),
    };

    /// <summary>
    /// Shorthands for the spell tables below. Battle targets are E, P and N; field targets are FP
    /// and FN; T0 is the typeless magic type.
    /// </summary>
    const BattleTarget E = BattleTarget.Enemy, P = BattleTarget.Party, N = BattleTarget.None;
    const MagicFieldTarget FP = MagicFieldTarget.Party, FN = MagicFieldTarget.None;
    const MagicType T0 = MagicType.Typeless;

    /// <summary>
    /// One spell; extra is pairs of field name and value. The message serves as both the literal
    /// battle message and its Localize key.
    /// </summary>
    static Magic Spell<T>(string name, MagicType type, BattleTarget battle, MagicFieldTarget field, string description, string message, params object[] extra) where T : Magic
    {
        // The field flag is true only when T is exactly one of FieldKinds, and the battle flag is
        // false only when T is exactly one of FieldOnlyKinds. Subclasses do not match. For
        // example, LightMagic gets field true and battle false, and SingleAttackMagic gets field
        // false and battle true.
        T magic = Asset<T>(name);
        magic.Name = name;
        magic.Description = description;
        magic.BattleMessageKey = message;
        magic.MagicBattleTarget = battle;
        magic.MagicFieldTarget = field;
        magic.Color = Color.white;
        magic.BattleEffect = Effect;
        Set(magic, "MagicType", type);
        Set(magic, "battleMessage", message);
        Set(magic, "waitTime", 1f);
        Set(magic, "field", FieldKinds.Contains(typeof(T)));
        Set(magic, "battle", !FieldOnlyKinds.Contains(typeof(T)));
        // Extra pairs are applied after the defaults above, so they can replace one, such as
        // waitTime. An odd count throws on extra[i + 1].
        for (int i = 0; i < extra.Length; i += 2)
        {
            Set(magic, (string)extra[i], extra[i + 1]);
        }
        // Runs once every field, extras included, is set.
        Complete(magic);
        return magic;
    }

    static void MakeMagic()
    {
        // Slot i is spell level i / 3 + 1. Every Magic kind but BookMagic has a slot: a book's
        // BookMagic teaches a slot's spell (ItemListManager), so it is no spell of its own.
        MageMagic = new Magic[]
        {
            Spell<SingleAttackMagic>("ヒノコ", MagicType.ほのお, E, FN, "てき１たいに　ほのおの　ダメージ", "{name}を　ほのおが　つつむ！", "minDamage", 4, "maxDamage", 10),
            Spell<LightMagic>("アカリ", T0, N, FN, "ダンジョンを　あかるく　てらす", "あたりが　あかるく　なった！", "lightSize", 6f),
            Spell<StatusDamageMagic>("ネムリ", T0, E, FN, "てき１たいを　ねむらせる", "ねむけが　てきを　おそう！", "Condition", Condition.ねむり),
            Spell<GroupAttackMagic>("ツララ", MagicType.こおり, E, FN, "てき１グループに　こおりの　ダメージ", "つららが　ふりそそぐ！", "minDamage", 6, "maxDamage", 14),
            Spell<MapMagic>("ミトオシ", T0, N, FN, "ダンジョンの　ちずを　みる", "ちずが　うかびあがった！"),
            Spell<DebuffGroupMagic>("ニブイアシ", T0, E, FN, "てき１グループの　すばやさを　さげる", "{name}{plural}の　うごきが　にぶった！", "statusType", StatusType.Agi, "buffRank", 1),
            Spell<AllAttackMagic>("イカズチ", MagicType.かみなり, N, FN, "てき　すべてに　かみなりの　ダメージ", "いかずちが　てきを　うつ！", "minDamage", 10, "maxDamage", 20),
            Spell<MayokeMagic>("マヨケ", T0, N, FN, "しばらく　まものを　よせつけない", "まよけの　ちからが　ただよう！", "countMayoke", 100),
            Spell<StopMagic>("トキトメ", T0, P, FN, "じかんを　とめる", "じかんが　とまった！"),
            Spell<FixedDamageAllMagic>("バクハツ", T0, N, FN, "てき　すべてに　３０の　ダメージ", "だいばくはつが　おきた！", "fixedDamage", 30),
            Spell<UnlockMagic>("カギアケ", T0, N, FN, "とびらの　かぎを　あける", "かぎが　ひらいた！"),
            Spell<DebuffAllMagic>("ヨロイクダキ", T0, N, FN, "てき　すべての　まもりを　さげる", "てきの　まもりが　くずれた！", "statusType", StatusType.Defense, "buffRank", 1),
            Spell<FukitobashiMagic>("フキトバシ", T0, E, FN, "てき１グループを　ふきとばす", "てきを　ふきとばした！"),
            Spell<TeleportMagic>("テンイ", T0, N, FN, "ちずの　ばしょへ　とぶ", "からだが　うきあがった！"),
            Spell<StatusDamageAllMagic>("セキカノイキ", T0, N, FN, "てき　すべてを　いしに　かえる", "せきかの　いきが　ふきあれる！", "Condition", Condition.せきか),
            Spell<LiftMagic>("ウキアガリ", T0, N, FN, "おとしあなから　うえの　かいへ　もどる", "からだが　うきあがった！"),
            Spell<BreathGuardMagic>("ブレスヨケ", T0, N, FN, "なかま　すべてを　ブレスから　まもる", "ブレスを　ふせぐ　まくが　はられた！"),
            Spell<MiracleMagic>("キセキノワザ", T0, N, FN, "ふしぎな　ちからを　ひとつ　えらぶ", "どの　ちからを　つかう？"),
        };
        // Priest table: PriestMagic[0] イヤシ, [6] ミナイヤシ, [10] ミナマモリ, [11] ジコサイセイ, [16] ハライ and [3]
        // ジョウカ are used by position elsewhere.
        PriestMagic = new Magic[]
        {
            Spell<SingleRecoveryMagic>("イヤシ", T0, P, FP, "なかま１にんの　ＨＰを　かいふく", "の　きずが　いえた！", "minRecover", 8, "maxRecover", 15),
            Spell<StatusRecoveryMagic>("ドクケシ", T0, P, FP, "なかま１にんの　どくを　なおす", "の　どくが　きえた！", "Condition", Condition.どく),
            Spell<BuffMagic>("マモリ", T0, P, FN, "なかま１にんの　まもりを　あげる", "{name}の　まもりが　あがった！", "statusType", StatusType.Defense, "buffRank", 1),
            Spell<KillDevilMagic>("ジョウカ", MagicType.せい, E, FN, "アンデッドを　ほうむる", "{name}は　ちりに　かえった！", "enemyType", EnemyType.アンデッド),
            Spell<StatusDamageMagicAll>("シズマリ", T0, N, FN, "てき　すべてを　ちんもくさせる", "しずけさが　あたりを　つつむ！", "Condition", Condition.ちんもく),
            Spell<EscapeMagic>("ダッシュツ", T0, N, FN, "ダンジョンから　だっしゅつする", "ひかりが　なかまを　つつむ！"),
            Spell<AllRecoveryMagic>("ミナイヤシ", T0, N, FN, "なかま　すべての　ＨＰを　かいふく", "なかまの　きずが　いえた！", "minRecover", 10, "maxRecover", 20),
            Spell<RebornMagic>("ソセイ", T0, P, FP, "しんだ　なかまを　いきかえらせる", "は　いきかえった！", "BattleEffect2", Effect),
            Spell<StatusRecoveryAllMagic>("ミナドクケシ", T0, N, FN, "なかま　すべての　どくを　なおす", "なかまの　どくが　きえた！", "Condition", Condition.どく),
            Spell<CureMagicPower>("マリョクモドシ", T0, P, FP, "なかま１にんの　ＭＰを　１ずつ　もどす", "の　まりょくが　もどった！"),
            Spell<BuffAllMagic>("ミナマモリ", T0, N, FN, "なかま　すべての　まもりを　あげる", "なかまの　まもりが　あがった！", "statusType", StatusType.Defense, "buffRank", 1),
            Spell<SelfRecoveryMagic>("ジコサイセイ", T0, N, FN, "じぶんの　ＨＰを　かいふく", "の　きずが　いえた！", "minRecover", 20, "maxRecover", 30),
            Spell<PriestRecovery>("イノリ", T0, P, FP, "なかまを　いやす", "いのりが　とどいた！"),
            Spell<AllRebornMagic>("ミナソセイ", T0, N, FN, "しんだ　なかま　すべてを　いきかえらせる", "なかまが　いきかえった！"),
            Spell<ToushiMagic>("トウシ", T0, N, FN, "わなを　みえるように　する", "わなが　みえるように　なった！"),
            Spell<BuffResetMagic>("カイジュ", T0, N, FN, "のうりょくの　へんかを　けす", "すべての　へんかが　きえた！"),
            Spell<PriestCommandMagic>("ハライ", MagicType.せい, N, FN, "アンデッドを　はらう", "せいなる　ひかりが　あふれる！"),
            Spell<StatusUp>("チカラノメグミ", T0, P, FP, "ちからを　１　あげる", "ちからが　あがった！", "statusNum", 0),
        };
        // HeroMagic[0] passes CommandOf<CommandExplorer>, so Commands must already exist here.
        HeroMagic = new Magic[]
        {
            Spell<MagicSpecialCommand>("ユウキノイチゲキ", T0, E, FN, "てきの　よわみを　みぬく", "てきを　みきわめた！", "specialCommand", CommandOf<CommandExplorer>()),
            Spell<SingleAttackMagic>("ヒカリノヤ", MagicType.せい, E, FN, "てき１たいに　ひかりの　ダメージ", "{name}を　ひかりが　つらぬく！", "minDamage", 6, "maxDamage", 12),
            Spell<SingleRecoveryMagic>("ユウキノイヤシ", T0, P, FP, "なかま１にんの　ＨＰを　かいふく", "の　きずが　いえた！", "minRecover", 10, "maxRecover", 18),
            Spell<BuffMagic>("ユウキノチカラ", T0, P, FN, "なかま１にんの　こうげきを　あげる", "{name}の　こうげきが　あがった！", "statusType", StatusType.Attack, "buffRank", 1),
            Spell<StatusRecoveryMagic>("マヒナオシ", T0, P, FP, "なかま１にんの　まひを　なおす", "の　まひが　とけた！", "Condition", Condition.まひ),
            Spell<GroupAttackMagic>("ホノオノアメ", MagicType.ほのお, E, FN, "てき１グループに　ほのおの　ダメージ", "ほのおの　あめが　ふる！", "minDamage", 8, "maxDamage", 16, "effectAll", true),
            Spell<AllRecoveryMagic>("ユウキノウタ", T0, N, FN, "なかま　すべての　ＨＰを　かいふく", "なかまの　きずが　いえた！", "minRecover", 15, "maxRecover", 25),
            Spell<KillDevilMagic>("アクマバライ", MagicType.せい, E, FN, "あくまを　ほうむる", "{name}は　きえさった！", "enemyType", EnemyType.あくま),
            Spell<StatusRecoveryAllMagic>("ミナマヒナオシ", T0, N, FN, "なかま　すべての　まひを　なおす", "なかまの　まひが　とけた！", "Condition", Condition.まひ),
            Spell<BuffAllMagic>("ミナチカラ", T0, N, FN, "なかま　すべての　こうげきを　あげる", "なかまの　こうげきが　あがった！", "statusType", StatusType.Attack, "buffRank", 1),
            Spell<RebornMagic>("ユウキノソセイ", T0, P, FP, "しんだ　なかまを　いきかえらせる", "は　いきかえった！", "BattleEffect2", Effect),
            Spell<AllAttackMagic>("セイナルヒカリ", MagicType.せい, N, FN, "てき　すべてに　ひかりの　ダメージ", "せいなる　ひかりが　てきを　うつ！", "minDamage", 15, "maxDamage", 30),
            Spell<StatusUp>("ウンノメグミ", T0, P, FP, "うんのよさを　１　あげる", "うんのよさが　あがった！", "statusNum", 5),
            Spell<DebuffAllMagic>("ミナニブイアシ", T0, N, FN, "てき　すべての　すばやさを　さげる", "てきの　うごきが　にぶった！", "statusType", StatusType.Agi, "buffRank", 1),
            Spell<EscapeMagic>("ユウキノキカン", T0, N, FN, "ダンジョンから　だっしゅつする", "ひかりが　なかまを　つつむ！"),
            Spell<SelfRecoveryMagic>("ユウキノサイセイ", T0, N, FN, "じぶんの　ＨＰを　おおきく　かいふく", "の　きずが　いえた！", "minRecover", 40, "maxRecover", 60),
            Spell<StatusDamageMagic>("マヒノヒカリ", T0, E, FN, "てき１たいを　まひさせる", "まひの　ひかりが　はしる！", "Condition", Condition.まひ),
            Spell<StopMagic>("ユウキノトキ", T0, P, FN, "じかんを　とめる", "じかんが　とまった！"),
        };
        // Miracle choices by position: イカズチ, バクハツ, ブレスヨケ, ミナイヤシ, ミナマモリ, ミナソセイ.
        Set(MageMagic[17], "miracleMagicList", new List<Magic> { MageMagic[6], MageMagic[9], MageMagic[16], PriestMagic[6], PriestMagic[10], PriestMagic[13] });
        // イノリ is linked to イヤシ as its single heal and to ミナイヤシ as its all-party heal.
        Set(PriestMagic[12], "singleMagic", PriestMagic[0]);
        Set(PriestMagic[12], "allRecoveryMagic", PriestMagic[6]);
        // The cast holds only while slot 1 is a LightMagic; moving another spell there makes it
        // throw InvalidCastException.
        MagicLight = (LightMagic)MageMagic[1];
        MagicMap = MageMagic[4];
        // The commands that cast a spell: Elf meditates into a self-heal, the Paladin prays a heal,
        // the Priest banishes, the Sage exorcises.
        SpecialCommand[] casters = { CommandOf<CommandElf>(), CommandOf<CommandPaladin>(), CommandOf<CommandPriest>(), CommandOf<CommandSage>() };
        // Paired by index with casters: Elf gets ジコサイセイ, Paladin イヤシ, Priest ハライ, Sage ジョウカ.
        Magic[] castMagic = { PriestMagic[11], PriestMagic[0], PriestMagic[16], PriestMagic[3] };
        for (int i = 0; i < casters.Length; i++)
        {
            Set(casters[i], "magic", castMagic[i]);
            Set(casters[i], "color", Color.white);
        }
        // The mage command gets a color but no spell.
        Set(CommandOf<CommandMage>(), "color", Color.white);
    }

    // ---- items ----

    static T NewItem<T>(string name, int money, string description, Magic magic = null) where T : Item
    {
        // The icon is a blank sprite named after the item type, so all items of one type share an
        // icon name. Each item starts with its own empty GuardConditons list.
        T item = Asset<T>(name);
        item.NameItem = name;
        item.Money = money;
        item.Description = description;
        item.Magic = magic;
        item.Icon = Blank("icon" + typeof(T).Name);
        item.GuardConditons = new List<Condition>();
        return item;
    }

    static List<ClassJob> Jobs(params ClassJob[] jobs)
    {
        return new List<ClassJob>(jobs);
    }

    static List<ClassJob> AllJobs()
    {
        // Every ClassJob value except Default.
        List<ClassJob> jobs = new List<ClassJob>((ClassJob[])Enum.GetValues(typeof(ClassJob)));
        jobs.Remove(ClassJob.Default);
        return jobs;
    }

    static Weapon NewWeapon(string name, int money, WeaponKind kind, int power, List<ClassJob> jobs, string description)
    {
        // The weapon image reuses the icon. Condition and message start as the plain defaults;
        // MakeItems overwrites them for the poison knife after this call.
        Weapon weapon = NewItem<Weapon>(name, money, description);
        weapon.WeaponKind = kind;
        weapon.Power = power;
        weapon.EquipClass = jobs;
        weapon.WeaponImage = weapon.Icon;
        Set(weapon, "conditionAttack", Condition.ふつう);
        Set(weapon, "battleMessageKey", "{name}に　こうげき！");
        Complete(weapon);
        return weapon;
    }

    static T Guard<T>(string name, int money, int power, List<ClassJob> jobs, string description) where T : Item
    {
        // Power is set through Set by field name; EquipClass is assigned directly.
        T item = NewItem<T>(name, money, description);
        Set(item, "Power", power);
        item.EquipClass = jobs;
        return item;
    }

    static void MakeItems()
    {
        // One-letter job shorthands for the equip lists below.
        const ClassJob W = ClassJob.せんし, M = ClassJob.まじゅつし, Pr = ClassJob.そうりょ, X = ClassJob.たんけんか, H = ClassJob.ゆうしゃ;
        const ClassJob S = ClassJob.けんじゃ, Sa = ClassJob.さむらい, Pa = ClassJob.パラディン, Ni = ClassJob.にんじゃ;
        // Positions matter: they are used by the fields below, by the shop lists and by enemy
        // drops. Each of the first eight items casts the spell it carries.
        NormalItems = new List<NormalItem>
        {
            NewItem<NormalItem>("やくそう", 20, "ＨＰを　すこし　かいふくする", PriestMagic[0]),
            NewItem<NormalItem>("どくけしそう", 15, "どくを　なおす", PriestMagic[1]),
            NewItem<NormalItem>("まよけのすず", 60, "しばらく　まものを　よせつけない", MageMagic[7]),
            NewItem<NormalItem>("たいまつ", 10, "ダンジョンを　あかるく　てらす", MageMagic[1]),
            NewItem<NormalItem>("ちずのかみ", 30, "ダンジョンの　ちずを　みる", MageMagic[4]),
            NewItem<NormalItem>("まりょくのみず", 80, "ＭＰを　１ずつ　もどす", PriestMagic[9]),
            NewItem<NormalItem>("だっしゅつのまきもの", 90, "ダンジョンから　だっしゅつする", PriestMagic[5]),
            NewItem<NormalItem>("ちからのたね", 95, "ちからが　１　あがる", PriestMagic[17]),
            NewItem<NormalItem>("ともしびのランプ", 80, "もっていると　あかりが　きえにくい"),
            NewItem<NormalItem>("ゆうしゃのあかし", 50, "ぼうけんしゃギルドに　はいれる"),
            NewItem<NormalItem>("いのちのたま", 50, "きょうかいで　なかまを　いきかえらせる"),
        };
        ItemMayoke = NormalItems[2];
        ItemLight = NormalItems[3];
        ItemMap = NormalItems[4];
        Lamp = NormalItems[8];
        BraveItem = NormalItems[9];
        LifeOrb = NormalItems[10];

        // Books and their spells: name, description, price and spell are set by ItemListManager.
        BookItems = new List<BookItem>();
        BookMagics = new List<BookMagic>();
        // 54 books, each paired by index with its BookMagic. All books cost 100 and have empty
        // descriptions until ItemListManager fills them.
        for (int i = 0; i < 54; i++)
        {
            BookItems.Add(NewItem<BookItem>("Book" + i, 100, ""));
            BookMagics.Add(Asset<BookMagic>("BookMagic" + i));
        }

        Weapons = new List<Weapon>
        {
            NewWeapon("ショートソード", 60, WeaponKind.Swowd, 4, Jobs(W, X, H, Sa, Pa, Ni), "みじかい　けん"),
            NewWeapon("ロングソード", 90, WeaponKind.Swowd, 7, Jobs(W, H, Sa, Pa), "ながい　けん"),
            NewWeapon("ハンドアクス", 80, WeaponKind.Ax, 6, Jobs(W, Pa), "かたての　おの"),
            NewWeapon("カタナ", 95, WeaponKind.Katana, 8, Jobs(Sa, Ni), "するどい　かたな"),
            NewWeapon("つえ", 40, WeaponKind.Rod, 2, Jobs(M, Pr, S), "ヒノコが　でる　つえ"),
            NewWeapon("ショートボウ", 70, WeaponKind.Bow, 3, Jobs(W, X, H, Ni), "こうれつから　うてる　ゆみ"),
            NewWeapon("なげナイフ", 50, WeaponKind.Touteki, 3, Jobs(X, Ni), "なげて　つかう　ナイフ"),
            NewWeapon("どくのナイフ", 85, WeaponKind.Swowd, 3, Jobs(X, Ni), "ときどき　どくを　あたえる"),
        };
        // The staff (つえ) carries ヒノコ.
        Weapons[4].Magic = MageMagic[0];
        // Overrides the plain defaults NewWeapon set, so どくのナイフ's hits carry poison and its own
        // message.
        Set(Weapons[7], "conditionAttack", Condition.どく);
        Set(Weapons[7], "battleMessageKey", "{name}は　どくに　おかされた！");

        Shields = new List<Shield>
        {
            Guard<Shield>("かわのたて", 50, 2, Jobs(W, X, H, Sa, Pa), "かわの　たて"),
            Guard<Shield>("てつのたて", 90, 4, Jobs(W, H, Pa), "てつの　たて"),
            Guard<Shield>("まもりのゆびわ", 80, 1, AllJobs(), "ゆみと　いっしょに　つけられる"),
        };
        // The ring is marked so the equipment code can treat it apart from ordinary shields.
        Shields[2].isYubiwa = true;
        Armors = new List<Armor>
        {
            Guard<Armor>("ぬののふく", 20, 1, AllJobs(), "ぬのの　ふく"),
            Guard<Armor>("かわのよろい", 60, 3, Jobs(W, X, H, Sa, Pa, Ni), "かわの　よろい"),
            Guard<Armor>("くさりかたびら", 95, 5, Jobs(W, H, Sa, Pa), "くさりで　あんだ　よろい"),
            Guard<Armor>("しゅうれんぎ", 30, 1, AllJobs(), "きると　ひかえでも　けいけんちを　える"),
        };
        // Kept in its own field as しゅうれんぎ, Armors[3].
        Shuurengi = Armors[3];
        Helmets = new List<Helmet>
        {
            Guard<Helmet>("かわのぼうし", 30, 1, AllJobs(), "かわの　ぼうし"),
            Guard<Helmet>("てつかぶと", 75, 3, Jobs(W, H, Sa, Pa), "てつの　かぶと"),
        };

        // The shop: items that never run out, and limited stock, one entry per copy.
        ShopDefault = new List<Item>();
        // The first five NormalItems: やくそう through ちずのかみ.
        ShopDefault.AddRange(NormalItems.GetRange(0, 5));
        ShopDefault.Add(BraveItem);
        ShopDefault.Add(LifeOrb);
        // The first seven weapons; どくのナイフ is left out here and sold only through ShopStock.
        ShopDefault.AddRange(Weapons.GetRange(0, 7));
        ShopDefault.AddRange(Shields);
        ShopDefault.AddRange(Armors);
        ShopDefault.AddRange(Helmets);
        // Only the first three books are on permanent sale.
        ShopDefault.AddRange(BookItems.GetRange(0, 3));
        // Repeated entries mean repeated copies: two どくのナイフ and two まりょくのみず.
        ShopStock = new List<Item> { Weapons[7], Weapons[7], Lamp, NormalItems[5], NormalItems[5], NormalItems[6], NormalItems[7] };
    }

    // ---- races and classes ----

    static RaceParameter NewRace(Race race, SpecialCommand command, string description, int str, int vit, int agi, int iq, int pie, int luc)
    {
        // The race asset is named after the race, and its starting parameters after the race plus
        // "Initial", such as "HumanInitial". Every race starts at 10 HP; the six stats run str,
        // vit, agi, iq, pie, luc.
        RaceParameter parameter = Asset<RaceParameter>(race.ToString());
        parameter.RaceCommand = command;
        parameter.Description = description;
        BattleParameter initial = Asset<BattleParameter>(race + "Initial");
        BattleParameterBase data = initial.Data;
        data.Race = race;
        data.MaxHP = 10;
        data.HP = 10;
        data.str = str;
        data.vit = vit;
        data.agi = agi;
        data.iq = iq;
        data.pie = pie;
        data.luc = luc;
        parameter.InitialParameter = initial;
        return parameter;
    }

    /// <summary>
    /// One class. rates: growth of str..luc, 0 easy, 1 normal, 2 hard. skills: "level:skill"
    /// pairs, a skill being a SkillManager field name or M1..M6, P1..P6, H1..H6 for the spell
    /// levels; the list is long enough for every level.
    /// </summary>
    static ClassParameter NewClass(ClassJob job, int expBase, SpecialCommand command, int atkHosei, ClassParameter.HpGrowthRate hp,
        MagicClass[] mpUp, int[] init, int[] rates, string skills, string description)
    {
        // init and rates are read in str, vit, agi, iq, pie, luc order and must hold at least six
        // values each.
        ClassParameter parameter = Asset<ClassParameter>(job.ToString());
        parameter.ClassJob = job;
        parameter.LevelUpExpBase = expBase;
        parameter.ClassCommand = command;
        parameter.atkHosei = atkHosei;
        parameter.hpGrowthRate = hp;
        parameter.MpUpList = new List<MagicClass>(mpUp);
        parameter.StrInit = init[0];
        parameter.VitInit = init[1];
        parameter.AgiInit = init[2];
        parameter.IqInit = init[3];
        parameter.PieInit = init[4];
        parameter.LucInit = init[5];
        // Rates are set by field name, in the same order as init.
        string[] rateFields = { "StrRate", "VitRate", "AgiRate", "IqRate", "PieRate", "LucRate" };
        for (int i = 0; i < 6; i++)
        {
            Set(parameter, rateFields[i], rates[i]);
        }
        Set(parameter, "classJobNameKey", job.ToString());
        Set(parameter, "descriptionKey", description);
        Set(parameter, "enableEquipWepon", new List<Sprite>());
        // 100 empty slots; the index is the level, so a level of 100 or more throws.
        parameter.SkillList = new List<Skill>(new Skill[100]);
        // Each pair is "level:skill". For example, "1:M1" splits to "1" and "M1", a two-character
        // name with a digit, which picks MageMagicSkills[0] for slot 1. "20:doubleMP" goes to
        // Skills["doubleMP"]. A name missing from Skills throws KeyNotFoundException, and a
        // repeated level keeps the last pair.
        foreach (string pair in skills.Split(' ', StringSplitOptions.RemoveEmptyEntries))
        {
            string[] parts = pair.Split(':');
            string name = parts[1];
            Skill skill;
            if (name.Length == 2 && char.IsDigit(name[1]))
            {
                // Any first letter other than M or P selects the hero list; a digit above 6 or
                // below 1 indexes outside the list and throws.
                List<Skill> list = name[0] == 'M' ? MageMagicSkills : name[0] == 'P' ? PriestMagicSkills : HeroMagicSkills;
                skill = list[name[1] - '1'];
            }
            else
            {
                skill = Skills[name];
            }
            parameter.SkillList[int.Parse(parts[0])] = skill;
        }
        return parameter;
    }

    static void MakeRacesAndClasses()
    {
        // Stat arguments run str, vit, agi, iq, pie, luc; every race gets a different race
        // command.
        RaceParameters = new List<RaceParameter>
        {
            NewRace(Race.Human, CommandOf<CommandHuman>(), "どんな　しょくぎょうにも　むく　しゅぞく", 8, 8, 8, 8, 8, 8),
            NewRace(Race.Elf, CommandOf<CommandElf>(), "かしこく　しんこうぶかい　しゅぞく", 6, 6, 9, 10, 10, 7),
            NewRace(Race.Anthro, CommandOf<CommandAnthro>(), "ちからづよく　タフな　しゅぞく", 10, 10, 8, 5, 6, 8),
            NewRace(Race.Thief, CommandOf<CommandThief>(), "すばしこく　うんの　いい　しゅぞく", 6, 7, 10, 7, 6, 11),
        };
        // Which spell classes gain MP. The sage gets both Mage and Priest, and none means no MP
        // growth.
        MagicClass[] none = { }, mage = { MagicClass.Mage }, priest = { MagicClass.Priest }, hero = { MagicClass.Hero };
        // Growth-rate shorthands for the class list, whose entries pass job, exp base, command,
        // attack bonus, HP growth, MP classes, six initial stats, six rates, skill pairs and
        // description.
        ClassParameter.HpGrowthRate veryHigh = ClassParameter.HpGrowthRate.すごく上がりやすい, high = ClassParameter.HpGrowthRate.上がりやすい,
            normal = ClassParameter.HpGrowthRate.普通, low = ClassParameter.HpGrowthRate.上がりにくい, veryLow = ClassParameter.HpGrowthRate.すごく上がりにくい;
        // In ClassJob order: the list index is the ClassJob value.
        ClassParameters = new List<ClassParameter>
        {
            NewClass(ClassJob.Default, 100, CommandOf<CommandFighter>(), 0, normal, none,
                new[] { 1, 1, 1, 1, 1, 1 }, new[] { 1, 1, 1, 1, 1, 1 }, "", "しょくぎょうなし"),
            NewClass(ClassJob.せんし, 100, CommandOf<CommandFighter>(), 1, high, none,
                new[] { 8, 1, 1, 1, 1, 1 }, new[] { 0, 0, 1, 2, 2, 1 }, "2:upStr 5:doubleAttack 8:upVit 12:fukkatsu 20:kouretsu", "ぶきで　たたかう　せんしの　しょくぎょう"),
            NewClass(ClassJob.まじゅつし, 110, CommandOf<CommandMage>(), -1, veryLow, mage,
                new[] { 1, 1, 1, 8, 1, 1 }, new[] { 2, 2, 1, 0, 1, 1 }, "1:M1 2:upIq 4:M2 7:M3 10:M4 13:M5 16:M6 20:doubleMP 25:equipShield", "まほうを　つかう　しょくぎょう"),
            NewClass(ClassJob.そうりょ, 105, CommandOf<CommandPriest>(), 0, normal, priest,
                new[] { 1, 1, 1, 1, 8, 1 }, new[] { 1, 1, 2, 1, 0, 1 }, "1:P1 2:upPie 4:P2 7:P3 8:allRecoveryMagic 10:P4 13:P5 16:P6 20:guardSilent", "きせきを　おこす　しょくぎょう"),
            NewClass(ClassJob.たんけんか, 90, CommandOf<CommandExplorer>(), 0, normal, none,
                new[] { 1, 1, 8, 1, 1, 8 }, new[] { 1, 1, 0, 1, 2, 0 }, "1:getTreasure 2:visibleTrap 4:openDoor 6:autoMapping 8:upRunRate 10:getDoubleItem 12:equipSword 14:upLuc", "ダンジョンに　くわしい　しょくぎょう"),
            NewClass(ClassJob.ゆうしゃ, 150, CommandOf<CommandHero>(), 1, high, hero,
                new[] { 10, 10, 10, 10, 10, 10 }, new[] { 1, 1, 1, 1, 1, 1 }, "1:H1 2:upAll 4:H2 7:H3 10:H4 13:H5 16:H6 20:denkou", "ゆうきの　じゅもんを　つかう　しょくぎょう"),
            NewClass(ClassJob.けんじゃ, 160, CommandOf<CommandSage>(), -1, low, new[] { MagicClass.Mage, MagicClass.Priest },
                new[] { 1, 1, 1, 12, 12, 1 }, new[] { 2, 2, 1, 0, 0, 1 }, "1:P1 2:M1 4:P2 5:M2 7:P3 8:M3 10:P4 11:M4 13:P5 14:M5 16:P6 17:M6 22:equipArmor", "まほうと　きせきを　つかう　しょくぎょう"),
            NewClass(ClassJob.さむらい, 170, CommandOf<CommandSamurai>(), 1, high, mage,
                new[] { 12, 10, 10, 10, 1, 1 }, new[] { 0, 1, 1, 1, 2, 2 }, "1:M1 2:firstAttack 5:M2 8:M3 10:kubikiri 11:M4 14:M5 17:M6", "カタナと　まほうを　つかう　しょくぎょう"),
            NewClass(ClassJob.パラディン, 160, CommandOf<CommandPaladin>(), 1, high, priest,
                new[] { 12, 10, 1, 1, 12, 1 }, new[] { 0, 0, 2, 2, 1, 1 }, "1:P1 2:upVit 5:P2 8:P3 10:fukkatsu 11:P4 14:P5 17:P6 20:equipAx", "きせきを　つかう　きし"),
            NewClass(ClassJob.にんじゃ, 200, CommandOf<CommandNinja>(), 1, veryHigh, none,
                new[] { 12, 12, 12, 12, 12, 12 }, new[] { 1, 1, 0, 1, 1, 1 }, "1:firstAttack 2:notSensei 5:kubikiri 8:upAgi 12:mamonoyobi 15:specialOrga 18:specialGolem 21:specialMetal", "にんじゅつを　つかう　しょくぎょう"),
        };
    }

    // ---- images ----

    /// <summary>
    /// PlayerImageManager's table: 4 races by 12 class slots, the last slot the classless "???"
    /// look; each set draws one blank sprite.
    /// </summary>
    static PlayerImages NewImages(string name)
    {
        // Every field-facing and battle pose shares one blank sprite named after the set.
        PlayerImages images = Asset<PlayerImages>(name);
        Sprite sprite = Blank(name);
        images.FieldFrontA = images.FieldFrontB = images.FieldFrontC = sprite;
        images.FieldLeftD = images.FieldLeftE = sprite;
        images.FieldBackF = images.FieldBackG = images.FieldBackH = sprite;
        images.Battle = images.BattleAction = images.BattleDamage = images.BattleDead = sprite;
        images.BattleDown = images.BattleStone = images.BattleWalk = sprite;
        return images;
    }

    static void MakeImages()
    {
        // Four race rows of 12 class slots each.
        Images = new PlayerImages[4][];
        for (int race = 0; race < Images.Length; race++)
        {
            Images[race] = new PlayerImages[12];
            // One shared "？？？" set per race fills every slot past the defined classes.
            PlayerImages unknown = NewImages((Race)race + "_？？？");
            for (int job = 0; job < Images[race].Length; job++)
            {
                // ClassParameters holds 10 classes here, so slots 0–9 each get their own set,
                // named like race_class, and slots 10 and 11 point at the same unknown set.
                Images[race][job] = job < ClassParameters.Count ? NewImages((Race)race + "_" + (ClassJob)job) : unknown;
            }
        }
    }
}
