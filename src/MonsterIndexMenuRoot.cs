/*
 * Scrollable monster list inside the library menu. Each row shows a two-digit full-width number
 * and the enemy's name, or placeholder marks if that enemy is not in EnemyIndexLookList or the row
 * is past the end of the list. After every index change or scroll it refreshes the rows and the
 * detail page for the selected row, and cancelling hides the page.
 */
using UnityEngine;

public class MonsterIndexMenuRoot : MenuRoot
{
    [SerializeField]
    private Library Library;
    [SerializeField]
    private MonsterIndex MonsterIndex;
    [SerializeField]
    private MonsterIndexPage MonsterIndexPage;
    /// <summary>
    /// Keeps the last visible row at the end of EnemyList.
    /// </summary>
    protected override int MaxScroll => MonsterIndex.EnemyList.Count - ActiveItemCount;

    /// <summary>
    /// Maps a visible row to an EnemyList entry through the current Scroll, and returns null past
    /// the end of the list.
    /// </summary>
    private Enemy GetEnemy(int idx)
    {
        Debug.Log(idx + Scroll);
        if(idx + Scroll< MonsterIndex.EnemyList.Count)
        {
            return MonsterIndex.EnemyList[idx + Scroll];
        }
        return null;
    }
    public override void ChangeMenuRoot()
    {
        base.ChangeMenuRoot();
        Library.Message.text = "ビリジア「どのモンスターを　しらべるの？」";
    }
    protected override void IndexSetting()
    {
        base.IndexSetting();
        SetMenuItemText();
        SetMonsterIndexPage();
    }
    protected override void ScrollSet(int value)
    {
        base.ScrollSet(value);
        SetMenuItemText();
        SetMonsterIndexPage();
    }
    private void SetMenuItemText()
    {
        for (int i = 0; i < MenuItems.Length; i++)
        {
            // Row numbers start at 1; for example, row 0 with Scroll 4 is labelled "05" in
            // full-width digits followed by a colon.
            MenuItems[i].Text = StringWidthConverter.ConvertToFullWidth((i + Scroll + 1).ToString("D2")) + ":";
            Debug.Log(i + Scroll);
            if (GetEnemy(i) == null)
            {
                MenuItems[i].Text += "？？？";
            }
            else if (MonsterIndex.EnemyIndexLookList.Contains(GetEnemy(i)))
            {
                MenuItems[i].Text += GetEnemy(i).Name;
            }
            else
            {
                MenuItems[i].Text += "？？？";
            }
        }
    }
    private void SetMonsterIndexPage()
    {
        // Rows past the end of the list leave the page as it was.
        if (GetEnemy(_index) == null)
            return;
        MonsterIndexPage.SetText(
            GetEnemy(_index),
            false,
            !MonsterIndex.EnemyIndexList.Contains(GetEnemy(_index)),
            !MonsterIndex.EnemyIndexLookList.Contains(GetEnemy(_index)));
        MonsterIndexPage.gameObject.SetActive(true);
    }
    public override void InputCancel()
    {
        base.InputCancel();
        MonsterIndexPage.gameObject.SetActive(false);
    }
}
