/*
 * Base for a cursor-driven menu panel built from its child MenuItem objects. The selection index
 * is clamped to the number of active items. Each assignment marks one item as selecting and gives
 * it the select color tag, and the rest get the default tag. Scrolling works in rows of column
 * items: a change moves the cursor to the first or last row, and pushing past either end can wrap.
 * IsActive ties the panel's visibility, companion objects, cursor reset and animations together,
 * and subclasses fill in the input, refresh and scroll hooks.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using System;
using TMPro;

public class MenuRoot : MonoBehaviour
{
    public RPGSceneManager RPGSceneManager;
    public Menu MenuParent;

    /// <summary>
    /// Items per row, used to split an index into a row and a position within it; zero would make
    /// the integer divisions throw.
    /// </summary>
    public int column=1;
    public bool setInactive = true;

    bool _isActive;
    public bool IsActive
    {
        get { return _isActive; }
        set {
            // The cursor is reset before the selection update so the highlight lands on item 0;
            // deactivating without rememberCursor unmarks every item, and with setInactive false
            // the object stays enabled while inactive.
            _isActive = value;
            if (!rememberCursor)
            {
                ResetIndex();
            }
            UpdateMenuItemSelecting(!value && !rememberCursor);
            gameObject.SetActive(value || !setInactive);
            ActiveTogether(value);

            if (value)
            {
                StartAnime("Active");
                OnIsActive();
            }
            else
            {
                ColorOff();
                OnIsDeactive();
            }
        }
    }
    public bool preview;
    public bool rememberCursor;

    [SerializeField]
    protected string colorSelect = "<color=#F3BF3F>";
    [SerializeField]
    protected string colorDefault = "<color=#FFFFFF>";
    [SerializeField]
    protected List<GameObject> activeTogather = new List<GameObject>();

    protected virtual void ResetIndex()
    {
        scroll = 0;
        _index = 0;
    }
    protected virtual void OnIsActive() { }
    protected virtual void OnIsDeactive() { }

    public virtual void DecideItem() { }

    public virtual void ChangeMenuRoot()
    {
        ActiveTogether(true);
        // Self-assignment re-clamps the cursor to the active items and reapplies the highlight
        // colors.
        Index = Index;
        ScrollBarUpdate();
    }
    public void ScrollBarUpdate()
    {
        if (scrollBar != null)
        {
            // The bar gets the max scroll and the row count: 7 active items in 3 columns give
            // (7-1)/3+1 = 3 rows. Reassigning Scroll then re-clamps and pushes the value to the
            // bar.
            scrollBar.Open(MaxScroll, (ActiveItemCount - 1) / column + 1);
            Scroll = Scroll;
        }
    }
    public void ActiveTogether(bool active)
    {
        foreach (GameObject obj in activeTogather)
        {
            obj.SetActive(active);
        }
    }

    protected int scroll;
    [SerializeField]
    protected ScrollBar scrollBar;
    public virtual int Scroll
    {
        get { return scroll; }
        set { ScrollSet(value);  }
    }
    protected virtual void ScrollSet(int value)
    {
        // With nothing to scroll, the value is forced to 0 and the bar is left untouched.
        if (MaxScroll == 0)
        {
            scroll = 0;
            return;
        }
        int beforeScroll = scroll;
        bool lessThanMin = value < 0;
        bool moreThanMax = value > MaxScroll;
        int afterScroll =Mathf.Clamp(value,0, MaxScroll);
        // Scrolling back puts the cursor in the first row, keeping its column.
        if (beforeScroll > afterScroll)
        {
            scroll = afterScroll;
            Index = Index % column;
        }
        else if(beforeScroll < afterScroll)
        {
            scroll = afterScroll;
            // Scrolling forward puts the cursor in the last row, keeping its column, and the Index
            // setter clamps any overshoot: 7 items, column 3, Index 1 gives 6+1 = 7, clamped to 6.
            Index = (ActiveItemCount-1) / column * column + Index % column;
        }
        else
        {
            if(afterScroll == 0 && lessThanMin)
            {
                //最小値を超えようとして変化無しの時
                if(Index == (ActiveItemCount - 1 - Index) / column * column + Index)
                {
                    scroll=MaxScroll;
                }
                Index = Index;

            }
            else if(afterScroll==MaxScroll && moreThanMax)
            {
                // Pushing past the end while the cursor is in the first row wraps the scroll back
                // to 0.
                if (Index == Index % column)
                {
                    scroll = 0;
                }
                Index = Index;
            }
        }
        if (scrollBar != null)
        {
            scrollBar.Scroll = scroll;
        }
    }
    /// <summary>
    /// The base never scrolls; subclasses with scrolling content override this.
    /// </summary>
    protected virtual int MaxScroll { get { return 0; } }

    [SerializeField]
    protected string text = "";
    virtual public string Text
    {
        get { return text; }
        set { text = value; }
    }
    public int _index;
    public virtual int Index
    {
        get
        {
            // Reading clamps the stored value and refreshes the IsSelecting flags as a side
            // effect.
            _index = Mathf.Clamp(_index, 0, ActiveItemCount - 1);
            UpdateMenuItemSelecting(false);
            return _index;
        }
        set
        {
            _index = value;
            MenuItem[] menuItems = MenuItems;
            _index = Mathf.Clamp(_index, 0, ActiveItemCount - 1);
            // IndexSetting runs after the clamp but before the colors are rewritten below.
            IndexSetting();

            for (int i = 0; i < menuItems.Length; i++)
            {
                menuItems[i].IsSelecting = i == _index;
                if (i == _index)
                {
                    MenuItems[i].Color = colorSelect;
                }
                else
                {
                    MenuItems[i].Color = colorDefault;
                }
            }
        }
    }
    protected virtual void IndexSetting()
    {
        //ここ非推奨　カーソルが動いた後にメニューチェンジ処理が走るのが本来なのだが、動いた順に処理が走ったほうがいいとき必要。contextで名前が変わる処理のために追加。設計ミス
        if (CurrentItem.MoveTargetObj != null && preview&&IsActive) //actionがラップしてない時はなにもないがラップしないとラップされてるやつがすでに終了してることがあるので条件設定してる。
        {
            //まず全ての兄弟を非アクティブにしてもっともディストークオブジェクトのみアクティブに
            foreach (MenuRoot rootMenu in transform.parent.gameObject.GetComponentsInChildren<MenuRoot>(true))
            {
                // Keeps visible only the current item's target root, this root and roots with
                // setInactive off; inactive roots are listed too so the target can be switched on.
                rootMenu.gameObject.SetActive(rootMenu == CurrentItem.MoveTargetObj || rootMenu==this || !rootMenu.setInactive);
                rootMenu.ScrollBarUpdate();
                rootMenu.ColorOff();
            }

        }
        ResetAnime();
        UpdateMenuItemSelecting(false);
    }
    public void ColorOn()
    {
        // Only the selected item is recolored; the others keep whatever tag they already had.
        for (int i = 0; i < MenuItems.Length; i++)
        {
            if (i == _index)
            {
                MenuItems[i].Color = colorSelect;
            }
        }
    }
    public void ColorOff()
    {
        for (int i = 0; i < MenuItems.Length; i++)
        {
            MenuItems[i].Color = colorDefault;
        }
    }
    public void SetLayer(int id)
    {
        foreach (MenuItem item in MenuItems)
        {
            item.SetLayer(id);
        }
    }
    public MenuItem CurrentItem { get { return MenuItems[Index]; } }

    MenuItem[] _menuItems;
    public MenuItem[] MenuItems
    {
        get
        {
            if (_menuItems == null)
            {
                // Built once and includes inactive children; each item is initialised only on this
                // first build.
                _menuItems = GetComponentsInChildren<MenuItem>(true);
                foreach (var item in _menuItems)
                {
                    item.Init();
                }
            }
            return _menuItems;
        }
    }

    public void RefreshMenuItems(MenuItem[] menuItems)
    {
        // Replaces the cache as given; these items are not passed through Init here.
        _menuItems = menuItems;
    }
    /// <summary>
    /// Counts items by their own active flag, regardless of their parents.
    /// </summary>
    public int ActiveItemCount { get { return MenuItems.Count(item => item.gameObject.activeSelf); } }
    protected virtual void UpdateMenuItemSelecting(bool allDeactive)
    {
        // Only active children are listed, so i counts among active items, unlike MenuItems, which
        // also holds inactive ones.
        MenuItem[] menuItems = GetComponentsInChildren<MenuItem>();
        for (int i = 0; i < menuItems.Length; i++)
        {
            menuItems[i].IsSelecting = (!allDeactive && i == _index);
        }
    }
    public virtual void close()
    {
        if (preview)
        {
            //まず全ての兄弟を非アクティブにして親のみアクティブに
            IsActive = false;

            // Lists only the active MenuRoots under the parent object, this one included, and
            // disables each of them.
            foreach (MenuRoot rootMenu in transform.parent.gameObject.GetComponentsInChildren<MenuRoot>())
            {
                rootMenu.gameObject.SetActive(false);
            }
        }
        else { IsActive = false; }
    }
    protected virtual void Awake()
    {

    }
    protected virtual void Start()
    {

    }
    public void StartAnime(string anime)
    {
        MenuItem[] menuItems = GetComponentsInChildren<MenuItem>(true);
        for (int i = 0; i < menuItems.Length; i++)
        {
            if (menuItems[i].gameObject.activeInHierarchy)
            {
                menuItems[i].Anime(anime);
            }
        }
    }
    protected void ResetAnime()
    {
        MenuItem[] menuItems = GetComponentsInChildren<MenuItem>(true);
        for (int i = 0; i < menuItems.Length; i++)
        {
            if (menuItems[i].gameObject.activeInHierarchy)
            {
                menuItems[i].ResetAnime();
            }
        }
    }
    protected virtual void OnEnable()
    {
        // Refresh runs on every enable, such as when IsActive turns the object back on.
        Refresh();
    }
    public void CancelMenuRoot()
    {
        MenuParent.InputCancelKey();
    }

    public virtual void Refresh() { }
    public virtual void InputUp() { }
    public virtual void InputDown() { }
    public virtual void InputRight() { }
    public virtual void InputLeft() { }
    public virtual void InputR() { }
    public virtual void InputL() { }
    public virtual void InputMenu() { }
    public virtual void InputLook() { }
    /// <summary>
    /// The default cancel goes to the parent Menu's CancelForce, while CancelMenuRoot routes
    /// through InputCancelKey instead.
    /// </summary>
    public virtual void InputCancel() { MenuParent.CancelForce(); }
}
