/*
 * Builds the town's four facility menus under the root transform r and stores them on rpg.Town.
 * Each facility is a Menu whose FirstMenuGroup page leads on to further pages through rows of kind
 * NextMenu, EventAndNext, Event or BackMenu. The helpers at the top make the repeated pieces:
 * error pages, player rows, scroll bars and one-line menus. The Build methods link pages to each
 * other and to their controller objects through Set and the MoveTarget fields. The guild's four
 * jobs share one error page, its row and one class status page, all made inside the CharaMake
 * menu, while their controllers sit beside CharaMake under the same parent. The library's monster
 * page is also handed to rpg, so the same object can be reached outside the library.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using static SceneKit;

/// <summary>
/// The town's facilities: the guild (gate, character making, party, class change, farewell), the
/// shop, the temple and the library, their pages named as the menus dispatch on them.
/// </summary>
public static partial class Scenes
{
    /// <summary>
    /// Each Build call adds its facility under r and returns it, so it can be stored on the town.
    /// </summary>
    static partial void BuildFacilities(Transform r, RPGSceneManager rpg)
    {
        Town town = rpg.Town;
        town.Guild = BuildGuild(r, rpg);
        town.Shop = BuildShop(r);
        town.Temple = BuildTemple(r);
        town.Library = BuildLibrary(r, rpg);
    }

    // A page of one row that says what went wrong and goes back.
    static MenuItem ErrorPage(Menu menu, string name, out MenuRoot page)
    {
        // The page's single row starts with empty text and is a BackMenu row. It is returned so
        // the guild and temple lists can keep it as their errorItem; the shop drops it.
        page = Page<MenuRoot>(menu, name);
        return Row(page, "", MenuItem.Kind.BackMenu);
    }

    // Rows that show party members (the lists fill them in).
    static void PlayerRows(MenuRoot page, int count, params UnityAction[] callbacks)
    {
        // Every callback is added to every row. So with five rows and one callback, that listener
        // is attached five times; with no callbacks, the rows get none.
        for (int i = 0; i < count; i++)
        {
            MenuItemPlayer item = Add<MenuItemPlayer>("Item", page.transform);
            // Each row gets its own text component and a child label named Level, linked to the
            // row as levelTextGUI.
            item.TextObj = item.gameObject.AddComponent<TextMeshProUGUI>();
            Set(item, "levelTextGUI", Label(item.transform, "Level"));
            foreach (UnityAction callback in callbacks)
            {
                item.Callbacks.AddListener(callback);
            }
        }
    }

    // The scroll bar of a list page; its knob is one unit long.
    static void ScrollBarOf(MenuRoot page)
    {
        // The bar is a child of the page and Knob is a child of the bar; the page keeps the bar as
        // scrollBar.
        ScrollBar bar = Add<ScrollBar>("ScrollBar", page.transform);
        Set(bar, "knob", Obj("Knob", bar.transform).transform);
        Set(page, "scrollBar", bar);
    }

    // A facility's menu and its first page.
    static T Facility<T>(Transform r, string name, out MenuRoot first) where T : Menu
    {
        // The menu is added directly under r, and its FirstMenuGroup page is set as FirstMenuRoot.
        T menu = Add<T>(name, r);
        first = Page<MenuRoot>(menu, "FirstMenuGroup");
        menu.FirstMenuRoot = first;
        return menu;
    }

    // A menu that shows one line and closes on Decide.
    static T LineMenu<T>(Transform r, string name, string line) where T : Menu
    {
        T menu = Facility<T>(r, name, out MenuRoot first);
        Row(first, line, MenuItem.Kind.BackMenu);
        return menu;
    }

    /// <summary>
    /// The guild: its gate menus and the guild menu with its four jobs.
    /// </summary>
    static Guild BuildGuild(Transform r, RPGSceneManager rpg)
    {
        // The two gate menus are built as siblings of the guild under r, not inside it; the guild
        // only holds references to them.
        Guild guild = Add<Guild>("Guild", r);
        Set(guild, "MenuIsNotOpen", LineMenu<Menu>(r, "MenuIsNotOpen", "レーシア「ごめんね　ギルドは　まだ　じゅんびちゅうなの」"));
        Set(guild, "MenuBrave", LineMenu<MenuBrave>(r, "MenuBrave", "レーシア「ゆうしゃのあかし！　ようこそ　ぼうけんしゃギルドへ！」"));

        // CharaMake is the guild menu itself: its first page carries the five guild rows, and
        // every page of the four jobs is made inside it.
        CharaMake charaMake = Facility<CharaMake>(r, "CharaMake", out MenuRoot first);
        guild.CharaMake = charaMake;
        Set(charaMake, "message", KeyIcon(charaMake.transform, "Message"));
        Set(charaMake, "bonusText", Label(charaMake.transform, "BonusText"));
        // One error page and its row serve all four jobs. The row goes to the party, class change
        // and farewell lists as errorItem.
        MenuItem error = ErrorPage(charaMake, "ErrorMessage", out MenuRoot errorPage);
        Set(charaMake, "errorMenuRoot", errorPage);

        // This class status page is shared by character making and class change. It holds six icon
        // renderers and a back row.
        ClassStatusMenuRoot classStatus = Page<ClassStatusMenuRoot>(charaMake, "ClassStatus");
        var icons = new List<SpriteRenderer>();
        for (int i = 0; i < 6; i++)
        {
            icons.Add(Add<SpriteRenderer>("Icon" + i, classStatus.transform));
        }
        Set(classStatus, "icons", icons);
        Row(classStatus, "もどる", MenuItem.Kind.BackMenu);

        // The race page is built before the first page's rows so it can be the target of the make
        // row, which CharaMake also keeps as menuItemMakeCharacter.
        MenuRoot race = BuildCharaMake(charaMake, classStatus, errorPage);
        Set(charaMake, "MakeCharacterMenuRoot", race);
        Set(charaMake, "menuItemMakeCharacter", Row(first, "キャラクターを　つくる", MenuItem.Kind.NextMenu, race));
        Row(first, "パーティーを　くむ", MenuItem.Kind.NextMenu, BuildPartyMake(charaMake, errorPage, error));
        Row(first, "てんしょくする", MenuItem.Kind.NextMenu, BuildClassChange(charaMake, classStatus, errorPage, error));
        Row(first, "おわかれする", MenuItem.Kind.NextMenu, BuildDeleteCharacter(charaMake, errorPage, error));
        Row(first, "ギルドを　でる", MenuItem.Kind.BackMenu);
        return guild;
    }

    /// <summary>
    /// Making a character: race, name, bonus points, class, confirm, the result.
    /// </summary>
    static MenuRoot BuildCharaMake(CharaMake charaMake, ClassStatusMenuRoot classStatus, MenuRoot errorPage)
    {
        // The stats shown beside the race and point pages, str to luc.
        GameObject param = Obj("CharaMakeParam", charaMake.transform);
        // Six value items sit under the param object, which starts inactive. The race page and the
        // point page both list it in activeTogather.
        CharaMakeParam charaMakeParam = param.AddComponent<CharaMakeParam>();
        for (int i = 0; i < 6; i++)
        {
            MenuItem value = Add<MenuItem>("Value" + i, param.transform);
            value.TextObj = value.gameObject.AddComponent<TextMeshProUGUI>();
        }
        param.SetActive(false);

        CharaRaceMenuRoot race = Page<CharaRaceMenuRoot>(charaMake, "Race");
        Set(race, "CharaMake", charaMake);
        Set(race, "CharaMakeParam", charaMakeParam);
        Set(race, "activeTogather", new List<GameObject> { param });
        TextTypeMenuRoot textType = Page<TextTypeMenuRoot>(charaMake, "TextType");
        // There is one row per Race value, in enum order, and every row leads to the same
        // text-type page.
        foreach (Race value in Enum.GetValues(typeof(Race)))
        {
            Row(race, value.ToString(), MenuItem.Kind.NextMenu, textType);
        }

        BonusPointMenuRoot point = Page<BonusPointMenuRoot>(charaMake, "Point");
        // NameEntry is given the text-type page with the point page passed in; the object it
        // returns is renamed Hiragana.
        NameEntry(charaMake, textType, point).gameObject.name = "Hiragana";
        Set(point, "CharaMakeParam", charaMakeParam);
        Set(point, "activeTogather", new List<GameObject> { param });
        // MoveTarget and MoveTargetError are set on both the point page and the class page: point
        // goes to class or to the error page, and class goes to confirm or to the error page.
        point.MoveTargetError = errorPage;
        // The six descriptions are in the same order as the six stat rows below, so description i
        // belongs to row i.
        point.pointDescription.AddRange(new[]
        {
            "ちから：ぶきの　こうげきりょくが　あがる", "みのまもり：ＨＰが　ふえやすく　なる", "すばやさ：さきに　こうどう　できる",
            "かしこさ：まほうの　ちからが　あがる", "しんこう：きせきの　ちからが　あがる", "うんのよさ：いろいろな　ことが　うまくいく",
        });
        foreach (string stat in new[] { "ちから", "みのまもり", "すばやさ", "かしこさ", "しんこう", "うんのよさ" })
        {
            Row(point, stat, MenuItem.Kind.NextMenu);
        }

        // The class page is linked to CharaMake, to the point page and to the shared class status
        // page.
        CharaClassMenuRoot classPage = Page<CharaClassMenuRoot>(charaMake, "Class");
        Set(charaMake, "CharaClassMenuRoot", classPage);
        Set(point, "CharaClassMenuRoot", classPage);
        Set(classPage, "ClassStatusMenuRoot", classStatus);
        point.MoveTarget = classPage;
        classPage.MoveTargetError = errorPage;
        ClassRows(classPage);

        // The confirm page is made first, but its yes row needs the result page, so the confirm
        // rows are added only once the result page exists.
        MenuRoot confirm = Page<ConfirmCharaMake>(charaMake, "ConfirmCharaMake");
        classPage.MoveTarget = confirm;
        MenuRoot result = Page<MenuRoot>(charaMake, "StatusMenuCharaMake");
        Set(charaMake, "statusMenu", Add<StatusMenu>("StatusMenu", result.transform));
        Row(result, "OK", MenuItem.Kind.Event, null, charaMake.ConfirmCharaMake);
        // Yes runs GenerateCharacter and CharaMakeSE and moves on to the result page. No is a
        // plain Event row that runs CancelCharaMake and has no next page.
        Row(confirm, "はい", MenuItem.Kind.EventAndNext, result, charaMake.GenerateCharacter, charaMake.CharaMakeSE);
        Row(confirm, "いいえ", MenuItem.Kind.Event, null, charaMake.CancelCharaMake);
        // The race page is the entry page of character making.
        return race;
    }

    // One row per class: row i is ClassJob i + 1.
    static void ClassRows(ClassJobMenuRoot page)
    {
        // The loop starts at 1, so enum value 0 gets no row. With values 0 to 6, it makes six rows
        // for values 1 to 6, and row 0 is value 1. The cast assumes the values run unbroken from 0
        // to Length - 1.
        for (int i = 1; i < Enum.GetValues(typeof(ClassJob)).Length; i++)
        {
            Row(page, ((ClassJob)i).ToString(), MenuItem.Kind.NextMenu);
        }
    }

    /// <summary>
    /// The party: the roster, the party itself (Left), and what to do with the chosen member.
    /// </summary>
    static MenuRoot BuildPartyMake(CharaMake charaMake, MenuRoot errorPage, MenuItem error)
    {
        // The controller is a sibling of CharaMake under the same parent, while its pages are made
        // inside CharaMake.
        PartyMake partyMake = Add<PartyMake>("PartyMake", charaMake.transform.parent);
        PartyMakeMenuRoot roster = Page<PartyMakeMenuRoot>(charaMake, "PartyMake");
        Set(partyMake, "statusMenuPreview", Add<StatusMenu>("StatusMenuPreview", roster.transform));
        // The roster gets eight rows without callbacks. The party page gets five rows, each
        // calling that page's SelectNull.
        PlayerRows(roster, 8);
        NowPartyCharaMake party = Page<NowPartyCharaMake>(charaMake, "NowParty");
        PlayerRows(party, 5, party.SelectNull);

        MenuRoot member = Page<MenuRoot>(charaMake, "PartyMember");
        Set(partyMake, "statusMenu", Add<StatusMenu>("StatusMenu", member.transform));
        // Adding a member to the party is an Event row whose target is the shared error page.
        Row(member, "パーティーに　くわえる", MenuItem.Kind.Event, errorPage, partyMake.ChangeParty);
        Row(member, "そうびを　はずす", MenuItem.Kind.Event, null, partyMake.RemoveEquip);
        Row(member, "もどる", MenuItem.Kind.BackMenu);

        Set(partyMake, "partyMakeMenuRoot", roster);
        Set(partyMake, "nowPartyCharaMake", party);
        // Both lists share the controller, the member page as NextMenu and the shared error row.
        foreach (MenuRoot page in new MenuRoot[] { roster, party })
        {
            Set(page, "partyMake", partyMake);
            Set(page, "NextMenu", member);
            Set(page, "errorItem", error);
        }
        // The roster keeps the party page as PartyMenu and is returned as the entry page of this
        // job.
        roster.PartyMenu = party;
        return roster;
    }

    /// <summary>
    /// Class change: who, which class, confirm, the skills kept, the result.
    /// </summary>
    static MenuRoot BuildClassChange(CharaMake charaMake, ClassStatusMenuRoot classStatus, MenuRoot errorPage, MenuItem error)
    {
        ClassChange classChange = Add<ClassChange>("ClassChange", charaMake.transform.parent);
        ClassChangeMenuRoot who = Page<ClassChangeMenuRoot>(charaMake, "ClassChange");
        // The preview StatusMenu sits on the who page, and the new-class label is a child of the
        // preview.
        StatusMenu preview = Add<StatusMenu>("StatusMenu", who.transform);
        Set(who, "statusMenu", preview);
        Set(who, "newClassParamText", Label(preview.transform, "NewClassParam"));
        PlayerRows(who, 8);

        SelectClassChangeMenuRoot select = Page<SelectClassChangeMenuRoot>(charaMake, "SelectClassChange");
        ClassRows(select);
        MenuRoot confirm = Page<MenuRoot>(charaMake, "ConfirmClassChange");
        SelectKeishoSkill selectSkill = Page<SelectKeishoSkill>(charaMake, "SelectKeishoSkill");
        KeishoSkill keisho = Page<KeishoSkill>(charaMake, "KeishoSkill");
        MenuRoot result = Page<MenuRoot>(charaMake, "StatusMenuClassChange");

        // The same ChangeClass handler is attached to three steps: yes on the confirm page, each
        // of the six skill rows, and next on the kept-skill page. The confirm row is also kept as
        // confirmItem.
        Set(classChange, "confirmItem", Row(confirm, "はい", MenuItem.Kind.NextMenu, selectSkill, classChange.ChangeClass));
        Row(confirm, "いいえ", MenuItem.Kind.BackMenu);
        for (int i = 0; i < 6; i++)
        {
            // Six empty rows each lead to the kept-skill page. Six labels for kept skill names
            // follow, linked as skillNames.
            Row(selectSkill, "", MenuItem.Kind.NextMenu, keisho, classChange.ChangeClass);
        }
        var skillNames = new List<TextMeshProUGUI>();
        for (int i = 0; i < 6; i++)
        {
            skillNames.Add(Label(keisho.transform, "SkillName" + i));
        }
        Set(keisho, "skillNames", skillNames);
        Row(keisho, "つぎへ", MenuItem.Kind.EventAndNext, result, classChange.ChangeClass);
        Set(classChange, "statusMenu", Add<StatusMenu>("StatusMenu", result.transform));
        // OK on the result page finishes through CharaMake, not through the ClassChange
        // controller.
        Row(result, "OK", MenuItem.Kind.Event, null, charaMake.ConfirmClassChange);

        Set(classChange, "selectKeishoSkill", selectSkill);
        Set(classChange, "KeishoSkill", keisho);
        Set(classChange, "statusMenuRoot", result);
        // These four pages hold the controller as classChange; the confirm and result pages do
        // not.
        foreach (MenuRoot page in new MenuRoot[] { selectSkill, keisho, who, select })
        {
            Set(page, "classChange", classChange);
        }
        // The who page names the class page twice, as classJobMenuRoot and as NextMenu, and the
        // class page points back to who.
        Set(who, "classJobMenuRoot", select);
        Set(who, "NextMenu", select);
        Set(who, "ErrorMenu", errorPage);
        Set(who, "errorItem", error);
        Set(select, "ClassStatusMenuRoot", classStatus);
        Set(select, "ClassChangeMenuRoot", who);
        // Choosing a class leads to the confirm page or to the shared error page.
        select.MoveTarget = confirm;
        select.MoveTargetError = errorPage;
        return who;
    }

    /// <summary>
    /// Farewell: who, two confirms (the second deletes), the goodbye.
    /// </summary>
    static MenuRoot BuildDeleteCharacter(CharaMake charaMake, MenuRoot errorPage, MenuItem error)
    {
        // The controller is known both to CharaMake and to the who page.
        DeleteCharacter deleteCharacter = Add<DeleteCharacter>("DeleteCharacter", charaMake.transform.parent);
        Set(charaMake, "DeleteCharacter", deleteCharacter);
        DeleteCharacterMenuRoot who = Page<DeleteCharacterMenuRoot>(charaMake, "DeleteCharacter");
        Set(who, "statusMenu", Add<StatusMenu>("StatusMenu", who.transform));
        Set(who, "DeleteCharacter", deleteCharacter);
        PlayerRows(who, 8);
        MenuRoot confirm1 = Page<MenuRoot>(charaMake, "ConfirmCharaDelete1");
        MenuRoot confirm2 = Page<MenuRoot>(charaMake, "ConfirmCharaDelete2");
        MenuRoot done = Page<MenuRoot>(charaMake, "ConfirmCharaDelete3");
        // Only the second confirm deletes: its yes runs Delete and moves on to the goodbye page.
        // No on either confirm goes back a page.
        Row(confirm1, "はい", MenuItem.Kind.NextMenu, confirm2);
        Row(confirm1, "いいえ", MenuItem.Kind.BackMenu);
        Row(confirm2, "はい", MenuItem.Kind.EventAndNext, done, deleteCharacter.Delete);
        Row(confirm2, "いいえ", MenuItem.Kind.BackMenu);
        // OK on the goodbye page finishes through CharaMake.ConfirmCharaDelete.
        Row(done, "OK", MenuItem.Kind.Event, null, charaMake.ConfirmCharaDelete);
        Set(who, "NextMenu", confirm1);
        Set(who, "ErrorMenu", errorPage);
        Set(who, "errorItem", error);
        return who;
    }

    /// <summary>
    /// The shop: buy weapons, protection or items from one list page, sell from another, the
    /// quantity page under both.
    /// </summary>
    static Shop BuildShop(Transform r)
    {
        Shop shop = Facility<Shop>(r, "Shop", out MenuRoot first);
        shop.Message = KeyIcon(shop.transform, "Message");
        Set(shop, "moneyText", Label(shop.transform, "Money"));
        // The error row returned here is not kept; only the page is linked, to the shop and to
        // both lists.
        ErrorPage(shop, "ErrorMessage", out MenuRoot errorPage);
        Set(shop, "errorMessage", errorPage);

        ShopItemNumberMenuRoot number = Page<ShopItemNumberMenuRoot>(shop, "ShopItemNumber");
        Set(number, "Shop", shop);
        // The quantity page has one row, an Event that runs the page's own DecideEvent.
        Row(number, "けってい", MenuItem.Kind.Event, null, number.DecideEvent);

        BuyMenuRoot buy = Page<BuyMenuRoot>(shop, "BuyMenu");
        SellMenuRoot sell = Page<SellMenuRoot>(shop, "SellMenu");
        // Buy and sell get the same setup: the shop, the quantity page, the error page, a scroll
        // bar and six rows. The rows are of type BuyMenuItem on the sell page too.
        foreach (ShopItemsMenuRoot list in new ShopItemsMenuRoot[] { buy, sell })
        {
            Set(list, "Shop", shop);
            Set(list, "numberMenuRoot", number);
            Set(list, "errorMessage", errorPage);
            // These are five slots each for player images and sprite renderers, and every slot
            // starts as null.
            Set(list, "playerImages", new BattlePlayerImage[5]);
            Set(list, "spriteRenderers", new SpriteRenderer[5]);
            ScrollBarOf(list);
            for (int i = 0; i < 6; i++)
            {
                Row<BuyMenuItem>(list, "", MenuItem.Kind.NextMenu);
            }
        }
        // The three buy rows share one buy page. Each runs its own Set method on that page and
        // then opens it.
        Row(first, "ぶきを　かう", MenuItem.Kind.EventAndNext, buy, buy.SetWeapon);
        Row(first, "ぼうぐを　かう", MenuItem.Kind.EventAndNext, buy, buy.SetProtection);
        Row(first, "どうぐを　かう", MenuItem.Kind.EventAndNext, buy, buy.SetNormalItem);
        Row(first, "うる", MenuItem.Kind.EventAndNext, sell, sell.SetSell);
        Row(first, "みせを　でる", MenuItem.Kind.BackMenu);
        return shop;
    }

    /// <summary>
    /// The temple: the kind of cure, who, the price, the chant.
    /// </summary>
    static Temple BuildTemple(Transform r)
    {
        Temple temple = Facility<Temple>(r, "Temple", out MenuRoot first);
        temple.Message = KeyIcon(temple.transform, "Message");
        Set(temple, "moneyText", Label(temple.transform, "Money"));
        Set(temple, "inochinoTamaText", Label(temple.transform, "InochinoTama"));

        // One who page serves all four cures. The first-page rows set the cure type on the temple
        // before opening it.
        TempleReborn who = Page<TempleReborn>(temple, "TempleReborn");
        Set(who, "Temple", temple);
        Set(who, "statusMenu", Add<StatusMenu>("StatusMenu", who.transform));
        PlayerRows(who, 8);
        ConfirmCureCondition confirm = Page<ConfirmCureCondition>(temple, "ConfirmCureCondition");
        confirm.Temple = temple;
        CureMenuRoot cure = Page<CureMenuRoot>(temple, "CureMenuRoot");
        cure.Temple = temple;
        // The cure page's back row is an Event that calls ReturnTempleMenu rather than a BackMenu
        // row.
        Row(cure, "もどる", MenuItem.Kind.Event, null, temple.ReturnTempleMenu);
        // Yes runs Temple.Cure and moves on to the cure page.
        Row(confirm, "はい", MenuItem.Kind.EventAndNext, cure, temple.Cure);
        Row(confirm, "いいえ", MenuItem.Kind.BackMenu);
        Set(who, "NextMenu", confirm);
        // ErrorPage assigns its out parameter inside this call, so errorPage is already set when
        // the next line links it as ErrorMenu.
        Set(who, "errorItem", ErrorPage(temple, "ErrorMessage", out MenuRoot errorPage));
        Set(who, "ErrorMenu", errorPage);

        Row(first, "いきかえらせる", MenuItem.Kind.EventAndNext, who, temple.SetTempleTypeDead);
        Row(first, "どくを　なおす", MenuItem.Kind.EventAndNext, who, temple.SetTempleTypePoisoned);
        Row(first, "せきかを　とく", MenuItem.Kind.EventAndNext, who, temple.SetTempleTypeStoned);
        Row(first, "のろいを　とく", MenuItem.Kind.EventAndNext, who, temple.SetTempleTypeCursed);
        Row(first, "きょうかいを　でる", MenuItem.Kind.BackMenu);
        return temple;
    }

    /// <summary>
    /// The library: the monster index, three rows at a time, and its page (the one the battle's
    /// inspect command shows too).
    /// </summary>
    static Library BuildLibrary(Transform r, RPGSceneManager rpg)
    {
        Library library = Facility<Library>(r, "Library", out MenuRoot first);
        library.Message = KeyIcon(library.transform, "Message");

        // The monster page is made under r, not inside the library, and handed to rpg so code
        // outside the library reaches the same object.
        MonsterIndexPage monsterPage = Add<MonsterIndexPage>("MonsterIndexPage", r);
        rpg.MonsterIndexPage = monsterPage;
        var treasureIcons = new List<SpriteRenderer>();
        // Eleven treasure icon renderers are made under the page and linked as treasureIcons.
        for (int i = 0; i < 11; i++)
        {
            treasureIcons.Add(Add<SpriteRenderer>("TreasureIcon" + i, monsterPage.transform));
        }
        Set(monsterPage, "treasureIcons", treasureIcons);

        MonsterIndexMenuRoot index = Page<MonsterIndexMenuRoot>(library, "MonsterIndex");
        Set(index, "Library", library);
        // The index takes rpg.MonsterIndex as it stands at the moment this runs.
        Set(index, "MonsterIndex", rpg.MonsterIndex);
        Set(index, "MonsterIndexPage", monsterPage);
        ScrollBarOf(index);
        for (int i = 0; i < 3; i++)
        {
            Row(index, "");
        }
        // The index page is reached by a NextMenu row, and leaving the library is the last row.
        Row(first, "モンスターずかん", MenuItem.Kind.NextMenu, index);
        Row(first, "としょかんを　でる", MenuItem.Kind.BackMenu);
        return library;
    }
}
