/*
 * Decides after a battle whether a treasure chest drops, then shows what was found and adds it to
 * the party's stock. ItemDropCo is the coroutine entry point. It rolls the drop chance, activates
 * this object, and calls GetItem once, or twice if a party skill allows it. Each GetItem call
 * appends to the shared itemText and fills one icon. It then waits for the Decide input and hides
 * the object again, so the object is only active while a result is on screen.
 */
using System.Collections;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;

public class BattleTreasureManager : MonoBehaviour
{
    /// <summary>
    /// Cached lookup of the object named "RPGScene"; the Find runs only on the first access, or
    /// again if the cached reference is null.
    /// </summary>
    private RPGSceneManager rpgSceneManager;
    private RPGSceneManager RPGSceneManager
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
    private PlayerInput playerInput { get { return RPGSceneManager.PlayerInput; } }

    [SerializeField] private TextMeshProUGUI itemText;
    [SerializeField] private SpriteRenderer itemIcon;
    [SerializeField] private SpriteRenderer itemIcon2;
    [SerializeField] private Sprite coin;
    [SerializeField] private AudioClip ItemGetSE;

    private void Start()
    {
        gameObject.SetActive(false);
    }

    public IEnumerator ItemDropCo(EncounterEnemies encounterEnemies)
    {
        // Only the first enemy of the encounter is checked; if it is a boss, the coroutine ends
        // with no drop at all.
        if(encounterEnemies.Enemies[0].Data.EnemyType == EnemyType.ボス)
        {
            yield break;
        }

        int roll = Random.Range(0, 20);
        // Worked example: party level 10 and luck 3 against enemy level 8 and luck 2 gives
        // 5+10+3-8-2=8. A drop then happens for rolls 0..7, which is 8 in 20. The clamp keeps the
        // chance between 5/20 and 19/20 whatever the stats are.
        int checkNumber = 5 + RPGSceneManager.BattleManager.LevelParty + RPGSceneManager.BattleManager.LucParty
            - encounterEnemies.LevelEnemies -encounterEnemies.LucEnemies;
        if(RPGSceneManager.SkillManager.IsHighProbabilityGetTreasure(RPGSceneManager.BattleManager.Party))
        {
            checkNumber += 7;
        }
        checkNumber = Mathf.Clamp(checkNumber, 5, 19);
        if (checkNumber <= roll)
        {
            yield break;
        }

        // The delay shrinks as battleSpeed grows, so it must be non-zero.
        yield return new WaitForSeconds(0.1f / RPGSceneManager.BattleSystem.battleSpeed);

        gameObject.SetActive(true);
        RPGSceneManager.BattleSystem.SystemMessage = "たからばこを　みつけた！";
        AudioManager.PlaySE(ItemGetSE);
        itemText.text = "";
        GetItem(encounterEnemies, itemIcon);

        if(RPGSceneManager.SkillManager.IsEnableGetDoubleItem(RPGSceneManager.BattleManager.Party))
        {
            // The second GetItem runs one frame later, after a line break, so both rewards appear
            // as separate lines above the closing text.
            yield return null;
            itemText.text += "\r\n";
            GetItem(encounterEnemies, itemIcon2);
        }
        else
        {
            // Clears any sprite left in the second icon by an earlier double drop.
            itemIcon2.sprite = null;
        }

        itemText.text += "\r\nを　てにいれた！";

        // Polls every frame with IsPressed rather than triggered, so a Decide key that is still
        // held closes the window after the one-second wait.
        while (true)
        {
            if (playerInput.currentActionMap["Decide"].IsPressed())
            {
                yield return new WaitForSeconds(1f / RPGSceneManager.BattleSystem.battleSpeed);
                break;
            }
            yield return null;
        }

        gameObject.SetActive(false);
    }

    private void GetItem(EncounterEnemies encounterEnemies, SpriteRenderer icon)
    {
        int enemyNum = Random.Range(0, encounterEnemies.Enemies.Count);
        Item dropItem = encounterEnemies.Enemies[enemyNum].GetItem();

        // Once nine or more copies are held, the drop becomes that enemy's money instead.
        if ( RPGSceneManager.BattleManager.Items.Count(held => held == dropItem) >= 9)
        {
            dropItem = null;
        }

        if (dropItem == null)
        {
            int money = encounterEnemies.Enemies[enemyNum].Money;
            itemText.text += "　" + StringWidthConverter.ConvertToFullWidth(money.ToString()) + "Ｇ";
            icon.sprite = coin;
            RPGSceneManager.BattleManager.Money += money;
            return;
        }

        itemText.text += "　" + dropItem.NameItem;
        icon.sprite = dropItem.Icon;
        RPGSceneManager.BattleManager.Items.Add(dropItem);

        // The type check is exact, so subclasses of these equipment types never roll for a curse.
        if (typeof(Weapon) == dropItem.GetType() || typeof(Shield) == dropItem.GetType()
            || typeof(Armor) == dropItem.GetType() || typeof(Helmet) == dropItem.GetType())
        {
            // The curse chance grows with floor, using integer division. Floor 10 gives
            // (10-2)/2=4, so the item is cursed on rolls 0..3, 4 in 20. Floors below 4 give 0 or
            // less and never curse. A cursed item is in both Items and CursedItems.
            if ((RPGSceneManager.MapManager.Floor - 2) / 2 > Random.Range(0, 20))
            {
                RPGSceneManager.BattleManager.CursedItems.Add(dropItem);
            }
        }
    }

    // Update is called once per frame
    void Update()
    {

    }
}
