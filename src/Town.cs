/*
 * Runs the town as a coroutine loop. InTownCo clears the guild, temple and library flags, then
 * polls once per frame until ExitTown clears inTown. The Enter methods only raise flags, and the
 * loop picks them up on its next pass. For each raised flag it closes the town menu, changes map,
 * waits for that facility's menu coroutine, reopens the town menu and clears the flag. The shop,
 * temple and library also show a dummy object while open and change back to the town map
 * afterwards; the guild branch does not change map back.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Town : MonoBehaviour
{
    [SerializeField] RPGSceneManager RPGSceneManager;

    public TownMenu TownMenu;
    public Guild Guild;
    public Shop Shop;
    [SerializeField] GameObject ShopDummy;
    public Temple Temple;
    [SerializeField] GameObject TempleDummy;
    public Library Library;
    [SerializeField] GameObject LibraryDummy;

    /// <summary>
    /// Cleared only by ExitTown. The loop still finishes its current pass and only checks the flag
    /// again at the top of the next one.
    /// </summary>
    bool inTown = false;
    public bool InTown
    {
        get { return inTown; }
    }

    [SerializeField] AudioClip introBGM, loopBGM;

    public IEnumerator InTownCo()
    {
        inTown = true;
        inCharaMake = false;
        inTemple = false;
        inLibrary = false;
        yield return TownCoroutine();
    }

    IEnumerator TownCoroutine()
    {
        AudioManager.PlayBgm(loopBGM, introBGM);
        TownMenu.Open();
        while (inTown)
        {
            // The menu key is read only while player input is enabled. The town menu stays closed
            // until the main menu coroutine has finished.
            if (RPGSceneManager.PlayerInput.enabled)
            {
                if (RPGSceneManager.PlayerInput.currentActionMap[RPGSceneManager.INPUT_MENU].triggered)
                {
                    TownMenu.Close();
                    yield return RPGSceneManager.MainMenu.OpenMenuCo();
                    AudioManager.PlayCancelSE();
                    TownMenu.Open();
                }
            }

            // The flags are checked in this fixed order. If several are set before a pass, their
            // facilities run one after another within that same pass.
            if (inCharaMake)
            {
                yield return RPGSceneManager.MapChange.ChangeMapCo("冒険者ギルド");
                TownMenu.Close();
                yield return Guild.OpenGuild();
                TownMenu.Open();
                inCharaMake = false;
            }

            if (inShop)
            {
                yield return RPGSceneManager.MapChange.ChangeMapCo("アトカン商店");
                TownMenu.Close();
                ShopDummy.SetActive(true);
                yield return Shop.OpenMenuCo();
                yield return RPGSceneManager.MapChange.ChangeMapCo("マリダムの城下町");
                ShopDummy.SetActive(false);
                TownMenu.Open();
                inShop = false;
            }

            if (inTemple)
            {
                yield return RPGSceneManager.MapChange.ChangeMapCo("イムテ教会");
                TownMenu.Close();
                TempleDummy.SetActive(true);
                yield return Temple.OpenMenuCo();
                yield return RPGSceneManager.MapChange.ChangeMapCo("マリダムの城下町");
                TempleDummy.SetActive(false);
                TownMenu.Open();
                inTemple = false;
            }

            if (inLibrary)
            {
                yield return RPGSceneManager.MapChange.ChangeMapCo("図書館");
                TownMenu.Close();
                LibraryDummy.SetActive(true);
                yield return Library.OpenMenuCo();
                yield return RPGSceneManager.MapChange.ChangeMapCo("マリダムの城下町");
                LibraryDummy.SetActive(false);
                TownMenu.Open();
                inLibrary = false;
            }

            // Yielding null waits one frame, so input and the entry flags are polled once per
            // frame.
            yield return null;
        }
    }

    bool inCharaMake = false;
    public void EnterCharaMake()
    {
        inCharaMake = true;
    }

    bool inShop = false;
    public void EnterShop()
    {
        inShop = true;
    }

    bool inTemple = false;
    public void EnterTemple()
    {
        inTemple = true;
    }

    bool inLibrary = false;
    public void EnterLibrary()
    {
        inLibrary = true;
    }

    public void ExitTown()
    {
        // When IsZenmetsu is true, inTown stays set and the player remains in town. The error text
        // is shown as a new menu level above the current town menu.
        if (RPGSceneManager.BattleManager.IsZenmetsu)
        {
            TownMenu.SetErrorMessage("たたかえる　メンバーが　いない！");
            TownMenu.NextMenuRoot(TownMenu.CurrentMenuObj, TownMenu.ErrorMessage);
            AudioManager.PlayDecideSE();
            return;
        }

        inTown = false;
    }

    // Start is called before the first frame update
    void Start()
    {
        // The dummies start hidden and are shown only while their facility's menu coroutine runs.
        ShopDummy.SetActive(false);
        TempleDummy.SetActive(false);
        LibraryDummy.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
