/*
 * Monster list row that shows a name and, for a group of more than one, its color and a full-width
 * count; a count of 1 leaves the number blank.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class MenuItemMonster : MenuItem
{
    [SerializeField] TextMeshProUGUI numText;

    public override void SetText()
    {
        Text = content;
        if (count == 1)
        {
            numText.text = "";
        }
        else
        {
            numText.text = color + ":" + StringWidthConverter.ConvertToFullWidth(count.ToString());
        }
    }
}
