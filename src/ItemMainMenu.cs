/*
 * Adds detail and navigation to the inventory list. When the cursor moves, it shows the
 * description and the breath-cut and magic-cut icons of the first inventory item with the selected
 * name. For equipment lists it also updates equipDescription. After the list is refilled, each
 * visible entry gets its kind and target: the back entry returns, equipment entries open
 * equipDescription, and consumables open the party menu only when their magic works in the field
 * on the party.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ItemMainMenu : ItemInventoryMenuRoot
{
    [SerializeField]
    MenuRoot MenuParty;

    [SerializeField]
    TextMeshProUGUI Description;

    [SerializeField]
    MenuRootEquipDescription equipDescription;

    [SerializeField]
    GameObject iconCutBreath;
    [SerializeField]
    GameObject iconCutMagic;

    /// <summary>
    /// index変更で説明の更新
    /// </summary>
    protected override void IndexSetting()
    {
        base.IndexSetting();
        // The back entry has no item, so the description and icons are cleared.
        if (MenuItems[_index].content == lastMenuItem)
        {
            Description.text = "";
            iconCutBreath.SetActive(false);
            iconCutMagic.SetActive(false);
            return;
        }

        if (IsActive == false)
        {
            Description.text = "";
            iconCutBreath.SetActive(false);
            iconCutMagic.SetActive(false);
            return;
        }
        for (int i = 0; RPGSceneManager.BattleManager.Items.Count > i; i++)
        {
            if (RPGSceneManager.BattleManager.Items[i].NameItem == MenuItems[_index].content)
            {
                Description.text = RPGSceneManager.BattleManager.Items[i].DescriptionDetail;
                iconCutBreath.SetActive(RPGSceneManager.BattleManager.Items[i].IsCutBreathDamage);
                iconCutMagic.SetActive(RPGSceneManager.BattleManager.Items[i].IsCutMagicDamage);
                // Lists that include ItemKind.Item show only the text. Other lists are treated as
                // equipment and also fill equipDescription.
                if (ItemKindList.Contains(ItemKind.Item))
                {
                    break;
                }
                else
                {
                    equipDescription.UpdateText(RPGSceneManager.BattleManager.Items[i],
                        RPGSceneManager.BattleManager);
                    break;
                }
            }
        }
    }

    protected override void UpdateMenuList()
    {
        base.UpdateMenuList();

        //メニュー先変更
        Item item = null;
        // Only the first ActiveItemCount entries are configured.
        for (int i = 0; i < ActiveItemCount; i++)
        {
            int j = 0;
            if (MenuItems[i].content == lastMenuItem)
            {
                MenuItems[i].TextObj.color = Color.white;
                MenuItems[i].CurrentKind = MenuItem.Kind.BackMenu;
            }
            else
            {
                MenuItems[i].CurrentKind = MenuItem.Kind.NextMenu;
                for (; RPGSceneManager.BattleManager.Items.Count > j; j++)
                {
                    item = RPGSceneManager.BattleManager.Items[j];
                    if (item.NameItem == MenuItems[i].content)
                    {
                        break;
                    }
                }

                //次のメニューの設定
                if (ItemKindList.Contains(ItemKind.Item) == false)
                {
                    MenuItems[i].MoveTargetObj = equipDescription;
                }
                else
                {
                    //キーアイテム、戦闘アイテム以外
                    if (item.Magic != null && item.Magic.Field == true)
                    {
                        MenuItems[i].TextObj.color = Color.white;
                        // Targets other than Party and None leave MoveTargetObj as it was.
                        switch (item.Magic.MagicFieldTarget)
                        {
                            case MagicFieldTarget.Party:
                                MenuItems[i].MoveTargetObj = MenuParty;
                                break;
                            case MagicFieldTarget.None:
                                // A None target shows in white but opens no next menu.
                                MenuItems[i].MoveTargetObj = null;
                                break;

                        }
                    }
                    else
                    {
                        // Items without field magic are greyed out, at about 46% brightness, and
                        // lead nowhere.
                        MenuItems[i].TextObj.color = new Color(0.45882353f, 0.45882353f, 0.45882353f);
                        MenuItems[i].MoveTargetObj = null;
                    }
                }
            }
        }
    }


}
