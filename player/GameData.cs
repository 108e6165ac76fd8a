/*
 * Builds the game's data assets once and hands each scene's components its own copies. Make stops
 * early while Effect is set; otherwise it clears the clip and sprite caches, creates an inactive
 * holder that survives scene loads with the effect prefab in it, then runs the Make steps in a
 * fixed order. Fill calls Make, then walks root with Each to give the data components fresh lists
 * and arrays, builds the party templates, and finally gives sprites, key icons and blank sounds to
 * the scene, Prefabs.Root and the holder. Clip and Blank cache by name, so one name always yields
 * the same object.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using static SceneKit;

/// <summary>
/// The game data the Unity assets held: items, spells, skills, commands, races, classes and
/// images, made once per process as ScriptableObjects (they outlive scene loads, and ES3 finds
/// them again by type and name). Fill hands them to the data-holding components of a scene.
/// </summary>
internal static partial class GameData
{
    // Inactive holder of the effect prefab, kept across scene loads.
    static GameObject prefabRoot;
    /// <summary>
    /// Doubles as the made-once flag: while it is non-null, Make returns at once and every table
    /// stays as it is.
    /// </summary>
    internal static GameObject Effect;
    /// <summary>
    /// Name caches behind Clip and Blank; Make clears them so a rebuild makes new objects rather
    /// than reusing old ones.
    /// </summary>
    static readonly Dictionary<string, AudioClip> clips = new Dictionary<string, AudioClip>();
    static readonly Dictionary<string, Sprite> sprites = new Dictionary<string, Sprite>();

    internal static List<Skill> MageMagicSkills, PriestMagicSkills, HeroMagicSkills;
    internal static Dictionary<string, Skill> Skills;
    internal static List<ClassParameter> ClassParameters;
    internal static List<RaceParameter> RaceParameters;
    /// <summary>
    /// Indexed by race, then one entry per class; Fill copies each inner array into a ClassImage.
    /// </summary>
    internal static PlayerImages[][] Images;

    /// <summary>
    /// Makes every asset, once; again only after the stand-in's Engine.Reset dropped them.
    /// </summary>
    internal static void Make()
    {
        if (Effect != null)
        {
            return;
        }
        clips.Clear();
        sprites.Clear();
        // The holder is inactive, so the effect template's components do not run, and
        // DontDestroyOnLoad keeps it across scene loads.
        prefabRoot = new GameObject("GameDataPrefabs");
        prefabRoot.SetActive(false);
        UnityEngine.Object.DontDestroyOnLoad(prefabRoot);
        Effect = new GameObject("Effect");
        Effect.transform.SetParent(prefabRoot.transform, false);
        Effect.AddComponent<Animator>();
        AnimationDestroy destroy = Effect.AddComponent<AnimationDestroy>();
        // Gives the effect's private "SE" field the cached clip named "effectSE".
        Set(destroy, "SE", Clip("effectSE"));

        // The order matters: MakeDungeon adds to the item lists, and MakeMenu reads the traps
        // MakeDungeon makes through TrapOf.
        MakeCommands();
        MakeSkills();
        MakeMagic();
        MakeItems();
        MakeRacesAndClasses();
        MakeImages();
        MakeEnemies();
        MakeDungeon();
        MakeMenu();
    }

    // ---- helpers ----

    internal static T Asset<T>(string name) where T : ScriptableObject
    {
        T asset = ScriptableObject.CreateInstance<T>();
        // The name matters: Named finds assets by type and this name.
        asset.name = name;
        return asset;
    }

    internal static AudioClip Clip(string name)
    {
        if (!clips.TryGetValue(name, out AudioClip clip))
        {
            clip = new AudioClip(name, 0.5f);
            clips.Add(name, clip);
        }
        return clip;
    }

    internal static Sprite Blank(string name, float size = 32f)
    {
        if (!sprites.TryGetValue(name, out Sprite sprite))
        {
            // A square sprite, size by size, 32 unless given.
            sprite = new Sprite(name, size, size);
            sprites.Add(name, sprite);
        }
        return sprite;
    }

    /// <summary>
    /// Fills the empty sound and prefab fields of an asset or component: a blank clip named after
    /// the field, the shared effect prefab.
    /// </summary>
    static void Complete(object obj)
    {
        foreach (FieldInfo info in SerializedFields(obj.GetType()))
        {
            // Any value that is not a Unity object, or is null, counts as empty; only AudioClip
            // and GameObject fields are then set.
            if (info.GetValue(obj) as UnityEngine.Object != null)
            {
                continue;
            }
            if (info.FieldType == typeof(AudioClip))
            {
                info.SetValue(obj, Clip(info.Name));
            }
            else if (info.FieldType == typeof(GameObject) && obj is ScriptableObject)
            {
                info.SetValue(obj, Effect);
            }
        }
    }

    static List<T> Copy<T>(IEnumerable<T> list)
    {
        // A new list per caller, so a component adding or removing entries leaves the shared table
        // untouched.
        return new List<T>(list);
    }

    static void Each<T>(GameObject root, Action<T> fill)
    {
        // true includes inactive objects, so Fill reaches roots that are not yet active and
        // templates under the inactive holder.
        foreach (T component in root.GetComponentsInChildren<T>(true))
        {
            fill(component);
        }
    }

    // ---- scene ----

    /// <summary>
    /// Hands the data to the data-holding components under root (call before activating it).
    /// </summary>
    public static void Fill(GameObject root)
    {
        // Makes sure the tables exist before anything is copied.
        Make();
        Each<MagicManager>(root, m =>
        {
            // Clone gives each manager its own array; the Magic assets inside stay shared.
            m.MageMagic = (Magic[])MageMagic.Clone();
            m.PriestMagic = (Magic[])PriestMagic.Clone();
            m.HeroMagic = (Magic[])HeroMagic.Clone();
        });
        Each<SkillManager>(root, FillSkills);
        Each<InitParameterManager>(root, m =>
        {
            m.ClassParameters = Copy(ClassParameters);
            m.RaceParameters = Copy(RaceParameters);
        });
        Each<PlayerImageManager>(root, m =>
        {
            m.RaceImage = new PlayerImageManager.ClassImage[Images.Length];
            for (int race = 0; race < Images.Length; race++)
            {
                m.RaceImage[race] = new PlayerImageManager.ClassImage { classImage = (PlayerImages[])Images[race].Clone() };
            }
        });
        Each<ItemListManager>(root, m =>
        {
            m.NormalItems = Copy(NormalItems);
            m.BookItems = Copy(BookItems);
            m.BookMagics = Copy(BookMagics);
            m.Weapons = Copy(Weapons);
            m.Shields = Copy(Shields);
            m.Armors = Copy(Armors);
            m.Helmets = Copy(Helmets);
        });
        Each<Shop>(root, m =>
        {
            m.ShopItemsDefault = Copy(ShopDefault);
            m.ShopItemsStock = Copy(ShopStock);
        });
        Each<MonsterIndex>(root, m => m.EnemyList = Copy(Enemies));
        // Set writes private fields by name and throws MissingFieldException if the name is not
        // found.
        Each<Temple>(root, m => Set(m, "itemInochinoTama", LifeOrb));
        Each<Guild>(root, m => Set(m, "braveItem", BraveItem));
        Each<MapManager>(root, m => Set(m, "itemTomoshibi", Lamp));
        Each<BattleManager>(root, m => Set(m, "shuurengi", Shuurengi));
        Each<ShortCutCommand>(root, m =>
        {
            Set(m, "itemMayoke", ItemMayoke);
            Set(m, "itemMap", ItemMap);
            Set(m, "magicMap", MagicMap);
            Set(m, "itemLight", ItemLight);
            Set(m, "magicLight", MagicLight);
        });
        // Presets are made under Prefabs.Root and keep a reference to the SkillManager found under
        // root.
        FillPresets(root);
        FillFacilities(root);
        FillBattle(root);
        // Sprites and sounds of the scene and of its prefab templates.
        foreach (GameObject holder in new[] { root, Prefabs.Root.gameObject, prefabRoot })
        {
            Each<BattleImage>(holder, m =>
            {
                // One sprite per Condition value, named after (Condition)i.
                Sprite[] icons = new Sprite[Enum.GetValues(typeof(Condition)).Length];
                for (int i = 0; i < icons.Length; i++)
                {
                    icons[i] = Blank("condition_" + (Condition)i);
                }
                Set(m, "ConditionSprite", icons);
            });
            Each<TextMeshKeyIcon>(holder, FillKeyIcons);
            // Runs after every named Set, so only fields still empty get blank clips.
            Each<MonoBehaviour>(holder, Complete);
        }
    }

    static void FillSkills(SkillManager m)
    {
        m.MageMagicSkillList = Copy(MageMagicSkills);
        m.PriestMagicSkillList = Copy(PriestMagicSkills);
        m.HeroMagicSkillList = Copy(HeroMagicSkills);
        // The numbered list is mage, priest and hero skills, then the Skills entries in dictionary
        // order; each key is also a SkillManager field name.
        List<Skill> numbered = new List<Skill>();
        numbered.AddRange(MageMagicSkills);
        numbered.AddRange(PriestMagicSkills);
        numbered.AddRange(HeroMagicSkills);
        foreach (KeyValuePair<string, Skill> pair in Skills)
        {
            Set(m, pair.Key, pair.Value);
            numbered.Add(pair.Value);
        }
        Set(m, "SkillNumberList", numbered);
        m.SpecialCommandList = Copy(Commands);
        Set(m, "heroRaceCommand", CommandOf<CommandHeroRace>());
        Set(m, "mamonoyobiCommand", CommandOf<CommandExplorerRace>());
    }

    // One list per key icon, one sprite per control device (Retro, Modern).
    static void FillKeyIcons(TextMeshKeyIcon m)
    {
        // Ten keys times the ControlDevice values; for key "Decide" the sprites are "keyDecide_"
        // plus each device, stored in keyIconSpriteDecide.
        foreach (string key in new[] { "Top", "Bottom", "Right", "Left", "Decide", "Cancel", "Menu", "Look", "R", "L" })
        {
            List<Sprite> icons = new List<Sprite>();
            foreach (ControlDevice device in Enum.GetValues(typeof(ControlDevice)))
            {
                icons.Add(Blank("key" + key + "_" + device, 20f));
            }
            Set(m, "keyIconSprite" + key, icons);
        }
    }

    /// <summary>
    /// The party member templates (prefabs in Unity), made with each scene under its inactive
    /// Prefabs.Root: the blank one new members are copied into, and the main, second and third
    /// characters.
    /// </summary>
    static void FillPresets(GameObject root)
    {
        SkillManager skillManager = null;
        // The last SkillManager under root wins; with none, presets get null.
        Each<SkillManager>(root, m => skillManager = m);
        Transform holder = Prefabs.Root;
        // The blank template holds only a fresh BattleParameterBase.
        BattlePlayer blank = Template(holder, "BattlePlayer");
        BattlePlayer main = Preset(holder, "MainCharacter", Race.Human, ClassJob.せんし, 14, skillManager);
        BattlePlayer second = Preset(holder, "SecondCharacter", Race.Elf, ClassJob.まじゅつし, 9, skillManager);
        BattlePlayer third = Preset(holder, "ThirdCharacter", Race.Anthro, ClassJob.そうりょ, 11, skillManager);
        Each<PresetCharacters>(root, m =>
        {
            Set(m, "defaultBattlePlayer", blank);
            m.MainCharacter = main;
            m.SecondCharacter = second;
            m.ThirdCharacter = third;
        });
        // CharaMake gets the same blank template as PresetCharacters.
        Each<CharaMake>(root, m => m.defaultBattlePlayer = blank);
    }

    static BattlePlayer Template(Transform holder, string name)
    {
        GameObject obj = new GameObject(name);
        obj.transform.SetParent(holder, false);
        BattlePlayer player = obj.AddComponent<BattlePlayer>();
        player.BattleParameter = new BattleParameterBase();
        return player;
    }

    // A level 1 member: race stats raised to the class minimum, the class's level 0-1 skills and,
    // for casters, the first spell of each spell class with two level 1 MP.
    static BattlePlayer Preset(Transform holder, string name, Race race, ClassJob job, int hp, SkillManager skillManager)
    {
        BattlePlayer player = Template(holder, name);
        BattleParameterBase data = player.BattleParameter;
        // Indexed by enum value, so RaceParameters and ClassParameters must be in the enums'
        // order.
        RaceParameter raceParameter = RaceParameters[(int)race];
        ClassParameter classParameter = ClassParameters[(int)job];
        // Race stats first, then each is raised to the class minimum: race str 8 with StrInit 11
        // gives 11, race str 12 stays 12.
        raceParameter.InitialParameter.Data.CopyTo(data);
        player.InitialBattleParameter = raceParameter.InitialParameter;
        data.ClassJob = job;
        data.MaxHP = hp;
        data.HP = hp;
        data.str = Math.Max(data.str, classParameter.StrInit);
        data.vit = Math.Max(data.vit, classParameter.VitInit);
        data.agi = Math.Max(data.agi, classParameter.AgiInit);
        data.iq = Math.Max(data.iq, classParameter.IqInit);
        data.pie = Math.Max(data.pie, classParameter.PieInit);
        data.luc = Math.Max(data.luc, classParameter.LucInit);
        // Takes SkillList entries 0 and 1, skipping nulls; the list needs at least two entries.
        for (int level = 0; level <= 1; level++)
        {
            if (classParameter.SkillList[level] != null)
            {
                data.Skills.Add(classParameter.SkillList[level]);
            }
        }
        // Each class in MpUpList marks its first spell as known; MP slot 0 is set to 2 whether
        // there is one class or several, and an empty list leaves spells and MP as they are.
        foreach (MagicClass magicClass in classParameter.MpUpList)
        {
            data.MagicList(magicClass)[0] = true;
            data.MaxMP[0] = 2;
            data.MP[0] = 2;
        }
        data.SkillManager = skillManager;
        return player;
    }
}
