/*
 * Fills and shows a monster page of the encyclopedia. SetText writes the name, sprite and stats,
 * one resistance row per magic type and condition, and the drop items with money into the text
 * fields and icon slots. Its flags decide how much is hidden: isNotLook replaces everything with
 * question marks, while isOnlyLook shows the name, sprite and numbers but hides the type,
 * resistances and drops. LookMonsterCo uses the full view with current and max HP to pop the page
 * up during battle until a decide or cancel press.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class MonsterIndexPage : MonoBehaviour
{
    public RPGSceneManager RPGSceneManager;
    [SerializeField] TextMeshProUGUI monsterNameText;
    [SerializeField] TextMeshProUGUI statusText;
    [SerializeField] TextMeshProUGUI typeText;
    [SerializeField] TextMeshProUGUI weakPointText;
    [SerializeField] TextMeshProUGUI treasureText;
    [SerializeField] SpriteRenderer monsterSprite;
    [SerializeField] List<SpriteRenderer> treasureIcons;
    [SerializeField] Sprite coinSprite;

    void Start()
    {
        // The page starts hidden.
        gameObject.SetActive(false);
    }
    public IEnumerator LookMonsterCo(Enemy enemy)
    {
        SetText(enemy, true);
        // Shifted down 32 units while shown and put back at zero on close.
        transform.localPosition = new Vector3(0, -32, 0);
        gameObject.SetActive(true);

        // A full second passes before any press can close the page.
        yield return new WaitForSeconds(1);
        // Also ends if input is disabled, closing the page without a press.
        while (RPGSceneManager.IsInputEnable && (!RPGSceneManager.PlayerInput.currentActionMap[(RPGSceneManager.INPUT_DECIDE)].triggered && !RPGSceneManager.PlayerInput.currentActionMap[(RPGSceneManager.INPUT_CANCEL)].triggered))
        {
            yield return null;
        }
        gameObject.SetActive(false);
        transform.localPosition = Vector3.zero;
    }

    /// <summary>
    /// enemy is not read when isNotLook is set, so it may be null in that mode.
    /// </summary>
    public void SetText(Enemy enemy, bool isInBattle = false, bool isOnlyLook = false, bool isNotLook = false)
    {
        int i;
        if (isNotLook)
        {
            monsterNameText.text = "？？？";
            monsterSprite.sprite = null;
            statusText.text = Localize.Get("ENEMY_TYPE") + "：？？？\r\n";
            statusText.text += "Ｌｖ　：？？？\r\n";
            statusText.text += "ＨＰ　：？？？\r\n";
            statusText.text += "ＥＸＰ：？？？\r\n";

            typeText.text = "";
            weakPointText.text = "";
            // Each index is cast back to MagicType; Typeless gets no row, matching the full view.
            for (i = 0; i < System.Enum.GetValues(typeof(MagicType)).Length; i++)
            {
                if (i != (int)MagicType.Typeless)
                {
                    typeText.text += Localize.Get(((MagicType)i).ToString()) + "\r\n";
                    weakPointText.text += (": ？\r\n");
                }
            }
            // ふつう and Kokuon get no row, keeping these rows in step with the full view below.
            for (i = 0; i < System.Enum.GetValues(typeof(Condition)).Length; i++)
            {
                switch ((Condition)i)
                {
                    case Condition.ふつう:
                        continue;
                    case Condition.Kokuon:
                        continue;
                }
                typeText.text += Localize.Get(((Condition)i).ToString()) + "\r\n";
                weakPointText.text += (": ？\r\n");
            }

            treasureText.text = "";
            for (i = 0; i < treasureIcons.Count; i++)
            {
                treasureIcons[i].sprite = null;
            }
            return;
        }

        monsterNameText.text = enemy.Name;
        monsterSprite.sprite = enemy.Sprite;

        if (isOnlyLook)
        {
            statusText.text = Localize.Get("ENEMY_TYPE") + "：？？？\r\n";
        }
        else
        {
            statusText.text = Localize.Get("ENEMY_TYPE") + "：" + Localize.Get(enemy.Data.EnemyType.ToString()) + "\r\n";
        }
        // Numbers go through ConvertToFullWidth to match the full-width labels; level, HP and EXP
        // still show with isOnlyLook.
        statusText.text += "Ｌｖ\u3000：" + StringWidthConverter.ConvertToFullWidth(enemy.Data.Level.ToString()) + "\r\n";
        statusText.text += "ＨＰ\u3000：" + StringWidthConverter.ConvertToFullWidth(enemy.Data.HP.ToString());
        if (isInBattle)
        {
            statusText.text += "／" + StringWidthConverter.ConvertToFullWidth(enemy.Data.MaxHP.ToString());
        }
        statusText.text += "\r\n";
        statusText.text += "ＥＸＰ：" + StringWidthConverter.ConvertToFullWidth(enemy.GetExp.ToString());

        typeText.text = "";
        weakPointText.text = "";
        for (i = 0; i < System.Enum.GetValues(typeof(MagicType)).Length; i++)
        {
            if (i != (int)MagicType.Typeless)
            {
                typeText.text += Localize.Get(((MagicType)i).ToString()) + "\r\n";
                weakPointText.text +=(": ");
                float resist = enemy.Data.MagicResistance((MagicType)i);
                if (isOnlyLook)
                {
                    weakPointText.text += ("？");
                }
                else
                {
                    // Symbols by resist value: 0 gives ｘ, below 1 gives △ (for example 0.5),
                    // exactly 1 gives ○, and above 1 gives ◎ (for example 1.5).
                    if (resist == 0)
                    {
                        weakPointText.text += ("ｘ");
                    }
                    else if (resist < 1)
                    {
                        weakPointText.text += ("△");
                    }
                    else if (resist == 1)
                    {
                        weakPointText.text += ("○");
                    }
                    else
                    {
                        weakPointText.text += ("◎");
                    }
                }
                weakPointText.text += ("\r\n");
            }
        }
        for (i = 0; i < System.Enum.GetValues(typeof(Condition)).Length; i++)
        {
            switch ((Condition)i)
            {
                case Condition.ふつう:
                    continue;
                case Condition.Kokuon:
                    continue;
            }

            typeText.text += Localize.Get(((Condition)i).ToString()) + "\r\n";
            weakPointText.text += (": ");
            // Same symbol scale as the magic rows, taken from ConditionResistance.
            float resist = enemy.Data.ConditionResistance((Condition)i);
            if (isOnlyLook)
            {
                weakPointText.text += ("？");
            }
            else
            {
                if (resist == 0)
                {
                    weakPointText.text += ("ｘ");
                }
                else if (resist < 1)
                {
                    weakPointText.text += ("△");
                }
                else if (resist == 1)
                {
                    weakPointText.text += ("○");
                }
                else
                {
                    weakPointText.text += ("◎");
                }
            }

            weakPointText.text += ("\r\n");
        }

        if (isOnlyLook)
        {
            treasureText.text = "";
            for (i = 0; i < treasureIcons.Count; i++)
            {
                treasureIcons[i].sprite = null;
            }
            return;
        }

        //ドロップ品
        List<Item> itemList = new List<Item>();
        // Drops are listed super rare first, then rare, then the common list, skipping nulls and
        // items already listed, so an item set in two slots shows once.
        if (enemy.DropItemSuperRare != null)
        {
            itemList.Add(enemy.DropItemSuperRare);
        }
        if (enemy.DropItemRare != null)
        {
            if (!itemList.Contains(enemy.DropItemRare))
            {
                itemList.Add(enemy.DropItemRare);
            }
        }
        for (i = 0; i < enemy.DropItemList.Length; i++)
        {
            if (enemy.DropItemList[i] != null)
            {
                if (!itemList.Contains(enemy.DropItemList[i]))
                {
                    itemList.Add(enemy.DropItemList[i]);
                }
            }
        }
        treasureText.text = "";
        // Icons past the item count are cleared, and item names go one per line.
        for (i = 0; i < treasureIcons.Count; i++)
        {
            if (i < itemList.Count)
            {
                treasureIcons[i].sprite = itemList[i].Icon;
                treasureText.text += itemList[i].NameItem + "\r\n";
            }
            else
            {
                treasureIcons[i].sprite = null;
            }
        }
        // The coin icon takes the slot just after the last item: with two items it goes in slot 2,
        // and the money line follows the item names.
        treasureIcons[itemList.Count].sprite = coinSprite;
        treasureText.text += StringWidthConverter.ConvertToFullWidth(enemy.Money.ToString() + "G");
    }

    private void Update()
    {
        
    }
}
