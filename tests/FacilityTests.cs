/*
 * Starts a game with NewGame and sets money, items, flags or roster members straight on the
 * scene's components. It then drives the town menus with Choose, MoveTo and Keys and checks the
 * menu page, the message text and the party's data. The menu position is read through Page, the
 * GameObject name of the current menu, and error rows through CurrentItem.Text. BattleManager
 * holds both the party slots and the roster of members outside them, PlayableChara. Recruit adds
 * to the roster only, and the tests that move members between the two start from there. OpenGuild,
 * OpenShop and OpenTemple each begin with their own NewGame, so each test calls at most one of
 * them.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The town's facilities through the start's scene: the guild gate and its four jobs, the shop,
/// the temple and the library, with the errors each checks.
/// </summary>
public class FacilityTests : GameTest
{
    /// <summary>
    /// Despite its name this is the BattleManager: its Party member is the slot array, and
    /// PlayableChara is the roster outside the party.
    /// </summary>
    BattleManager Party => Find<BattleManager>();

    /// <summary>
    /// Read afresh on each use, so it reflects the screen after the latest keys.
    /// </summary>
    string Screen => Engine.ScreenText();

    // A level 1 Elf mage from the preset, in the roster.
    BattlePlayer Recruit(string name)
    {
        // Instantiate makes a separate copy of the preset under BattleManager's transform, so each
        // call gives a distinct member. That member joins only the roster, not a party slot.
        BattlePlayer member = Object.Instantiate(Find<PresetCharacters>().SecondCharacter, Party.transform);
        member.CharaName = name;
        Party.PlayableChara.Add(member);
        return member;
    }

    // A new game whose guild is already open, then the guild's menu.
    CharaMake OpenGuild()
    {
        NewGame("あ");
        // Setting the flag before choosing the guild skips the welcome scene that needs the brave
        // item, so CharaMake opens straight on its first page.
        Find<RPGSceneManager>().EventFlag.IsOpenGuild = true;
        Choose(Find<TownMenu>(), "ぼうけんしゃギルド");
        return Find<CharaMake>();
    }

    static string Page(Menu menu)
    {
        // Examples are FirstMenuGroup, Point, Class and NowParty, the names the tests compare.
        return menu.CurrentMenuObj.gameObject.name;
    }

    [Fact]
    public void GuildOpensOnceTheBraveItemIsShown()
    {
        NewGame("あ");
        RPGSceneManager rpg = Find<RPGSceneManager>();
        TownMenu townMenu = Find<TownMenu>();
        Choose(townMenu, "ぼうけんしゃギルド");
        // Without the flag or the item, the guild only shows a not-ready message. z returns to the
        // town menu, and the flag stays false.
        Assert.Contains("じゅんびちゅう", Screen);
        Keys("z");
        Assert.True(townMenu.gameObject.activeSelf);
        Assert.False(rpg.EventFlag.IsOpenGuild);

        // With the item the welcome scene plays (Cancel acts as Decide there), then the guild.
        Party.Items.Add(GameData.BraveItem);
        Choose(townMenu, "ぼうけんしゃギルド");
        Assert.Contains("ゆうしゃのあかし！", Screen);
        Keys("x");
        CharaMake charaMake = Find<CharaMake>();
        Assert.Equal("FirstMenuGroup", Page(charaMake));
        Assert.Equal("レーシア「きょうは　なんのよう？」", charaMake.Message);
        Choose(charaMake, "ギルドを　でる");
        Assert.True(rpg.EventFlag.IsOpenGuild);

        // With the item gone the guild still opens, so the flag alone keeps it open.
        Party.Items.Clear();
        Choose(townMenu, "ぼうけんしゃギルド");
        Assert.True(charaMake.gameObject.activeSelf);
    }

    [Fact]
    public void CharacterMadeWithRaceNamePointsAndClassJoinsTheRoster()
    {
        CharaMake charaMake = OpenGuild();
        Choose(charaMake, "キャラクターを　つくる");
        int bonus = charaMake.BonusPoint;
        // The rolled bonus lies between 5 and 10 and is kept to check the finished stats.
        Assert.InRange(bonus, 5, 10);
        // The race decides two pages at once: the letter set and the name entry.
        Choose(charaMake, "Elf");
        Assert.Equal("Hiragana", Page(charaMake));
        TextInputMenuRoot name = (TextInputMenuRoot)charaMake.CurrentMenuObj;
        // d moves one letter right of the first and z enters it, giving the name い. s then runs
        // the cursor to index 50, where z finishes the name.
        Keys("dz");
        PressUntil("s", () => name.Index == 50);
        Keys("z");
        Assert.Equal("Point", Page(charaMake));

        MoveTo(charaMake, "かしこさ");
        // Every point goes to かしこさ: with a bonus of 7, iq ends at 10 + 7 = 17, while str stays at
        // 6.
        PressUntil("d", () => charaMake.BonusPoint == 0);
        Keys("z");
        Assert.Equal("Class", Page(charaMake));
        Choose(charaMake, "まじゅつし");
        Assert.Equal("このキャラクターを　さくせいしてよろしいですか？", charaMake.Message);
        Choose(charaMake, "はい");
        Assert.Equal("レーシア「いさんね　ギルドに　とうろくしといたから」", charaMake.Message);

        BattlePlayer made = Assert.Single(Party.PlayableChara);
        Assert.Equal("い", made.CharaName);
        Assert.Equal(Race.Elf, made.BattleParameter.Race);
        Assert.Equal(ClassJob.まじゅつし, made.BattleParameter.ClassJob);
        Assert.Equal(10 + bonus, made.BattleParameter.iq);
        Assert.Equal(6, made.BattleParameter.str);
        // A new character starts with HP at its maximum.
        Assert.Equal(made.BattleParameter.MaxHP, made.BattleParameter.HP);
        // x from the registered message goes back to the guild's first page.
        Keys("x");
        Assert.Equal("FirstMenuGroup", Page(charaMake));
    }

    [Fact]
    public void BonusPointsStayAboveTheRaceAndAllMustBeSpentForAClassThatFitsAndNoMakesNobody()
    {
        CharaMake charaMake = OpenGuild();
        Choose(charaMake, "キャラクターを　つくる");
        int bonus = charaMake.BonusPoint;
        Choose(charaMake, "Human");
        TextInputMenuRoot name = (TextInputMenuRoot)charaMake.CurrentMenuObj;
        Keys("z");
        PressUntil("s", () => name.Index == 50);
        Keys("z");
        // The character being made is held in newBattlePlayer, so stat changes are read there
        // before it joins anyone.
        BattleParameterBase data = charaMake.newBattlePlayer.BattleParameter;

        // Left never takes a stat below the race's; points left lead to the error row.
        Keys("a");
        Assert.Equal(8, data.str);
        // Each d spends one point: two presses raise str from 8 to 10 and leave bonus - 2.
        Keys("d");
        Keys("d");
        Assert.Equal(10, data.str);
        Assert.Equal(bonus - 2, charaMake.BonusPoint);
        // z with points left shows the error row instead of the class page, and the next z closes
        // it.
        Keys("z");
        Assert.Equal("ボーナスポイントを　すべてふりわけてください", charaMake.CurrentMenuObj.CurrentItem.Text);
        Keys("z");
        // The first Cancel gives every point back, the second leaves.
        Keys("x");
        Assert.Equal(8, data.str);
        Assert.Equal(bonus, charaMake.BonusPoint);

        // A class whose stats are not met is refused, with no Look page.
        PressUntil("d", () => charaMake.BonusPoint == 0);
        Keys("z");
        MoveTo(charaMake, "ゆうしゃ");
        // v on a class whose stats are not met stays on the Class page; z then shows the shortfall
        // error.
        Keys("v");
        Assert.Equal("Class", Page(charaMake));
        Keys("z");
        Assert.Equal("ステータスが　たりない！", charaMake.CurrentMenuObj.CurrentItem.Text);
        Keys("z");
        MoveTo(charaMake, "せんし", "w");
        // The warrior's stats are met, so v opens its ClassStatus page listing its skills.
        Keys("v");
        Assert.Equal("ClassStatus", Page(charaMake));
        Assert.Contains("Lv5:★れんぞくこうげき", Screen);

        // No at the confirm goes back to the top and makes nobody.
        Keys("x");
        // x leaves the status page, and z takes the warrior to the confirm page.
        Keys("z");
        Assert.Equal("ConfirmCharaMake", Page(charaMake));
        Choose(charaMake, "いいえ");
        Assert.Equal("FirstMenuGroup", Page(charaMake));
        Assert.Empty(Party.PlayableChara);
        // Unity's == also treats a destroyed object as null, so this holds whether the unfinished
        // character was cleared or destroyed.
        Assert.True(charaMake.newBattlePlayer == null);
    }

    [Fact]
    public void FullRosterRefusesANewCharacter()
    {
        CharaMake charaMake = OpenGuild();
        // x leaves the guild for the town menu so it can be entered again once the roster is
        // filled.
        Keys("x");
        BattlePlayer main = Party.Party[0];
        // 254 roster entries, all the same main character, are enough for making to be refused at
        // once with the error page.
        Party.PlayableChara.AddRange(Enumerable.Repeat(main, 254));
        Choose(Find<TownMenu>(), "ぼうけんしゃギルド");
        Choose(charaMake, "キャラクターを　つくる");
        Assert.Equal("ErrorMessage", Page(charaMake));
        Assert.Equal("これいじょう　なかまは　とうろくできない！", charaMake.CurrentMenuObj.CurrentItem.Text);
    }

    [Fact]
    public void PartyTakesAndGivesBackMembersButKeepsTheMainCharacter()
    {
        CharaMake charaMake = OpenGuild();
        BattlePlayer second = Recruit("い");
        // An equipped weapon lets the unequip row be checked: the weapon comes off and goes into
        // the party's items.
        second.BattleParameter.AttackWeapon = GameData.Weapons[4];
        Choose(charaMake, "パーティーを　くむ");
        Keys("z");
        Choose(charaMake, "そうびを　はずす");
        Assert.Null(second.BattleParameter.AttackWeapon);
        Assert.Contains(GameData.Weapons[4], Party.Items);
        Choose(charaMake, "パーティーに　くわえる");
        // Joining moves the member from the roster into slot 1, leaving the roster empty.
        Assert.Same(second, Party.Party[1]);
        Assert.Empty(Party.PlayableChara);

        // Left shows the party: the main character stays, another member goes back to the roster.
        Keys("a");
        Assert.Equal("NowParty", Page(charaMake));
        // The first row is the main character, who is refused.
        Keys("zz");
        Assert.Equal("あは　パーティーから　はずせない！", charaMake.CurrentMenuObj.CurrentItem.Text);
        Keys("z");
        Keys("x");
        MoveTo(charaMake, "い");
        Keys("z");
        Choose(charaMake, "パーティーから　はずす");
        // Leaving clears slot 1 to null and puts the member back at roster index 0.
        Assert.Null(Party.Party[1]);
        Assert.Same(second, Party.PlayableChara[0]);

        // The last one fighting can't leave; an empty slot only sounds.
        Keys("w");
        Keys("zz");
        Assert.Equal("たたかえる　メンバーが　いなくなります", charaMake.CurrentMenuObj.CurrentItem.Text);
        Keys("z");
        Keys("x");
        // s moves to the now empty slot, and z there stays on NowParty.
        Keys("s");
        Keys("z");
        Assert.Equal("NowParty", Page(charaMake));
        // Cancel leaves both lists.
        Keys("x");
        Assert.Equal("FirstMenuGroup", Page(charaMake));
    }

    [Fact]
    public void FullPartyTakesNoMore()
    {
        CharaMake charaMake = OpenGuild();
        // Slots 1 to 4 are filled by recruits. Recruit also puts each of them in the roster, so
        // the roster is cleared and one more member is recruited to be offered.
        for (int i = 1; i < 5; i++)
        {
            Party.Party[i] = Recruit("メ" + i);
        }
        Party.PlayableChara.Clear();
        Recruit("い");
        Choose(charaMake, "パーティーを　くむ");
        Keys("zz");
        // Choosing that member meets the full-party error, and the roster still holds only them.
        Assert.Equal("パーティーが　いっぱいだ！", charaMake.CurrentMenuObj.CurrentItem.Text);
        Assert.Single(Party.PlayableChara);
    }

    [Fact]
    public void ClassChangeStartsAgainAtLevelOneWithTheChosenAndInheritedSkills()
    {
        CharaMake charaMake = OpenGuild();
        BattlePlayer second = Recruit("い");
        // One skill to choose (its spell) and one kept by itself (★).
        Skill kept = second.BattleParameter.Skills[0], inherited = GameData.Skills["upStr"];
        second.BattleParameter.Skills.Add(inherited);
        Choose(charaMake, "てんしょくする");
        // The main character is refused.
        Keys("z");
        Assert.Equal("あは　てんしょくできない！", charaMake.CurrentMenuObj.CurrentItem.Text);
        Keys("z");
        MoveTo(charaMake, "い");
        Keys("z");
        Assert.Equal("SelectClassChange", Page(charaMake));
        // Choosing そうりょ and confirming leads to picking the skill to carry over.
        Choose(charaMake, "そうりょ");
        Assert.Equal("ConfirmClassChange", Page(charaMake));
        Choose(charaMake, "はい");
        Assert.Equal("SelectKeishoSkill", Page(charaMake));
        // The kept skill is listed with the Selected marker. upStr is left off this page and shown
        // on the next one.
        Assert.Contains(Selected + kept.SkillName, Screen);
        Assert.DoesNotContain(inherited.SkillName, Screen);
        Keys("z");
        Assert.Equal("KeishoSkill", Page(charaMake));
        Assert.Contains(inherited.SkillName, Screen);
        Keys("z");
        Assert.Equal("StatusMenuClassChange", Page(charaMake));
        Assert.Equal(ClassJob.そうりょ, second.BattleParameter.ClassJob);
        // After the change the class is そうりょ at level 1, and both skills remain.
        Assert.Equal(1, second.BattleParameter.Level);
        Assert.Contains(kept, second.BattleParameter.Skills);
        Assert.Contains(inherited, second.BattleParameter.Skills);
        Keys("x");
        Assert.Equal("FirstMenuGroup", Page(charaMake));
    }

    [Fact]
    public void FarewellDeletesAMemberButNotOneself()
    {
        CharaMake charaMake = OpenGuild();
        BattlePlayer second = Recruit("い");
        Choose(charaMake, "おわかれする");
        Keys("z");
        Assert.Equal("じぶんとは　おわかれできない！", charaMake.CurrentMenuObj.CurrentItem.Text);
        Keys("z");
        MoveTo(charaMake, "い");
        Keys("z");
        // The message names the chosen member, and two yes answers are needed before the deletion.
        Assert.Equal("レーシア「いさんと　おわかれするの？」", charaMake.Message);
        Choose(charaMake, "はい");
        Assert.Equal("ConfirmCharaDelete2", Page(charaMake));
        Choose(charaMake, "はい");
        Assert.Equal("いと　おわかれした…", charaMake.Message);
        Assert.Empty(Party.PlayableChara);
        // Unity's == is true for a destroyed object, which Assert.Null would not detect, so this
        // checks that the member's object is gone.
        Assert.True(second == null);
        Keys("x");
        Assert.Equal("FirstMenuGroup", Page(charaMake));
    }

    // A new game, money given, then the shop's list of this kind.
    Shop OpenShop(string row, int money)
    {
        NewGame("あ");
        Party.Money = money;
        Choose(Find<TownMenu>(), "アトカンしょうてん");
        Shop shop = Find<Shop>();
        // The row picks the list, such as buying items or buying weapons.
        Choose(shop, row);
        return shop;
    }

    [Fact]
    public void BuyingTakesMoneyAndStockAndSellingGivesThemBack()
    {
        Shop shop = OpenShop("どうぐを　かう", 1000);
        Item herb = GameData.NormalItems[0], water = GameData.NormalItems[5];
        MoveTo(shop, herb.NameItem);
        // z opens the purchase, d raises the count to 2, and z buys, so money drops by twice the
        // herb's price.
        Keys("z");
        Keys("d");
        Keys("z");
        Assert.Equal(1000 - 2 * herb.Money, Party.Money);
        Assert.Equal(2, Party.Items.Count(item => item == herb));
        // An item sold back earlier runs out.
        MoveTo(shop, water.NameItem);
        Keys("zz");
        // Buying one water takes its price and leaves one water in the stock.
        Assert.Equal(1000 - 2 * herb.Money - water.Money, Party.Money);
        Assert.Equal(1, shop.ShopItemsStock.Count(item => item == water));

        Keys("x");
        Choose(shop, "うる");
        MoveTo(shop, water.NameItem);
        Keys("zz");
        // Selling water pays its MoneySell and puts it back in the stock, now two. The herb sold
        // next leaves one herb carried and no herb in the stock.
        Assert.Equal(1000 - 2 * herb.Money - water.Money + water.MoneySell, Party.Money);
        Assert.Equal(2, shop.ShopItemsStock.Count(item => item == water));
        Assert.DoesNotContain(water, Party.Items);
        MoveTo(shop, herb.NameItem);
        Keys("zz");
        Assert.Equal(1, Party.Items.Count(item => item == herb));
        Assert.DoesNotContain(herb, shop.ShopItemsStock);
    }

    [Fact]
    public void ShopRefusesWhatCannotBePaidOrCarried()
    {
        Shop shop = OpenShop("どうぐを　かう", 30);
        Item herb = GameData.NormalItems[0];
        MoveTo(shop, GameData.NormalItems[2].NameItem);
        Keys("z");
        // NormalItems[2] costs more than the 30 held, so the error row shows.
        Assert.Equal("おかねが　たりない！", shop.CurrentMenuObj.CurrentItem.Text);
        Keys("z");
        // With nine herbs carried, the herb is refused as well; the money and the nine items are
        // unchanged.
        Party.Items.AddRange(Enumerable.Repeat(herb, 9));
        MoveTo(shop, herb.NameItem, "w");
        Keys("z");
        Assert.Equal("やくそうは　これいじょう　もてない！", shop.CurrentMenuObj.CurrentItem.Text);
        Keys("z");
        Assert.Equal(30, Party.Money);
        Assert.Equal(9, Party.Items.Count);
    }

    [Fact]
    public void WeaponListMarksWhoGainsAndLookTogglesTheDescription()
    {
        Shop shop = OpenShop("ぶきを　かう", 100);
        // This is the first row's gain mark, found by the name spriteRenderers0 even when
        // inactive.
        SpriteRenderer mark = shop.CurrentMenuObj.GetComponentsInChildren<SpriteRenderer>(true).First(r => r.name == "spriteRenderers0");
        Weapon sword = GameData.Weapons[0];
        Assert.Equal(sword.NameItem, shop.CurrentMenuObj.CurrentItem.Text);
        // With no weapon equipped, the sword counts as a gain for member 0.
        Assert.Same(GameData.Blank("iconUp"), mark.sprite);
        Party.Party[0].BattleParameter.AttackWeapon = GameData.Weapons[1];
        // After Weapons[1] is equipped, moving away and back refreshes the row, which is now
        // marked as a loss.
        Keys("s");
        Keys("w");
        Assert.Same(GameData.Blank("iconDown"), mark.sprite);
        Assert.Contains(sword.DescriptionStatus, Screen);
        // v switches the panel from the stats text to the full description.
        Keys("v");
        Assert.Contains(sword.Description, Screen);
        // A katana is not for the warrior: no mark.
        MoveTo(shop, GameData.Weapons[3].NameItem);
        Assert.Null(mark.sprite);
    }

    // A new game with a second member in this condition, then the temple.
    Temple OpenTemple(Condition condition, int money, bool orb)
    {
        NewGame("あ");
        BattlePlayer second = Recruit("い");
        second.BattleParameter.Condition = condition;
        Party.Money = money;
        if (orb)
        {
            // The life orb is added only on request, so reviving can be tried with and without it.
            Party.Items.Add(GameData.LifeOrb);
        }
        Choose(Find<TownMenu>(), "イムテきょうかい");
        return Find<Temple>();
    }

    [Fact]
    public void RevivingTakesTheOrbAndLevelTimesAHundred()
    {
        Temple temple = OpenTemple(Condition.し, 150, true);
        BattlePlayer second = Party.PlayableChara[0];
        second.BattleParameter.HP = 0;
        Choose(temple, "いきかえらせる");
        Assert.Equal("サリア「どなたを　いきかえらせますか？」", temple.Message.text);
        // z picks the dead member, and the price shown is 100 for level 1.
        Keys("z");
        Assert.Equal("サリア「いさんを　いきらえらせるには　１００Ｇと\r\nいのちのたまを　いただきます」", temple.Message.text);
        Keys("z");
        // Accepting leaves 150 - 100 = 50, uses up the orb, and brings the member back to ふつう at
        // full HP.
        Keys("z");
        Assert.Equal("サリア「いさんは　げんきになりました」", temple.Message.text);
        Assert.Equal(Condition.ふつう, second.BattleParameter.Condition);
        Assert.Equal(second.BattleParameter.MaxHP, second.BattleParameter.HP);
        Assert.Equal(50, Party.Money);
        Assert.DoesNotContain(GameData.LifeOrb, Party.Items);
        // Back to the list, where nobody is dead any more.
        Keys("z");
        Assert.Equal("TempleReborn", Page(temple));
        Assert.Equal("もどる", temple.CurrentMenuObj.CurrentItem.Text);
    }

    [Fact]
    public void TempleCuresNothingWithoutTheOrbOrTheMoney()
    {
        Temple temple = OpenTemple(Condition.し, 1000, false);
        BattlePlayer second = Party.PlayableChara[0];
        Choose(temple, "いきかえらせる");
        // Picking the member and accepting meets the missing-orb message; the condition and the
        // money stay.
        Keys("zz");
        Assert.StartsWith("サリア「すみません…　いのちのたまが", temple.Message.text);
        Assert.Equal(Condition.し, second.BattleParameter.Condition);
        Assert.Equal(1000, Party.Money);

        // Poison costs 50.
        Keys("z");
        Keys("x");
        second.BattleParameter.Condition = Condition.どく;
        Party.Money = 49;
        // Called because the condition and money were changed after the temple had opened, before
        // its poison row is chosen.
        temple.UpdateStatus();
        Choose(temple, "どくを　なおす");
        Keys("z");
        Assert.Contains("５０Ｇ", temple.Message.text);
        // 49 is one short of the 50 asked, so the cure is refused and nothing changes.
        Keys("z");
        Assert.Equal("サリア「すみません…　おかねがないひとは　たすけられないんです…」", temple.Message.text);
        Assert.Equal(Condition.どく, second.BattleParameter.Condition);
        Assert.Equal(49, Party.Money);
    }

    [Fact]
    public void CurseCostsTheCursedItemsSellPriceAndAHundred()
    {
        Temple temple = OpenTemple(Condition.のろい, 1000, false);
        BattlePlayer second = Party.PlayableChara[0];
        // Cursed with no cursed equipment (a curse cast on the member): 100 alone.
        Choose(temple, "のろいを　とく");
        Keys("z");
        // With no equipment cursed, the price asked is 100 alone.
        Assert.Contains("１００Ｇを", temple.Message.text);
        Keys("x");

        Weapon knife = GameData.Weapons[7];
        second.BattleParameter.AttackWeapon = knife;
        // With the knife equipped and marked as the cursed kind, three z presses pay its MoneySell
        // plus 100. They also lift the curse and reset CursedItem to ItemKind.Item.
        second.BattleParameter.CursedItem = ItemKind.Weapon;
        Choose(temple, "のろいを　とく");
        Keys("z");
        Keys("z");
        Keys("z");
        Assert.Equal(1000 - knife.MoneySell - 100, Party.Money);
        Assert.Equal(Condition.ふつう, second.BattleParameter.Condition);
        Assert.Equal(ItemKind.Item, second.BattleParameter.CursedItem);
    }

    [Fact]
    public void LibraryNamesSeenMonstersAndShowsInspectedOnesInFull()
    {
        NewGame("あ");
        MonsterIndex monsters = Find<MonsterIndex>();
        Enemy bat = GameData.Enemies[1], goblin = GameData.Enemies[2];
        // Registered without the flag, the bat is only seen; registered with true, the goblin
        // counts as inspected.
        monsters.RegisterIndex(bat);
        monsters.RegisterIndex(goblin, true);
        Choose(Find<TownMenu>(), "としょかん");
        Library library = Find<Library>();
        Choose(library, "モンスターずかん");
        MenuRoot index = library.CurrentMenuObj;
        // The colour tag is stripped before comparing. Entry 01 was never registered, so it shows
        // ？？？ and carries the cursor's Selected marker.
        Assert.Equal(new[] { Selected + "０１:？？？", "０２:" + bat.Name, "０３:" + goblin.Name },
            System.Array.ConvertAll(index.MenuItems, item => item.TextObj.text.Replace("<color=#FFFFFF>", "")));
        Assert.Contains("ＨＰ　：？？？", Screen);

        // Seen only: name and level, no type nor treasure.
        Keys("s");
        Assert.Contains(bat.Name, Screen);
        Assert.Contains("ENEMY_TYPE：？？？", Screen);
        Assert.DoesNotContain(bat.DropItemList[0].NameItem, Screen);
        // The inspected goblin shows its type and its first drop, followed by 12G.
        Keys("s");
        Assert.Contains("ENEMY_TYPE：" + goblin.Data.EnemyType, Screen);
        Assert.Contains(goblin.DropItemList[0].NameItem + "\r\n１２Ｇ", Screen);
    }
}
