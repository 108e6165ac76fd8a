using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.Rendering;
using Xunit;

/// <summary>
/// The menu framework as the screens use it: the page stack, where Cancel leads, what deciding
/// each item kind does, the held-key repeat and the scrolling of long lists, driven by the
/// stand-in keyboard through the frame loop.
/// </summary>
public class MenuTests : IDisposable
{
    const string Selected = "<color=#F3BF3F>";
    readonly TextWriter standardError = Console.Error;
    // The stand-in logs here, as Unity's console would, the exceptions thrown in Start/Update/coroutines.
    readonly StringWriter errors = new StringWriter();
    readonly RPGSceneManager manager;

    public MenuTests()
    {
        Engine.Reset();
        Console.SetError(errors);
        new GameObject("AudioSE", typeof(AudioSource));
        // The scene manager stays asleep so its game loop does not start; menus read its input.
        manager = Inactive("RPGScene").AddComponent<RPGSceneManager>();
        Set(manager, "playerInput", new GameObject("Input").AddComponent<PlayerInput>());
        GameManager.CursorSpeed = 7;
    }

    public void Dispose()
    {
        Console.SetError(standardError);
        GameManager.CursorSpeed = 3;
        Engine.Reset();
    }

    [Fact]
    public void DecideOpensThePageOfTheItemAndCancelGoesBackThenCloses()
    {
        Menu menu = NewMenu<Menu>("Menu");
        MenuRoot first = menu.FirstMenuRoot;
        MenuRoot second = Page<MenuRoot>(menu, "Second");
        Row(first, "A", MenuItem.Kind.NextMenu, second);
        Row(first, "B");
        Row(second, "C");

        IEnumerator open = menu.OpenMenuCo();
        Assert.True(open.MoveNext());
        Assert.Same(first, menu.CurrentMenuObj);
        Assert.Equal(Selected + "A\n<color=#FFFFFF>B", Engine.ScreenText());

        // A tap wraps the cursor from the last row to the first.
        Key("Move", Vector2.down);
        Key("Move", Vector2.down);
        Assert.Equal(0, first.Index);

        // Input is ignored while the menu is told to wait.
        menu.IsEnableInput = false;
        Key("Decide");
        Assert.Same(first, menu.CurrentMenuObj);
        menu.IsEnableInput = true;

        Key("Decide");
        Assert.Same(second, menu.CurrentMenuObj);
        Assert.True(second.gameObject.activeSelf);
        Assert.Equal("<color=#FFFFFF>A\n<color=#FFFFFF>B\n" + Selected + "C", Engine.ScreenText());

        // Cancel closes the page and gives the cursor back to the one below.
        Key("Cancel");
        Assert.Same(first, menu.CurrentMenuObj);
        Assert.False(second.gameObject.activeSelf);
        Assert.Equal(Selected + "A\n<color=#FFFFFF>B", Engine.ScreenText());
        Assert.True(open.MoveNext());

        // Cancel on the first page closes the menu, and OpenMenuCo returns.
        Key("Cancel");
        Assert.False(menu.gameObject.activeSelf);
        Assert.Null(menu.CurrentMenuObj);
        Assert.False(open.MoveNext());
        Assert.DoesNotContain("Exception", errors.ToString());
    }

    [Fact]
    public void ItemKindsCallTheirEventsOpenTheirPageOrGoBack()
    {
        Menu menu = NewMenu<Menu>("Menu");
        MenuRoot first = menu.FirstMenuRoot;
        MenuRoot second = Page<MenuRoot>(menu, "Second");
        List<string> calls = new List<string>();
        Row(first, "Event", MenuItem.Kind.Event, second).Callbacks.AddListener(() => calls.Add("Event"));
        Row(first, "EventAndNext", MenuItem.Kind.EventAndNext, second).Callbacks.AddListener(() => calls.Add("EventAndNext"));
        Row(second, "もどる", MenuItem.Kind.BackMenu);
        menu.Open();
        Engine.Frame();

        // Event calls the listeners and stays; a held Decide decides once.
        StandInKeyboard.Hold("Decide");
        Engine.Frames(30);
        StandInKeyboard.Release("Decide");
        Engine.Frame();
        Assert.Equal(new[] { "Event" }, calls);
        Assert.Same(first, menu.CurrentMenuObj);

        Key("Move", Vector2.down);
        Key("Decide");
        Assert.Equal(new[] { "Event", "EventAndNext" }, calls);
        Assert.Same(second, menu.CurrentMenuObj);

        // The back row goes back without calling anything.
        Key("Decide");
        Assert.Same(first, menu.CurrentMenuObj);
        Assert.Equal(2, calls.Count);
        Assert.True(menu.gameObject.activeSelf);
        Assert.DoesNotContain("Exception", errors.ToString());
    }

    [Fact]
    public void PagesChooseWhereCancelLeads()
    {
        // The temple's cure list goes back to the top of the menu at once.
        Menu temple = NewMenu<Menu>("Temple");
        MenuRoot middle = Page<MenuRoot>(temple, "Middle");
        CureMenuRoot cure = Page<CureMenuRoot>(temple, "Cure");
        Row(temple.FirstMenuRoot, "Cure", MenuItem.Kind.NextMenu, middle);
        Row(middle, "Who", MenuItem.Kind.NextMenu, cure);
        Row(cure, "Member");
        temple.Open();
        Key("Decide");
        Key("Decide");
        Assert.Same(cure, temple.CurrentMenuObj);
        Key("Cancel");
        Assert.Same(temple.FirstMenuRoot, temple.CurrentMenuObj);
        Assert.False(middle.gameObject.activeSelf);
        Assert.False(cure.gameObject.activeSelf);
        temple.Close();

        // Name entry: Cancel deletes the last letter, and with no letter left goes back two pages.
        Menu guild = NewMenu<Menu>("Guild");
        TextTypeMenuRoot letterSets = Page<TextTypeMenuRoot>(guild, "Hiragana");
        TextInputMenuRoot input = Page<TextInputMenuRoot>(guild, "Input");
        input.gameObject.AddComponent<SortingGroup>();
        input.InputText.Add("あい");
        TextMeshProUGUI nameText = new GameObject("Name").AddComponent<TextMeshProUGUI>();
        Set(input, "nameText", nameText);
        Row(guild.FirstMenuRoot, "Make", MenuItem.Kind.NextMenu, letterSets);
        Row(letterSets, "あ", MenuItem.Kind.NextMenu, input);
        Row(input, "");
        Row(input, "");
        Row(input, "おわり");
        guild.Open();
        Key("Decide");
        Key("Decide");
        Key("Move", Vector2.down);
        Key("Decide");
        Assert.Equal("い", input.CharaName);
        Key("Cancel");
        Assert.Equal("", input.CharaName);
        Assert.Same(input, guild.CurrentMenuObj);
        Key("Cancel");
        Assert.Same(guild.FirstMenuRoot, guild.CurrentMenuObj);

        // The town menu does not close on Cancel.
        TownMenu town = NewMenu<TownMenu>("Town");
        Row(town.FirstMenuRoot, "Shop");
        town.Open();
        Key("Cancel");
        Assert.Same(town.FirstMenuRoot, town.CurrentMenuObj);
        Assert.True(town.gameObject.activeSelf);
        Assert.DoesNotContain("Exception", errors.ToString());
    }

    [Fact]
    public void HeldDirectionRepeatsAfterCursorSpeedFrameAndStopsAtTheEnd()
    {
        Menu menu = NewMenu<Menu>("Menu");
        MenuRoot first = menu.FirstMenuRoot;
        Row(first, "A");
        Row(first, "B");
        Row(first, "C");
        menu.Open();

        // Speed 7 repeats after 18 frames: the first frame moves, the 19th moves again.
        StandInKeyboard.Hold("Move", Vector2.down);
        Engine.Frames(18);
        Assert.Equal(1, first.Index);
        Engine.Frame();
        Assert.Equal(2, first.Index);
        Assert.True(menu.IsLongTap);
        // While held the cursor stays on the last row instead of wrapping.
        Engine.Frames(10);
        Assert.Equal(2, first.Index);
        StandInKeyboard.Release("Move");
        Engine.Frame();
        Key("Move", Vector2.down);
        Assert.Equal(0, first.Index);

        // A slower speed set by the config is read again by SetParameter.
        GameManager.CursorSpeed = 1;
        menu.SetParameter();
        StandInKeyboard.Hold("Move", Vector2.down);
        Engine.Frames(40);
        Assert.Equal(1, first.Index);
        Assert.False(menu.IsLongTap);
        Assert.DoesNotContain("Exception", errors.ToString());
    }

    [Fact]
    public void LongListScrollsAndWrapsWithItsScrollBar()
    {
        Library library = NewMenu<Library>("Library");
        library.Message = KeyIcon("Message");
        MonsterIndexMenuRoot index = Page<MonsterIndexMenuRoot>(library, "MonsterIndex");
        MonsterIndex monsters = new GameObject("Monsters").AddComponent<MonsterIndex>();
        // Six entries not met yet, shown three at a time.
        monsters.EnemyList.AddRange(new Enemy[6]);
        Set(index, "Library", library);
        Set(index, "MonsterIndex", monsters);
        Set(index, "MonsterIndexPage", Inactive("Page").AddComponent<MonsterIndexPage>());
        ScrollBar bar = new GameObject("Bar").AddComponent<ScrollBar>();
        Transform knob = new GameObject("Knob").transform;
        knob.SetParent(bar.transform);
        Set(bar, "knob", knob);
        Set(index, "scrollBar", bar);
        Row(library.FirstMenuRoot, "ずかん", MenuItem.Kind.NextMenu, index);
        for (int i = 0; i < 3; i++)
        {
            Row(index, "");
        }
        library.Open();
        Assert.Equal("ビリジア「しらべものですかっ？」", library.Message.text);

        Key("Decide");
        Assert.Equal("ビリジア「どのモンスターを　しらべるの？」", library.Message.text);
        Assert.True(bar.gameObject.activeSelf);
        Assert.Equal(0.5f, knob.localScale.y, 3);

        // Down on the last row scrolls one row and keeps the cursor there.
        Key("Move", Vector2.down);
        Key("Move", Vector2.down);
        Key("Move", Vector2.down);
        Assert.Equal(2, index.Index);
        Assert.Equal(1, index.Scroll);
        Assert.Equal(new[] { "０２:？？？", "０３:？？？", Selected + "０４:？？？" }, Texts(index));
        Assert.Equal(-1f / 6, knob.localPosition.y, 3);

        // At the end a tap wraps to the top of the list, and Up there wraps to the end.
        Key("Move", Vector2.down);
        Key("Move", Vector2.down);
        Assert.Equal(3, index.Scroll);
        Key("Move", Vector2.down);
        Assert.Equal(0, index.Scroll);
        Assert.Equal(0, index.Index);
        Key("Move", Vector2.up);
        Assert.Equal(3, index.Scroll);
        Assert.Equal(2, index.Index);
        Assert.Equal(-0.5f, knob.localPosition.y, 3);

        // Leaving the list gives the library's greeting again.
        Key("Cancel");
        Assert.Same(library.FirstMenuRoot, library.CurrentMenuObj);
        Assert.Equal("ビリジア「しらべものですかっ？」", library.Message.text);
        Assert.DoesNotContain("Exception", errors.ToString());
    }

    // One tap of the key: pressed for a frame, then released for a frame.
    static void Key(string action, Vector2 value = default)
    {
        StandInKeyboard.Press(action, value);
        Engine.Frames(2);
    }

    T NewMenu<T>(string name) where T : Menu
    {
        T menu = Inactive(name).AddComponent<T>();
        menu.RPGSceneManager = manager;
        menu.FirstMenuRoot = Page<MenuRoot>(menu, "FirstMenuGroup");
        return menu;
    }

    static T Page<T>(Menu menu, string name) where T : MenuRoot
    {
        GameObject page = Inactive(name);
        page.transform.SetParent(menu.transform);
        return page.AddComponent<T>();
    }

    static MenuItem Row(MenuRoot page, string text, MenuItem.Kind kind = MenuItem.Kind.NextMenu, MenuRoot target = null)
    {
        GameObject row = new GameObject(text);
        row.transform.SetParent(page.transform);
        MenuItem item = row.AddComponent<MenuItem>();
        item.TextObj = row.AddComponent<TextMeshProUGUI>();
        item.Text = text;
        item.CurrentKind = kind;
        item.MoveTargetObj = target;
        return item;
    }

    static TextMeshKeyIcon KeyIcon(string name)
    {
        TextMeshKeyIcon keyIcon = Inactive(name).AddComponent<TextMeshKeyIcon>();
        Set(keyIcon, "textHide", new GameObject("TextHide").AddComponent<TextMeshProUGUI>());
        Set(keyIcon, "textOpen", new GameObject("TextOpen").AddComponent<TextMeshProUGUI>());
        keyIcon.gameObject.SetActive(true);
        return keyIcon;
    }

    static string[] Texts(MenuRoot page)
    {
        return Array.ConvertAll(page.MenuItems, item => item.TextObj.text.Replace("<color=#FFFFFF>", ""));
    }

    static GameObject Inactive(string name)
    {
        GameObject gameObject = new GameObject(name);
        gameObject.SetActive(false);
        return gameObject;
    }

    static void Set(object target, string field, object value)
    {
        for (Type type = target.GetType(); type != null; type = type.BaseType)
        {
            FieldInfo info = type.GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
            if (info != null)
            {
                info.SetValue(target, value);
                return;
            }
        }
        throw new MissingFieldException(target.GetType().Name, field);
    }
}
