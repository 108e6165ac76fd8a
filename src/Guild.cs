/*
 * Coroutine for entering the guild. It shows a dummy object, then opens CharaMake if the guild
 * flag is set. Otherwise it checks the item list for braveItem: if present, it shows MenuBrave,
 * opens CharaMake and sets the flag; if not, it shows the closed notice. Every path ends by
 * changing to a fixed town map and hiding the dummy again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Guild : MonoBehaviour
{
    public RPGSceneManager RPGSceneManager;
    public CharaMake CharaMake;
    [SerializeField] private GameObject CharaMakeDummy;
    [SerializeField] private Menu MenuIsNotOpen;
    [SerializeField] private Menu MenuBrave;
    [SerializeField] private Item braveItem;

    public IEnumerator OpenGuild()
    {
        CharaMakeDummy.SetActive(true);
        if (RPGSceneManager.EventFlag.IsOpenGuild)
        {
            yield return CharaMake.OpenMenuCo();
        }
        else
        {
            if (RPGSceneManager.BattleManager.Items.Contains(braveItem))
            {
                yield return MenuBrave.OpenMenuCo();
                // Waits for the decide button to be released, so the press that closed MenuBrave
                // is not read by CharaMake.
                while (RPGSceneManager.PlayerInput.currentActionMap[global::RPGSceneManager.INPUT_DECIDE].IsPressed())
                {
                    yield return null;
                }
                yield return CharaMake.OpenMenuCo();
                // The flag is set only after the creation menu coroutine finishes, so later visits
                // skip the item check.
                RPGSceneManager.EventFlag.IsOpenGuild = true;
            }
            else
            {
                yield return MenuIsNotOpen.OpenMenuCo();
            }
        }
        yield return RPGSceneManager.MapChange.ChangeMapCo("マリダムの城下町", "", 0f, null);
        CharaMakeDummy.SetActive(false);
    }

    private void Start()
    {
        // The dummy starts hidden and is shown only while OpenGuild runs.
        CharaMakeDummy.SetActive(false);
    }

    void Update()
    {
    }
}
