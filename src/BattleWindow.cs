/*
 * Battle command menu built on Menu. Each confirmed choice is written into
 * BattleSystem.TempInputCommand, chosen by the name of the MenuRoot it came from; the menu then
 * advances, closes, or signals cancellation. InputEnter and the HoldKey coroutine share two flags.
 * Holding Decide for 0.4 s switches to a mode where every InputEnter call confirms at once. Init
 * and InputCancel clear that mode.
 */
using System.Collections;
using UnityEngine;

public class BattleWindow : Menu
{
    /// <summary>
    /// isHoldKey turns true after Decide has been held 0.4 s; isInHoldCo stops a second HoldKey
    /// coroutine from starting while one is running.
    /// </summary>
    private bool isHoldKey = false;
    private bool isInHoldCo = false;

    public void Init()
    {
        isHoldKey = false;
        isInHoldCo = false;
    }
    public override void Open()
    {
        base.Open();
        countV = 0;
        countH = 0;
        countS = 0;
    }

    protected override IEnumerator InputEnter(MenuRoot current, bool isForce = false)
    {
        // In hold mode a confirm happens on every call, with one frame between, so keeping Decide
        // down steps through selections quickly.
        if (isHoldKey)
        {
            yield return Decide(current);
            yield return null;
            yield break;
        }

        if (playerInput.currentActionMap["Decide"].triggered)
        {
            yield return Decide(current);
        }
        if (!isInHoldCo) StartCoroutine(HoldKey());

        // Blocks until release or 0.4 s, so a single press is not read as several confirms before
        // hold mode takes over.
        float time = 0;
        while (true)
        {
            if (time >= 0.4 || !playerInput.currentActionMap["Decide"].IsPressed()) break;
            time += Time.deltaTime;
            yield return null;
        }
    }
    private IEnumerator HoldKey()
    {
        isInHoldCo = true;
        float time = 0;
        while (playerInput.currentActionMap["Decide"].IsPressed())
        {
            time += Time.deltaTime;
            yield return null;

            if (time >= 0.4 && !isHoldKey)
            {
                isHoldKey = true;
            }
        }

        // Releasing the key ends hold mode and lets a new HoldKey start.
        isHoldKey = false;
        isInHoldCo = false;
    }

    protected override IEnumerator InputCancel(MenuRoot current)
    {
        isHoldKey = false;
        isInHoldCo = false;
        yield return base.InputCancel(current);
    }

    protected override IEnumerator DecideNext(MenuRoot current)
    {
        BattleSystem battleSystem = RPGSceneManager.BattleSystem;
        // The switch depends on GameObject names in the scene, so renaming a MenuRoot there
        // silently skips its assignment.
        switch (current.gameObject.name)
        {
            case "SelectedCommand":
                battleSystem.TempInputCommand.SelectedCommand = (SelectedCommand)current.Index;
                break;
            case "Target":
                battleSystem.TempInputCommand.Target = current.Index;
                battleSystem.TempInputCommand.TargetEnemy = current.Index;
                break;
            case "TargetPlayer":
                // Converts the visible index, which skips empty slots, into a Party array slot.
                // For Party [A, null, C] and Index 1, C is matched at i=2, so index is 2. An Index
                // past the last filled slot leaves index at 0.
                int index = 0;
                int targetNum = current.Index;
                for(int i = 0; i < RPGSceneManager.BattleManager.Party.Length; i ++)
                {
                    if(RPGSceneManager.BattleManager.Party[i] != null)
                    {
                        if(targetNum == 0)
                        {
                            index = i;
                            break;
                        }
                        targetNum --;
                    }
                }
                battleSystem.TempInputCommand.Target = index;
                battleSystem.TempInputCommand.TargetParty = index;
                break;
            case "MagicClass":
                battleSystem.TempInputCommand.MagicClass = (MagicClass)current.Index;
                break;
            case "Number":
                battleSystem.TempInputCommand.Number = current.Index;
                break;
            case "ItemList":
                // Matches by display name, so the earliest held item with that name is chosen when
                // names repeat.
                for(int i = 0; i < RPGSceneManager.BattleManager.Items.Count; i ++)
                {
                    if(RPGSceneManager.BattleManager.Items[i].NameItem == current.MenuItems[current.Index].content)
                    {
                        battleSystem.TempInputCommand.Item = RPGSceneManager.BattleManager.Items[i];
                        break;
                    }
                }
                break;
            default:
                break;
        }

        // A choice with no follow-up menu ends input; otherwise the next menu opens only while
        // NowInput is still true.
        if (current.CurrentItem.MoveTargetObj == null)
        {
            current.StartAnime("Hidden");
            RPGSceneManager.BattleSystem.NowInput = false;
        }
        else
        {
            if (battleSystem.NowInput)
            {
                yield return base.DecideNext(current);
            }
        }
        
        yield return null;
    }

    protected override void Cancel(MenuRoot current)
    {
        BattleSystem battleSystem = RPGSceneManager.BattleSystem;
        current.StartAnime("Hidden");
        current.ColorOff();
        current.close();
        // After popping, focus returns to the previous menu; an empty stack means the player
        // backed out of the first menu.
        _menuRootStack.Pop();
        if(_menuRootStack.Count > 0)
        {
            ChangeMenuItem(_menuRootStack.Peek());
            return;
        }

        // ***メニューがなくなったとき***
        battleSystem.CancelInput = true;
        battleSystem.NowInput = false;
    }
}
