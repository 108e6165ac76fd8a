using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.InputSystem;

/// <summary>
/// One menu screen: a stack of MenuRoot pages. While open it reads the player's input once a frame
/// and hands it to the page on top of the stack.
/// </summary>
public class Menu : MonoBehaviour
{
    public RPGSceneManager RPGSceneManager;
    public MenuRoot FirstMenuRoot;

    protected PlayerInput playerInput => RPGSceneManager.PlayerInput;

    protected Stack<MenuRoot> _menuRootStack = new Stack<MenuRoot>();
    public MenuRoot CurrentMenuObj => _menuRootStack.Count > 0 ? _menuRootStack.Peek() : null;

    public bool IsEnableInput { get; set; } = true;

    // Frames the direction keys (vertical, horizontal) and L/R have been held; 0 when released.
    protected int countV;
    protected int countH;
    protected int countS;
    int cursorSpeedFrame;

    /// <summary>
    /// A direction held for cursorSpeedFrame frames repeats every frame, and the cursor then stops
    /// at the ends instead of wrapping.
    /// </summary>
    public bool IsLongTap => countV >= cursorSpeedFrame || countH >= cursorSpeedFrame;

    bool isOpen;
    // Counts the openings, so the input loop of an earlier opening ends.
    int openNumber;

    protected virtual void Awake()
    {
        foreach (MenuRoot menuRoot in GetComponentsInChildren<MenuRoot>(true))
        {
            SetMenuRoot(menuRoot);
        }
        SetParameter();
    }

    /// <summary>
    /// The pages take their parent and scene manager from the menu that shows them.
    /// </summary>
    void SetMenuRoot(MenuRoot menuRoot)
    {
        menuRoot.MenuParent = this;
        menuRoot.RPGSceneManager = RPGSceneManager;
    }

    /// <summary>
    /// Re-reads the cursor repeat delay after the config changes it.
    /// </summary>
    public void SetParameter()
    {
        cursorSpeedFrame = GameManager.CursorSpeedFrame;
    }

    /// <summary>
    /// Shows the menu on its first page and starts reading input; returns at once.
    /// </summary>
    public virtual void Open()
    {
        gameObject.SetActive(true);
        SetParameter();
        _menuRootStack.Clear();
        SetMenuRoot(FirstMenuRoot);
        FirstMenuRoot.IsActive = true;
        _menuRootStack.Push(FirstMenuRoot);
        ChangeMenuItem(FirstMenuRoot);
        isOpen = true;
        openNumber++;
        StartCoroutine(InputCo(openNumber));
    }

    /// <summary>
    /// Closes every open page and hides the menu.
    /// </summary>
    public void Close()
    {
        while (_menuRootStack.Count > 0)
        {
            _menuRootStack.Pop().close();
        }
        isOpen = false;
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Opens the menu and returns when it is closed.
    /// </summary>
    public virtual IEnumerator OpenMenuCo()
    {
        Open();
        while (isOpen)
        {
            yield return null;
        }
    }

    // The frame of opening is skipped, so the key that opened the menu does not act in it.
    IEnumerator InputCo(int number)
    {
        yield return null;
        while (isOpen && number == openNumber)
        {
            if (IsEnableInput && CurrentMenuObj != null)
            {
                yield return InputKey(CurrentMenuObj);
            }
            yield return null;
        }
    }

    /// <summary>
    /// One key a frame reaches the page, in this order: Decide, Cancel, Menu, Look, Up/Down,
    /// Right/Left, R/L. A held direction or L/R acts at once and again from cursorSpeedFrame on.
    /// </summary>
    IEnumerator InputKey(MenuRoot current)
    {
        InputActionMap actionMap = playerInput.currentActionMap;
        Vector2 move = actionMap[RPGSceneManager.INPUT_MOVE].ReadValue<Vector2>();
        bool isVertical = Mathf.Abs(move.y) > 0.5f;
        bool isHorizontal = Mathf.Abs(move.x) > 0.5f;
        bool isL = actionMap[RPGSceneManager.INPUT_LEFT].IsPressed();
        bool isR = actionMap[RPGSceneManager.INPUT_RIGHT].IsPressed();
        if (!isVertical) countV = 0;
        if (!isHorizontal) countH = 0;
        if (!isL && !isR) countS = 0;

        if (actionMap[RPGSceneManager.INPUT_DECIDE].IsPressed())
        {
            yield return InputEnter(current);
        }
        else if (actionMap[RPGSceneManager.INPUT_CANCEL].triggered)
        {
            yield return InputCancel(current);
        }
        else if (actionMap[RPGSceneManager.INPUT_MENU].triggered)
        {
            current.InputMenu();
        }
        else if (actionMap[RPGSceneManager.INPUT_LOOK].triggered)
        {
            current.InputLook();
        }
        else if (isVertical)
        {
            if (IsRepeat(countV))
            {
                if (move.y > 0) CursorUp(current);
                else CursorDown(current);
            }
            countV++;
        }
        else if (isHorizontal)
        {
            if (IsRepeat(countH))
            {
                yield return move.x > 0 ? InputRight(current) : InputLeft(current);
            }
            countH++;
        }
        else if (isL || isR)
        {
            if (IsRepeat(countS))
            {
                yield return isR ? InputRKey(current) : InputLKey(current);
            }
            countS++;
        }
    }

    bool IsRepeat(int count)
    {
        return count == 0 || count >= cursorSpeedFrame;
    }

    void CursorUp(MenuRoot current)
    {
        int column = current.column;
        int index = current.Index;
        if (index >= column)
        {
            current.Index = index - column;
        }
        else
        {
            // From the first row a tap wraps to the last row, which ScrollSet turns into one row
            // of scrolling up, or into a wrap to the end of the list when already at the top. A
            // held key only scrolls.
            if (!IsLongTap)
            {
                current.Index = (current.ActiveItemCount - 1) / column * column + index % column;
            }
            current.Scroll = current.Scroll - 1;
        }
        current.InputUp();
    }

    void CursorDown(MenuRoot current)
    {
        int column = current.column;
        int index = current.Index;
        if (index / column < (current.ActiveItemCount - 1) / column)
        {
            current.Index = index + column;
        }
        else
        {
            // The mirror of CursorUp: a tap wraps to the first row before scrolling down.
            if (!IsLongTap)
            {
                current.Index = index % column;
            }
            current.Scroll = current.Scroll + 1;
        }
        current.InputDown();
    }

    /// <summary>
    /// Decides the cursor item; a held key decides once, as it waits for the release unless a page
    /// forced the decide.
    /// </summary>
    protected virtual IEnumerator InputEnter(MenuRoot current, bool isForce = false)
    {
        yield return Decide(current);
        while (!isForce && playerInput.currentActionMap[RPGSceneManager.INPUT_DECIDE].IsPressed())
        {
            yield return null;
        }
    }

    /// <summary>
    /// The page reacts first, then the item does what its kind says.
    /// </summary>
    protected IEnumerator Decide(MenuRoot current)
    {
        current.DecideItem();
        MenuItem item = current.CurrentItem;
        switch (item.CurrentKind)
        {
            case MenuItem.Kind.NextMenu:
                yield return DecideNext(current);
                break;
            case MenuItem.Kind.BackMenu:
                Cancel(current);
                break;
            case MenuItem.Kind.Event:
                item.Callbacks?.Invoke();
                break;
            case MenuItem.Kind.EventAndNext:
                item.Callbacks?.Invoke();
                yield return DecideNext(current);
                break;
        }
    }

    /// <summary>
    /// Opens the page the cursor item leads to; an item without one does nothing.
    /// </summary>
    protected virtual IEnumerator DecideNext(MenuRoot current)
    {
        MenuRoot next = current.CurrentItem.MoveTargetObj;
        if (next != null)
        {
            DecideSE();
            NextMenuRoot(current, next);
        }
        yield break;
    }

    protected virtual IEnumerator InputCancel(MenuRoot current)
    {
        current.InputCancel();
        yield break;
    }

    /// <summary>
    /// On a grid the cursor moves along the row; a tap at its end wraps to its start.
    /// </summary>
    protected virtual IEnumerator InputRight(MenuRoot current)
    {
        int column = current.column;
        if (column > 1)
        {
            int index = current.Index;
            if (index % column < column - 1 && index + 1 < current.ActiveItemCount)
            {
                current.Index = index + 1;
            }
            else if (!IsLongTap)
            {
                current.Index = index - index % column;
            }
        }
        current.InputRight();
        yield break;
    }

    protected virtual IEnumerator InputLeft(MenuRoot current)
    {
        int column = current.column;
        if (column > 1)
        {
            int index = current.Index;
            if (index % column > 0)
            {
                current.Index = index - 1;
            }
            else if (!IsLongTap)
            {
                // The index setter clamps this to the last item on a short last row.
                current.Index = index + column - 1;
            }
        }
        current.InputLeft();
        yield break;
    }

    protected virtual IEnumerator InputLKey(MenuRoot current)
    {
        current.InputL();
        yield break;
    }

    protected virtual IEnumerator InputRKey(MenuRoot current)
    {
        current.InputR();
        yield break;
    }

    /// <summary>
    /// Decide as if the key were pressed, on the top page; pages call it to chain a decide.
    /// </summary>
    public void InputDecideKey()
    {
        StartCoroutine(InputEnter(CurrentMenuObj, true));
    }

    /// <summary>
    /// Cancel as if the key were pressed, on the top page.
    /// </summary>
    public void InputCancelKey()
    {
        StartCoroutine(InputCancel(CurrentMenuObj));
    }

    /// <summary>
    /// Pushes next over current: current dims, next becomes the page that takes input.
    /// </summary>
    public void NextMenuRoot(MenuRoot current, MenuRoot next)
    {
        SetMenuRoot(next);
        current.StartAnime("InActive");
        next.IsActive = true;
        _menuRootStack.Push(next);
        current.ColorOff();
        ChangeMenuItem(next);
    }

    /// <summary>
    /// Closes the top page and goes back to the one below; closing the first page closes the menu.
    /// </summary>
    protected virtual void Cancel(MenuRoot current)
    {
        current.StartAnime("Hidden");
        current.ColorOff();
        current.close();
        _menuRootStack.Pop();
        if (_menuRootStack.Count > 0)
        {
            AudioManager.PlayCancelSE();
            ChangeMenuItem(_menuRootStack.Peek());
            return;
        }
        Close();
    }

    /// <summary>
    /// Goes back one page whatever the page's own cancel does.
    /// </summary>
    public void CancelForce()
    {
        Cancel(CurrentMenuObj);
    }

    public void CancelMulti(int count)
    {
        for (int i = 0; i < count && _menuRootStack.Count > 0; i++)
        {
            Cancel(CurrentMenuObj);
        }
    }

    /// <summary>
    /// Closes every page above the first one.
    /// </summary>
    public void ReturnTopMenu()
    {
        while (_menuRootStack.Count > 1)
        {
            MenuRoot menuRoot = _menuRootStack.Pop();
            menuRoot.StartAnime("Hidden");
            menuRoot.close();
        }
        ChangeMenuItem(_menuRootStack.Peek());
    }

    /// <summary>
    /// Called whenever menuRoot becomes the page that takes input, and to redraw it.
    /// </summary>
    protected virtual void ChangeMenuItem(MenuRoot menuRoot)
    {
        menuRoot.StartAnime("Active");
        menuRoot.ChangeMenuRoot();
    }

    protected void DecideSE()
    {
        AudioManager.PlayDecideSE();
    }
}
