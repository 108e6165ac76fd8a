/*
 * Control-type menu: each cursor move casts the index to ControlDevice on LoadMenu (0 Retro, 1
 * Modern), and opening the menu sets the hint text.
 */
using UnityEngine;

public class MenuNewGameConfig : MenuRoot
{
    [SerializeField] LoadMenu LoadMenu;

    protected override void IndexSetting()
    {
        base.IndexSetting();
        LoadMenu.ControlDevice = (ControlDevice)_index;
    }

    public override void ChangeMenuRoot()
    {
        base.ChangeMenuRoot();
        LoadMenu.TextMeshKeyIcon.text = "そうさタイプを　えらんでください\r\n※あとから　へんこうかのうです";
    }
}
