/*
 * Name entry grid. Each item except the last shows one character from the InputText page chosen by
 * TextListNum, and the last item confirms. Choosing a character appends it to CharaName, up to six
 * characters. Confirming an empty name fills in a random line from the name_sample resource, and
 * cancel deletes the last character or, when the name is empty, backs out two menus. InputL and
 * InputR switch to the neighbouring page while keeping the cursor and the name.
 */
using System.Collections.Generic;
using System.IO;
using TMPro;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.UI;

public class TextInputMenuRoot : MenuRoot
{
    [TextArea(6, 8)]
    public List<string> InputText = new List<string>();
    public List<string> sampleName = new List<string>();
    public string CharaNameDefault = "";

    /// <summary>
    /// Index of the InputText page shown; setting it through TextListNum also redraws the items.
    /// </summary>
    public int textListNum = 0;

    string charaName = "";

    [SerializeField] TextMeshProUGUI nameText;
    [SerializeField] MenuRoot NextMenuRoot;

    /// <summary>
    /// Maximum name length, and also the number of cells drawn in nameText.
    /// </summary>
    int nameLengthMax = 6;

    /// <summary>生成できたかどうか</summary>
    public bool IsEnableNext = false;

    /// <summary>あ行～</summary>
    public int TextListNum
    {
        get
        {
            return textListNum;
        }
        set
        {
            textListNum = value;
            MenuItemTextUpdate();
        }
    }

    /// <summary>名前</summary>
    public string CharaName
    {
        get
        {
            return charaName;
        }
        set
        {
            charaName = value;
            nameText.text = "";
            // Filled cells show a character and a space, and the rest show an underscore cell;
            // e.g. the name "ab" draws a, b and then four underscore cells.
            for (int idx=0;idx< nameLengthMax; idx++)
            {
                if (idx < charaName.Length)
                {
                    nameText.text += charaName.Substring(idx, 1) + " ";
                }
                else
                {
                    nameText.text += "＿ ";
                }
            }

        }
    }


    protected override void Awake()
    {
        base.Awake();
        sampleName.Clear();
        // Each line of the name_sample text asset becomes one sample name, blank lines included.
        // The asset must exist, because its text is read directly.
        TextAsset textAsset = Resources.Load("name_sample") as TextAsset;
        StringReader reader = new StringReader(textAsset.text);
        while (reader.Peek() != -1) // 文字が読み込めるか逐次確認
        {
            string line = reader.ReadLine();
            sampleName.Add(line);
        }
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        // Every enable resets the name to CharaNameDefault.
        CharaName = CharaNameDefault;
    }

    public override void ChangeMenuRoot()
    {
        base.ChangeMenuRoot();
        MenuItemTextUpdate();
        IsEnableNext = false;
    }

    void MenuItemTextUpdate()
    {
        // The last item is the confirm item and gets no character. idx walks the page text and
        // skips CR and LF, so a page can be written in rows; e.g. two rows of five characters
        // separated by CRLF fill ten items. The page needs at least as many characters as there
        // are items minus one.
        for (int i = 0, idx = 0; i < MenuItems.Length - 1; i++, idx++)
        {
            while (InputText[textListNum].Substring(idx, 1) == "\n" 
                || InputText[textListNum].Substring(idx, 1) == "\r")
            {
                idx++;
            }
            MenuItems[i].Text = InputText[textListNum].Substring(idx, 1);
        }
        {
            SetLayer(GetComponent<SortingGroup>().sortingLayerID);
        }
    }

    public override void DecideItem()
    {
        base.DecideItem();

        // The flag is cleared on every decide, so only a confirm with a non-empty name can set it.
        IsEnableNext = false;
        //名前が空じゃなかったら
        if (CharaName.Length != 0)
        {
            //決定で次のメニューに移れるようにする
            MenuItems[MenuItems.Length - 1].MoveTargetObj = NextMenuRoot;
        }
        else
        {
            MenuItems[MenuItems.Length - 1].MoveTargetObj = null;
        }

        //決定だったら
        if (Index == MenuItems.Length - 1)
        {
            //名前が空だったら
            if (CharaName.Length == 0)
            {
                //名前をランダムで生成
                int idx = Random.Range(0, sampleName.Count);
                CharaName = sampleName[idx];
            }
            else
            {
                IsEnableNext = true;
            }
        }
        else
        {
            // Characters typed past the maximum length are ignored.
            if (CharaName.Length < nameLengthMax)
            {
                CharaName = CharaName + MenuItems[Index].Text;
            }
        }
        // The decide sound plays on every decide except a successful confirm.
        if (!IsEnableNext)
        {
            AudioManager.PlayDecideSE();
        }
    }

    /// <summary>
    /// 左に移動
    /// </summary>
    public override void InputL()
    {
        base.InputL();
        // The cursor and the name are saved first. The method then cancels to the page list, moves
        // that list's cursor one item left, activates that item's target and presses decide to
        // open it. Finally it writes the saved cursor and name back, so both carry over the page
        // switch.
        int idx = Index;
        string name = CharaName;
        MenuParent.CancelForce();
        MenuParent.CurrentMenuObj.Index--;
        MenuParent.CurrentMenuObj.CurrentItem.MoveTargetObj.IsActive = true;
        MenuParent.InputDecideKey();
        Index = idx;
        CharaName = name;
    }

    /// <summary>
    /// 右に移動
    /// </summary>
    public override void InputR()
    {
        base.InputR();
        // Same steps as InputL, with the page list's cursor moved one item right.
        int idx = Index;
        string name = CharaName;
        MenuParent.CancelForce();
        MenuParent.CurrentMenuObj.Index++;
        MenuParent.CurrentMenuObj.CurrentItem.MoveTargetObj.IsActive = true;
        MenuParent.InputDecideKey();
        Index = idx;
        CharaName = name;
    }

    /// <summary>
    /// 文字が無くなったら前のメニューに戻る
    /// </summary>
    public override void InputCancel()
    {
        // An empty name backs out two menu levels instead of deleting a character.
        if (CharaName.Length == 0)
        {
            MenuParent.CancelMulti(2);
        }
        else
        {
            CharaName = CharaName.Remove(CharaName.Length-1);
        }
    }
}
