using System.Linq;
using UnityEngine;
using UnityEngine.InputSystem;
using Xunit;

/// <summary>
/// The menu framework's rules through the pages the start builds: the page stack, where Cancel
/// leads, what deciding each item kind does, the held-key repeat and the scrolling of long lists.
/// </summary>
public class MenuTests : GameTest
{
    [Fact]
    public void DecideOpensThePageOfTheItemAndCancelGoesBackThenCloses()
    {
        Keys("z");
        LoadMenu loadMenu = Find<LoadMenu>();
        MenuRoot first = loadMenu.FirstMenuRoot;
        Assert.Same(first, loadMenu.CurrentMenuObj);

        // With no save the cursor starts on the first slot; a tap wraps from the first row to the last.
        Keys("ww");
        Assert.Equal("おわる", first.CurrentItem.Text);
        Keys("s");
        Assert.Equal(0, first.Index);
        Keys("sssss");
        Assert.Equal("せってい", first.CurrentItem.Text);

        // Input is ignored while the menu is told to wait.
        loadMenu.IsEnableInput = false;
        Keys("z");
        Assert.Same(first, loadMenu.CurrentMenuObj);
        loadMenu.IsEnableInput = true;

        Keys("z");
        MenuRoot config = loadMenu.CurrentMenuObj;
        Assert.IsType<MenuRootConfig>(config);
        Assert.True(config.gameObject.activeSelf);
        Assert.Contains(Selected + "そうさガイド", Engine.ScreenText());
        Assert.DoesNotContain(Selected + "せってい", Engine.ScreenText());

        // Cancel closes the page and gives the cursor back to the one below.
        Keys("x");
        Assert.Same(first, loadMenu.CurrentMenuObj);
        Assert.False(config.gameObject.activeSelf);
        Assert.Contains(Selected + first.CurrentItem.Text, Engine.ScreenText());
        Assert.DoesNotContain(Selected + "そうさガイド", Engine.ScreenText());

        // Cancel on the first page closes the menu; OpenMenuCo returns and the scene opens it again.
        StandInKeyboard.Press("Cancel");
        Engine.Frame();
        Assert.False(loadMenu.gameObject.activeSelf);
        Assert.Null(loadMenu.CurrentMenuObj);
        Engine.Frames(2);
        Assert.Same(first, loadMenu.CurrentMenuObj);
    }

    [Fact]
    public void ItemKindsCallTheirEventsOpenTheirPageOrGoBack()
    {
        Keys("z");
        LoadMenu loadMenu = Find<LoadMenu>();
        MoveTo(loadMenu, "はじめから");

        // NextMenu opens the control type page; a held Decide decides once.
        StandInKeyboard.Hold("Decide");
        Engine.Frames(30);
        StandInKeyboard.Release("Decide");
        Engine.Frame();
        Assert.IsType<MenuNewGameConfig>(loadMenu.CurrentMenuObj);

        // EventAndNext calls LoadMenu.SetNewGameConfig and opens the difficulty page.
        Keys("sz");
        Assert.Equal(ControlDevice.Modern, Find<ConfigManager>().ControlDevice);
        Assert.StartsWith("なんいどを", loadMenu.TextMeshKeyIcon.text);
        MenuRoot easyMode = loadMenu.CurrentMenuObj;
        Assert.IsType<MenuNewGameEasyMode>(easyMode);

        // Event calls LoadMenu.SetEasyMode, which opens the letter sets once.
        Keys("sz");
        Assert.True(GameManager.IsEasyMode);
        Assert.IsType<TextTypeMenuRoot>(loadMenu.CurrentMenuObj);
        Keys("x");
        Assert.Same(easyMode, loadMenu.CurrentMenuObj);

        // The confirm page's back row goes back to the letters without starting the game.
        Keys("z");
        Keys("z");
        TextInputMenuRoot textInput = Find<TextInputMenuRoot>();
        Keys("z");
        PressUntil("s", () => textInput.Index == 50);
        Keys("z");
        MenuRoot confirm = loadMenu.CurrentMenuObj;
        Assert.Equal("この　なまえで　はじめる", confirm.CurrentItem.Text);
        Keys("sz");
        Assert.Same(textInput, loadMenu.CurrentMenuObj);
        Assert.False(confirm.gameObject.activeSelf);
        Assert.True(loadMenu.gameObject.activeSelf);
    }

    [Fact]
    public void PagesChooseWhereCancelLeads()
    {
        // Name entry: Cancel deletes the last letter, and with no letter left goes back two pages.
        TextInputMenuRoot textInput = OpenNameEntry();
        LoadMenu loadMenu = Find<LoadMenu>();
        Keys("z");
        Keys("dz");
        Assert.Equal("あい", textInput.CharaName);
        Keys("x");
        Assert.Equal("あ", textInput.CharaName);
        Keys("x");
        Assert.Same(textInput, loadMenu.CurrentMenuObj);
        Keys("x");
        Assert.IsType<MenuNewGameEasyMode>(loadMenu.CurrentMenuObj);

        // The town menu does not close on Cancel.
        Keys("zzz");
        PressUntil("s", () => textInput.Index == 50);
        Keys("zz");
        TownMenu townMenu = Find<TownMenu>();
        Keys("x");
        Assert.Same(townMenu.FirstMenuRoot, townMenu.CurrentMenuObj);
        Assert.True(townMenu.gameObject.activeSelf);

        // The temple's cure page goes back to the top of the menu at once: here after curing the
        // poisoned main character.
        Find<BattleManager>().Party[0].BattleParameter.Condition = Condition.どく;
        Temple temple = Find<Temple>();
        Choose(townMenu, "イムテきょうかい");
        Choose(temple, "どくを　なおす");
        MenuRoot who = temple.CurrentMenuObj;
        Keys("z");
        MenuRoot confirm = temple.CurrentMenuObj;
        Keys("z");
        Keys("z");
        Assert.IsType<CureMenuRoot>(temple.CurrentMenuObj);
        MenuRoot cure = temple.CurrentMenuObj;
        Keys("x");
        Assert.Same(temple.FirstMenuRoot, temple.CurrentMenuObj);
        Assert.False(who.gameObject.activeSelf);
        Assert.False(confirm.gameObject.activeSelf);
        Assert.False(cure.gameObject.activeSelf);
    }

    [Fact]
    public void HeldDirectionRepeatsAfterCursorSpeedFrameAndStopsAtTheEnd()
    {
        MainMenu mainMenu = OpenMainMenuConfig("カーソルそくど");
        MenuRoot config = mainMenu.CurrentMenuObj;

        // The config sets the speed from 3 to 7 while the menu is open: the menu reads it again,
        // and speed 7 repeats after 18 frames: the first frame moves, the 19th moves again.
        Keys("dddd");
        Assert.Equal(7, GameManager.CursorSpeed);
        StandInKeyboard.Hold("Move", Vector2.down);
        Engine.Frames(18);
        Assert.Equal(5, config.Index);
        Engine.Frame();
        Assert.Equal(6, config.Index);
        Assert.True(mainMenu.IsLongTap);
        // While held the cursor stays on the last row instead of wrapping.
        Engine.Frames(10);
        Assert.Equal(7, config.Index);
        StandInKeyboard.Release("Move");
        Engine.Frame();
        Keys("s");
        Assert.Equal(0, config.Index);
    }

    [Fact]
    public void LongListScrollsAndWrapsWithItsScrollBar()
    {
        // The library's monster list, three rows at a time, listing the monsters not met yet.
        NewGame("あ");
        Library library = Find<Library>();
        int last = Find<MonsterIndex>().EnemyList.Count - 3;
        MonsterIndexMenuRoot index = Find<MonsterIndexMenuRoot>();
        ScrollBar bar = index.GetComponentsInChildren<ScrollBar>(true)[0];
        Transform knob = bar.GetComponentsInChildren<Transform>(true).First(t => t.name == "Knob");
        Choose(Find<TownMenu>(), "としょかん");
        Assert.Equal("ビリジア「しらべものですかっ？」", library.Message.text);

        Keys("z");
        Assert.Equal("ビリジア「どのモンスターを　しらべるの？」", library.Message.text);
        Assert.True(bar.gameObject.activeSelf);
        Assert.Equal(3f / (last + 3), knob.localScale.y, 3);

        // Down on the last row scrolls one row and keeps the cursor there.
        Keys("sss");
        Assert.Equal(2, index.Index);
        Assert.Equal(1, index.Scroll);
        Assert.Equal(new[] { "０２:？？？", "０３:？？？", Selected + "０４:？？？" },
            System.Array.ConvertAll(index.MenuItems, item => item.TextObj.text.Replace("<color=#FFFFFF>", "")));
        Assert.Equal(-1f / (last + 3), knob.localPosition.y, 3);

        // At the end a tap wraps to the top of the list, and Up there wraps to the end.
        PressUntil("s", () => index.Scroll == last);
        Keys("s");
        Assert.Equal(0, index.Scroll);
        Assert.Equal(0, index.Index);
        Keys("w");
        Assert.Equal(last, index.Scroll);
        Assert.Equal(2, index.Index);
        Assert.Equal(-last / (last + 3f), knob.localPosition.y, 3);

        // Leaving the list gives the library's greeting again.
        Keys("x");
        Assert.Same(library.FirstMenuRoot, library.CurrentMenuObj);
        Assert.Equal("ビリジア「しらべものですかっ？」", library.Message.text);
    }
}
