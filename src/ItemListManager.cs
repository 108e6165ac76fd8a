/*
 * Numbers every item asset when the scene starts and fills in the spell book items from
 * MagicManager. Each kind of item gets its own ItemNumber range: normal items from 0, books from
 * 1000, weapons from 2000, shields from 3000, armors from 4000 and helmets from 5000, each offset
 * by its list index. BookItems and BookMagics must be in matching order, with 18 spells per class.
 */
using System.Collections.Generic;
using UnityEngine;

public class ItemListManager : MonoBehaviour
{
    public RPGSceneManager RPGSceneManager;
    public List<NormalItem> NormalItems;

    public List<Weapon> Weapons = new List<Weapon>();
    public List<Armor> Armors = new List<Armor>();
    public List<Shield> Shields = new List<Shield>();
    public List<Helmet> Helmets = new List<Helmet>();
    public List<BookItem> BookItems;
    public List<BookMagic> BookMagics;
    void Start()
    {
        for (int i = 0; i < NormalItems.Count; i++)
        {
            NormalItems[i].ItemNumber = i;
        }
        for (int i = 0; i < BookItems.Count; i++)
        {
            // Each class has 18 book slots, so the index is split into a class and a spell number;
            // for example, i = 25 gives class index 1, spell 7, level 3, ItemNumber 1025 and a
            // price of 300.
            MagicClass magicClass = (MagicClass)(i / 18);
            int magicNumber = i % 18;

            int level = magicNumber / 3 + 1;

            BookItems[i].ItemNumber = 1000 + i;
            BookItems[i].Magic = BookMagics[i];
            // This must run before the name and description lines, because BookItems[i].Magic is
            // this BookMagic, whose Name reads the Magic set here.
            BookMagics[i].Magic = RPGSceneManager.MagicManager.MagicList(magicClass)[magicNumber];
            BookItems[i].NameItem = BookItems[i].Magic.Name + "のほん";
            BookItems[i].Description = RPGSceneManager.MagicManager.MagicClassName(magicClass) + "のじゅもんLv" + level + BookItems[i].Magic.Name + "を　おぼえる";
            BookItems[i].Money = level * 100;

        }
        for (int i = 0; i < Weapons.Count; i++)
        {
            Weapons[i].ItemNumber = 2000 + i;
        }
        for (int i = 0; i < Shields.Count; i++)
        {
            Shields[i].ItemNumber = 3000 + i;
        }
        for (int i = 0; i < Armors.Count; i++)
        {
            Armors[i].ItemNumber = 4000 + i;
        }
        for (int i = 0; i < Helmets.Count; i++)
        {
            Helmets[i].ItemNumber = 5000 + i;
        }
    }
}
