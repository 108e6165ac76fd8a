/*
 * Writes a parameter set's six stats into the first six child menu items, in the order str, vit,
 * agi, iq, pie, luc, which matches the point menu indices.
 */
using UnityEngine;

public class CharaMakeParam : MonoBehaviour
{
    private MenuItem[] _menuItems;
    /// <summary>
    /// Child items, inactive ones included, are looked up on first access and then cached.
    /// </summary>
    public MenuItem[] MenuItems => _menuItems ??= GetComponentsInChildren<MenuItem>(true);


    public void UpdatePoint(BattleParameterBase param)
    {
        MenuItems[0].Text = param.str.ToString();
        MenuItems[1].Text = param.vit.ToString();
        MenuItems[2].Text = param.agi.ToString();
        MenuItems[3].Text = param.iq.ToString();
        MenuItems[4].Text = param.pie.ToString();
        MenuItems[5].Text = param.luc.ToString();
    }
}
