/*
 * Holds one party member's name and battle parameters, and applies the rule changes made outside
 * combat: learning class skills by level, equip checks, healing in town or in a dungeon, curses,
 * level-up growth and class change. The scene managers are found by object name on first use and
 * then cached. Level-up changes HP, attributes, skills, spell flags and MP in a fixed order. Class
 * change resets experience and attributes, carries inheritable skills over, then calls
 * RefreshStatus and RemoveEquip.
 */
using UnityEngine;

public class BattlePlayer : MonoBehaviour
{
    public BattleParameter InitialBattleParameter;
    /// <summary>
    /// The live state that every method below reads and changes.
    /// </summary>
    public BattleParameterBase BattleParameter;
    public string charaName;
    public InputCommand PreInputCommand;
    public string CharaName
    {
        get { return charaName; }
        set { charaName = value; }
    }

    RPGSceneManager rpgSceneManager;
    /// <summary>
    /// Looked up by the object name "RPGScene" on first read and cached after that, so that object
    /// must exist when this is first used.
    /// </summary>
    public RPGSceneManager RPGSceneManager
    {
        get
        {
            if (rpgSceneManager == null)
            {
                rpgSceneManager = GameObject.Find("RPGScene").GetComponent<RPGSceneManager>();
            }
            return rpgSceneManager;
        }
    }
    SkillManager SkillManager => RPGSceneManager.SkillManager;

    PlayerImages playerImages = null;
    /// <summary>
    /// Built by PlayerImageManager for this member on first read. ClassChange clears the cache, so
    /// the next read builds images for the new class.
    /// </summary>
    public PlayerImages PlayerImages
    {
        get
        {
            if (playerImages == null)
            {
                PlayerImageManager playerImageManager = GameObject.Find("PlayerImageManager").GetComponent<PlayerImageManager>();
                playerImages = playerImageManager.PlayerImagesSet(this);
            }
            return playerImages;
        }
    }

    bool isMainCharacter;
    /// <summary>
    /// Adds every class skill from index 0 up to and including Level, skipping null entries,
    /// indexes past the list's end and skills already known. It then caps MaxHP and HP at 999. At
    /// Level 3 with a six-entry list, entries 0 to 3 are checked.
    /// </summary>
    public void Init()
    {
        IsMainCharacter = IsMainCharacter;

        for (int i = 0; i <= BattleParameter.Level; i++)
        {
            Skill skill = null;
            if (BattleParameter.ClassParameter.SkillList.Count > i)
            {
                skill = BattleParameter.ClassParameter.SkillList[i];
            }

            if (skill != null && !BattleParameter.Skills.Contains(skill))
            {
                BattleParameter.Skills.Add(skill);
            }
        }

        BattleParameter.MaxHP= Mathf.Min(BattleParameter.MaxHP, 999);
        BattleParameter.HP = Mathf.Min(BattleParameter.HP, 999);
    }
    /// <summary>
    /// True for any member of class せんし whatever the stored flag holds. For any other class, the
    /// stored flag decides.
    /// </summary>
    public bool IsMainCharacter
    {
        get 
        { 
            if(BattleParameter.ClassJob == ClassJob.せんし || isMainCharacter)
            {
                return true;
            }
            return false;
        }

        set
        {
            isMainCharacter = value;
        }
    }

    /// <summary>
    /// A NormalItem can never be equipped. For other items, the item's class list decides. An item
    /// open to せんし can also be allowed by the SkillManager check that matches its weapon kind,
    /// armour or shield, so those skills widen equipment past the member's own class. Helmets and
    /// other weapon kinds rely on the class list alone.
    /// </summary>
    public bool IsEnableEquip(Item item)
    {
        if(item.GetType() == typeof(NormalItem))
        {
            return false;
        }
        bool result = item.EquipClass.Contains(BattleParameter.ClassJob);
        if(item.EquipClass.Contains(ClassJob.せんし))
        {
            if (item.ItemKind == ItemKind.Weapon)
            {
                Weapon weapon = (Weapon)item;
                if (weapon.WeaponKind == WeaponKind.Swowd)
                {
                    result = result || RPGSceneManager.SkillManager.IsEnableEquipSword(BattleParameter);
                }
                else if(weapon.WeaponKind == WeaponKind.Ax)
                {
                    result = result || RPGSceneManager.SkillManager.IsEnableEquipAx(BattleParameter);
                }
            }
            else if (item.ItemKind == ItemKind.Armor)
            {
                result = result || RPGSceneManager.SkillManager.IsEnableEquipArmor(BattleParameter);
            }
            else if (item.ItemKind == ItemKind.Shield)
            {
                result = result || RPGSceneManager.SkillManager.IsEnableEquipShield(BattleParameter);
            }
        }
        return result;
    }

    public bool IsEnableChangeClass(ClassJob classJob)
    {
        // The target class's parameters, indexed by the ClassJob value, decide whether this member
        // qualifies.
        return BattleParameter.InitParameterManager.ClassParameters[(int)classJob].EnableChangeClass(BattleParameter);
    }

    /// <summary>
    /// Refills every MP slot to MaxMPHosei and returns a message that stays empty unless a revival
    /// happens. A member in し comes back at full HP only if SkillManager.IsFukkatsu allows it, as
    /// ふつう when CursedItem is ItemKind.Item and as のろい otherwise. どく, のろい and せきか restore HP but
    /// keep their condition. Any other condition is healed in full and set to ふつう.
    /// </summary>
    public string ReturnTown()
    {
        string message = "";
        for (int i = 0; i < BattleParameter.MaxMPHosei.Length; i++)
        {
            BattleParameter.MP[i] = BattleParameter.MaxMPHosei[i];
        }
        if (BattleParameter.Condition == Condition.し)
        {
            if (SkillManager.IsFukkatsu(BattleParameter))
            {
                message += charaName + "は　ふくつのたましいで　よみがえった！\r\n";
                BattleParameter.HP = BattleParameter.MaxHP;
                if (BattleParameter.CursedItem == ItemKind.Item)
                {
                    BattleParameter.Condition = Condition.ふつう;
                }
                else
                {
                    BattleParameter.Condition = Condition.のろい;
                }
            }
        }
        else if(BattleParameter.Condition == Condition.どく || BattleParameter.Condition == Condition.のろい)
        {
            BattleParameter.HP = BattleParameter.MaxHP;
        }
        else if (BattleParameter.Condition == Condition.せきか)
        {
            BattleParameter.HP = BattleParameter.MaxHP;
        }
        else
        {
            BattleParameter.HP = BattleParameter.MaxHP;
            BattleParameter.Condition = Condition.ふつう;
        }
        return message;
    }

    /// <summary>
    /// Works like ReturnTown without revival. MP is refilled for everyone. HP is restored for どく
    /// and のろい without changing the condition, せきか and し get nothing more, and any other condition
    /// is healed and set to ふつう.
    /// </summary>
    public void CureInDungeon()
    {
        for (int i = 0; i < BattleParameter.MaxMPHosei.Length; i++)
        {
            BattleParameter.MP[i] = BattleParameter.MaxMPHosei[i];
        }
        if (BattleParameter.Condition == Condition.どく || BattleParameter.Condition == Condition.のろい)
        {
            BattleParameter.HP = BattleParameter.MaxHP;
        }
        else if (BattleParameter.Condition == Condition.せきか || BattleParameter.Condition == Condition.し)
        {
        }
        else
        {
            BattleParameter.HP = BattleParameter.MaxHP;
            BattleParameter.Condition = Condition.ふつう;
        }
    }

    /// <summary>
    /// True only under のろい, and only for the one kind stored in CursedItem. ItemKind.Item marks no
    /// cursed slot, so it never counts as cursed.
    /// </summary>
    public bool IsCursed(ItemKind itemKind)
    {
        if(BattleParameter.Condition != Condition.のろい)
        {
            return false;
        }
        if (itemKind == ItemKind.Item)
        {
            return false;
        }

        return itemKind == BattleParameter.CursedItem;
    }

    /// <summary>
    /// Lifting the curse also resets CursedItem to ItemKind.Item and empties the BattleManager's
    /// shared CursedItems list.
    /// </summary>
    public void CureCurse()
    {
        if (BattleParameter.Condition != Condition.のろい)
        {
            return;
        }
        BattleParameter.Condition = Condition.ふつう;
        BattleParameter.CursedItem = ItemKind.Item;
        RPGSceneManager.BattleManager.CursedItems.Clear();
    }

    /// <summary>
    /// Moves each filled slot's item into the BattleManager's Items and empties the slot. A slot of
    /// the cursed kind keeps its item.
    /// </summary>
    public void RemoveEquip()
    {
        if (BattleParameter.AttackWeapon != null && !IsCursed(ItemKind.Weapon))
        {
            RPGSceneManager.BattleManager.Items.Add(BattleParameter.AttackWeapon);
            BattleParameter.AttackWeapon = null;
        }
        if (BattleParameter.Shield != null && !IsCursed(ItemKind.Shield))
        {
            RPGSceneManager.BattleManager.Items.Add(BattleParameter.Shield);
            BattleParameter.Shield = null;
        }
        if (BattleParameter.Armor != null && !IsCursed(ItemKind.Armor))
        {
            RPGSceneManager.BattleManager.Items.Add(BattleParameter.Armor);
            BattleParameter.Armor = null;
        }
        if (BattleParameter.Helmet != null && !IsCursed(ItemKind.Helmet))
        {
            RPGSceneManager.BattleManager.Items.Add(BattleParameter.Helmet);
            BattleParameter.Helmet = null;
        }
    }

    /// <summary>
    /// Called with newLevel as the level just reached. HP is rerolled from scratch as 10 plus one
    /// roll per level. Each roll is a float from 1 to growth + 1, plus sqrt(VitHosei * 10), minus
    /// 10, truncated toward zero. With growth 8 and VitHosei 10, sqrt(100) cancels the minus 10, so
    /// each level adds the truncated roll of 1 to 9.
    /// </summary>
    public void LevelUpStatusUpdate(int newLevel)
    {
        int calcHp = 10;
        for (int i = 0; i < newLevel; i++)
        {
            Random.Range(1, (int)BattleParameter.ClassParameter.hpGrowthRate + 1);
            calcHp += (int)(Random.Range(1f, (int)BattleParameter.ClassParameter.hpGrowthRate + 1f) + Mathf.Sqrt(BattleParameter.VitHosei * 10) - 10);
        }
        calcHp = Mathf.Min(calcHp, 999);

        // The reroll can only raise MaxHP. If it beats the current maximum, the damage taken is
        // kept, so 40 of 50 with a new 60 becomes 50 of 60. Otherwise MaxHP and HP each rise by 1.
        // A maximum already at 999 stays there.
        if (BattleParameter.MaxHP >= 999)
        {
            BattleParameter.MaxHP = 999;
        }
        else if (BattleParameter.MaxHP < calcHp)
        {
            int hpMinus = BattleParameter.MaxHP - BattleParameter.HP;
            BattleParameter.MaxHP = calcHp;
            BattleParameter.HP = BattleParameter.MaxHP - hpMinus;
        }
        else
        {
            BattleParameter.MaxHP++;
            BattleParameter.HP++;
        }

        // Each attribute grows by 1 when its class check allows it and it sits below newLevel +
        // 24, a ceiling capped at 99. At level 5 the ceiling is 29.
        int max = Mathf.Min(newLevel + 24, 99);
        if (BattleParameter.str < max && BattleParameter.ClassParameter.IsGrowingStr()) BattleParameter.str++;
        if (BattleParameter.vit < max && BattleParameter.ClassParameter.IsGrowingVit()) BattleParameter.vit++;
        if (BattleParameter.agi < max && BattleParameter.ClassParameter.IsGrowingAgi()) BattleParameter.agi++;
        if (BattleParameter.iq < max && BattleParameter.ClassParameter.IsGrowingIq()) BattleParameter.iq++;
        if (BattleParameter.pie < max && BattleParameter.ClassParameter.IsGrowingPie()) BattleParameter.pie++;
        if (BattleParameter.luc < max && BattleParameter.ClassParameter.IsGrowingLuc()) BattleParameter.luc++;

        bool isNewSkill = false;
        Skill learnSkill = null;
        // The class skill for exactly this level is learned if it is new. If it is in the mage,
        // priest or hero list, the first spell of its group of three (index * 3) is also granted,
        // and that spell counts toward the limit of three spells per level.
        if (BattleParameter.ClassParameter.SkillList.Count > newLevel && BattleParameter.ClassParameter.SkillList[newLevel] != null)
        {
            learnSkill = BattleParameter.ClassParameter.SkillList[newLevel];
            if (!BattleParameter.Skills.Contains(learnSkill))
            {
                isNewSkill = true;
                BattleParameter.Skills.Add(learnSkill);
            }
        }

        int learnNumber = 0;
        if (isNewSkill && learnSkill != null)
        {
            if (RPGSceneManager.SkillManager.MageMagicSkillList.Contains(learnSkill))
            {
                int index = RPGSceneManager.SkillManager.MageMagicSkillList.IndexOf(learnSkill);
                if (!BattleParameter.MageMagic[index * 3])
                {
                    BattleParameter.MageMagic[index * 3] = true;
                    learnNumber++;
                }
            }
            if (RPGSceneManager.SkillManager.PriestMagicSkillList.Contains(learnSkill))
            {
                int index = RPGSceneManager.SkillManager.PriestMagicSkillList.IndexOf(learnSkill);
                if (!BattleParameter.PriestMagic[index * 3])
                {
                    BattleParameter.PriestMagic[index * 3] = true;
                    learnNumber++;
                }
            }
            if (RPGSceneManager.SkillManager.HeroMagicSkillList.Contains(learnSkill))
            {
                int index = RPGSceneManager.SkillManager.HeroMagicSkillList.IndexOf(learnSkill);
                if (!BattleParameter.HeroMagic[index * 3])
                {
                    BattleParameter.HeroMagic[index * 3] = true;
                    learnNumber++;
                }
            }
        }

        // Spell flags come three per skill, so spell i belongs to skill i / 3. An unknown spell of
        // a known skill is learned when a roll of 0 to 19 falls below 2 + IqHosei - i - 5 × spells
        // learned so far, clamped to 0..19. At IqHosei 10, spell 4 with nothing learned yet has an
        // 8 in 20 chance. Learning stops at three spells across all three loops.
        for (int i = 0; i < RPGSceneManager.MagicManager.MageMagic.Length; i++)
        {
            if (learnNumber >= 3)
            {
                break;
            }
            if(BattleParameter.Skills.Contains(RPGSceneManager.SkillManager.MageMagicSkillList[i /3]) && !BattleParameter.MageMagic[i] &&
                Mathf.Clamp(2 + BattleParameter.IqHosei - i - learnNumber * 5, 0, 19) > UnityEngine.Random.Range(0, 20))
            {
                BattleParameter.MageMagic[i] = true;
                learnNumber++;
            }
        }

        // Priest spells use PieHosei in the same formula and share the running count with the mage
        // loop, so each earlier success lowers later odds by 5.
        for (int i = 0; i < RPGSceneManager.MagicManager.PriestMagic.Length; i++)
        {
            if (learnNumber >= 3)
            {
                break;
            }
            if (BattleParameter.Skills.Contains(RPGSceneManager.SkillManager.PriestMagicSkillList[i / 3]) && !BattleParameter.PriestMagic[i] &&
                Mathf.Clamp(2 + BattleParameter.PieHosei - i - learnNumber * 5, 0, 19) > UnityEngine.Random.Range(0, 20))
            {
                BattleParameter.PriestMagic[i] = true;
                learnNumber++;
            }
        }

        // Hero spells use the integer mean of IqHosei and PieHosei; with 9 and 12 that mean is 10.
        for (int i = 0; i < RPGSceneManager.MagicManager.HeroMagic.Length; i++)
        {
            if (learnNumber >= 3)
            {
                break;
            }
            if (BattleParameter.Skills.Contains(RPGSceneManager.SkillManager.HeroMagicSkillList[i / 3]) && !BattleParameter.HeroMagic[i] &&
                Mathf.Clamp(2 + (BattleParameter.IqHosei + BattleParameter.PieHosei) / 2 - i - learnNumber * 5, 0, 19) > UnityEngine.Random.Range(0, 20))
            {
                BattleParameter.HeroMagic[i] = true;
                learnNumber++;
            }
        }


        // MP slot i, while below 9, grows by 1 when the class raises MP for a school whose skill i
        // the member knows and MaxMP[i] + 2i < newLevel. The schools are tried in the order mage,
        // priest, hero, and only the first match is used. At MaxMP[1] = 3 the slot grows once
        // newLevel passes 5. Only the rise in MaxMPHosei is added to current MP, so MP already
        // spent stays spent.
        for (int i = 0; i < BattleParameter.MaxMP.Length; i++)
        {
            if (BattleParameter.MaxMP[i] < 9)
            {
                if (BattleParameter.ClassParameter.MpUpList.Contains(MagicClass.Mage) && BattleParameter.Skills.Contains(RPGSceneManager.SkillManager.MageMagicSkillList[i]))
                {
                    if (BattleParameter.MaxMP[i] + i * 2 < newLevel)
                    {
                        int hosei = BattleParameter.MaxMPHosei[i];
                        BattleParameter.MaxMP[i]++;
                        BattleParameter.MP[i] += BattleParameter.MaxMPHosei[i] - hosei;
                    }
                }
                else if (BattleParameter.ClassParameter.MpUpList.Contains(MagicClass.Priest) && BattleParameter.Skills.Contains(RPGSceneManager.SkillManager.PriestMagicSkillList[i]))
                {
                    if (BattleParameter.MaxMP[i] + i * 2 < newLevel)
                    {
                        int hosei = BattleParameter.MaxMPHosei[i];
                        BattleParameter.MaxMP[i]++;
                        BattleParameter.MP[i] += BattleParameter.MaxMPHosei[i] - hosei;
                    }
                }
                else if (BattleParameter.ClassParameter.MpUpList.Contains(MagicClass.Hero) && BattleParameter.Skills.Contains(RPGSceneManager.SkillManager.HeroMagicSkillList[i]))
                {
                    if (BattleParameter.MaxMP[i] + i * 2 < newLevel)
                    {
                        int hosei = BattleParameter.MaxMPHosei[i];
                        BattleParameter.MaxMP[i]++;
                        BattleParameter.MP[i] += BattleParameter.MaxMPHosei[i] - hosei;
                    }
                }
            }
        }

        // Any slot below 9 that falls short of MagicMasterNumAll(i) is then raised to that value,
        // and current MP rises by the same amount.
        for (int i = 0; i < BattleParameter.MaxMP.Length; i++)
        {
            if (BattleParameter.MaxMP[i] < 9 && BattleParameter.MaxMP[i] < BattleParameter.MagicMasterNumAll(i))
            {
                int plus = BattleParameter.MagicMasterNumAll(i) - BattleParameter.MaxMP[i];
                BattleParameter.MaxMP[i] += plus;
                BattleParameter.MP[i] += plus;
            }
        }
    }

    /// <summary>
    /// Gives the new value of attribute i: half the old value plus 5 but not above the old value,
    /// or the higher of the new class's and the race's starting value if that is larger. Old 30
    /// with starting values 8 and 10 gives 20; old 6 gives 10.
    /// </summary>
    public int ClassChangeParameter(ClassJob newClassJob, int i)
    {
        return Mathf.Max(
            Mathf.Min(BattleParameter.ParameterList[i] / 2 + 5, BattleParameter.ParameterList[i]),
            Mathf.Max(
                BattleParameter.InitParameterManager.ClassParameters[(int)newClassJob].InitParameter(i),
                BattleParameter.RaceParameter.InitParameter(i)));
    }

    /// <summary>
    /// Does nothing for the same class, or unless the member is in ふつう. The passed skill and every
    /// inheritable skill are saved in SkillsKeisho before Skills is cleared. Experience is then
    /// zeroed and ResetManager runs before the attributes are recomputed.
    /// </summary>
    public void ClassChange(ClassJob newClassJob, Skill keishoSkill)
    {
        if(BattleParameter.ClassJob == newClassJob)
        {
            return;
        }
        if(BattleParameter.Condition != Condition.ふつう)
        {
            return;
        }
        BattleParameter.ClassJob = newClassJob;

        BattleParameter.SkillsKeisho.Clear();
        if(keishoSkill != null)
        {
            BattleParameter.SkillsKeisho.Add(keishoSkill);
        }

        for (int i = 0; i < BattleParameter.Skills.Count; i++)
        {
            if (BattleParameter.Skills[i].IsInheritable)
            {
                BattleParameter.SkillsKeisho.Add(BattleParameter.Skills[i]);
            }
        }
        BattleParameter.Skills.Clear();

        BattleParameter.Exp = 0;
        BattleParameter.ResetManager();

        BattleParameter.str = ClassChangeParameter(newClassJob, 0);
        BattleParameter.vit = ClassChangeParameter(newClassJob, 1);
        BattleParameter.agi = ClassChangeParameter(newClassJob, 2);
        BattleParameter.iq = ClassChangeParameter(newClassJob, 3);
        BattleParameter.pie = ClassChangeParameter(newClassJob, 4);
        BattleParameter.luc = ClassChangeParameter(newClassJob, 5);

        for (int i = 0; i < BattleParameter.MaxMP.Length; i++)
        {
            // Each MP slot halves, rounding up, but not below MagicMasterNumAll(i), so 7 becomes
            // 4. MP then refills to MaxMPHosei.
            BattleParameter.MaxMP[i] = Mathf.Max((BattleParameter.MaxMP[i] + 1)/2, BattleParameter.MagicMasterNumAll(i));
            BattleParameter.MP[i] = BattleParameter.MaxMPHosei[i];
        }

        // The saved skills come back first, ahead of the new class's own skills, which
        // RefreshStatus adds next.
        for (int i = 0; i < BattleParameter.SkillsKeisho.Count; i++)
        {
            BattleParameter.Skills.Add(BattleParameter.SkillsKeisho[i]);
        }

        // RefreshStatus adds the class skills up to the current level and the class's starting
        // magic. RemoveEquip then returns every item that is not cursed, and clearing the image
        // cache makes the next read use the new class's look.
        RefreshStatus();
        RemoveEquip();

        playerImages = null;
    }

    /// <summary>
    /// Adds each class skill from index 0 to Level that is not yet known, so SkillList needs at
    /// least Level + 1 entries. Classes with starting magic then get the first spell of their
    /// school (けんじゃ the priest one), MaxMP[0] raised to at least 2 (1 for さむらい and パラディン), and
    /// MP[0] refilled to that value.
    /// </summary>
    public void RefreshStatus()
    {
        for (int i = 0; i <= BattleParameter.Level; i++)
        {
            if (BattleParameter.ClassParameter.SkillList[i] != null && !BattleParameter.Skills.Contains(BattleParameter.ClassParameter.SkillList[i]))
            {
                BattleParameter.Skills.Add(BattleParameter.ClassParameter.SkillList[i]);
            }
        }
        switch (BattleParameter.ClassJob)
        {
            default:
                break;
            case ClassJob.そうりょ:
                BattleParameter.PriestMagic[0] = true;
                BattleParameter.MaxMP[0] = Mathf.Max(2, BattleParameter.MaxMP[0]);
                BattleParameter.MP[0] = BattleParameter.MaxMP[0];
                break;
            case ClassJob.まじゅつし:
                BattleParameter.MageMagic[0] = true;
                BattleParameter.MaxMP[0] = Mathf.Max(2, BattleParameter.MaxMP[0]);
                BattleParameter.MP[0] = BattleParameter.MaxMP[0];
                break;
            case ClassJob.けんじゃ:
                BattleParameter.PriestMagic[0] = true;
                BattleParameter.MaxMP[0] = Mathf.Max(2, BattleParameter.MaxMP[0]);
                BattleParameter.MP[0] = BattleParameter.MaxMP[0];
                break;
            case ClassJob.さむらい:
                BattleParameter.MageMagic[0] = true;
                BattleParameter.MaxMP[0] = Mathf.Max(1, BattleParameter.MaxMP[0]);
                BattleParameter.MP[0] = BattleParameter.MaxMP[0];
                break;
            case ClassJob.パラディン:
                BattleParameter.PriestMagic[0] = true;
                BattleParameter.MaxMP[0] = Mathf.Max(1, BattleParameter.MaxMP[0]);
                BattleParameter.MP[0] = BattleParameter.MaxMP[0];
                break;
            case ClassJob.たんけんか:
            case ClassJob.にんじゃ:
                break;
        }
    }

    private void Start()
    {
        
    }

    private void Update()
    {
        
    }
}
