/*
 * Runs the dialogue box as coroutines. Each Show method plays an opening sound and turns the text
 * into pages. For each page it grows the box open over several frames, waits for a decide or
 * cancel press, then shrinks the box closed before the next page. The yes/no, elevator and
 * password variants replace that wait on the last page with a Menu opened through OpenMenuCo.
 * ChooseYes, ChooseNo and ChooseFloorNum store a result in a field and close their menu, and the
 * password digits are read back through Password, so callers read these after the coroutine ends.
 * A bobbing arrow coroutine runs alongside each message and is stopped after the last page closes.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class MessageWindow : MonoBehaviour
{
    /// <summary>
    /// Selects which clip MessageSE returns; it defaults to Normal, and ShowMessageYesNoSE sets
    /// YesNo around its one message.
    /// </summary>
    private SeType seType;
    enum SeType
    {
        Normal,
        YesNo
    }
    [SerializeField] RPGSceneManager RPGSceneManager;
    [SerializeField] TextMeshKeyIcon Text;
    [SerializeField] private RectTransform rectTransform;
    [SerializeField] private AudioClip messageSE;
    /// <summary>
    /// Sound for the opening chime; ShowMessageYesNoSE switches it to the yes/no clip for one message
    /// only.
    /// </summary>
    AudioClip MessageSE
    {
        get
        {
            switch (seType)
            {
                case SeType.Normal:
                    return messageSE;
                case SeType.YesNo:
                    return yesNoSE;
                default:
                    return messageSE;
            }
        }
    }
    [SerializeField] private RectTransform nextIcon;
    [SerializeField] Menu menuYesNo;
    /// <summary>
    /// Result of the last yes/no menu; it is reset to false before the menu opens, so closing the
    /// menu without ChooseYes reads as no.
    /// </summary>
    bool isYes = false;
    public bool IsYes { get { return isYes; } }
    [SerializeField] AudioClip yesNoSE;
    [SerializeField] Menu menuElevator;
    /// <summary>
    /// Floor picked in the elevator menu; it is set to 0 before the menu opens and stays 0 if
    /// ChooseFloorNum is never called.
    /// </summary>
    int floorNum = 0;
    public int FloorNum { get { return floorNum; } }

    [SerializeField] Menu menuPassword;
    /// <summary>
    /// Four-digit code built from the password menu; the Password getter rebuilds it on every read,
    /// so it follows the menu's current digits.
    /// </summary>
    int password = 0;
    public int Password { get { RefreshPassword(); return password; } }

    private void Start()
    {
        // The box starts with zero height, no text and no arrow.
        Hide();
    }
    private void Hide()
    {
        Text.text = "";
        // Only the height is zeroed; the width from the layout is kept.
        rectTransform.sizeDelta = new Vector2(rectTransform.sizeDelta.x, 0);
        nextIcon.gameObject.SetActive(false);
    }
    IEnumerator HideCo()
    {
        // Steps of 16 from 120 end at 8 on the eighth step; Hide then shuts the box fully.
        for (int height = 120; height >= 0; height -= 16)
        {
            rectTransform.sizeDelta = new Vector2(rectTransform.sizeDelta.x, height);
            yield return null;
        }
        Hide();
    }
    /// <summary>
    /// Bobs the next-page arrow with no end: subtracting Vector2.down raises it 2 units, then it
    /// drops back, each half second. The Show methods stop it with StopCoroutine.
    /// </summary>
    IEnumerator IconMove()
    {
        nextIcon.anchoredPosition = new Vector2(0, -64);
        for (; ; )
        {
            nextIcon.anchoredPosition -= Vector2.down * 2;
            yield return new WaitForSeconds(0.5f);
            nextIcon.anchoredPosition += Vector2.down * 2;
            yield return new WaitForSeconds(0.5f);
        }
    }
    public IEnumerator ShowMessageYesNoSE(string text = "", List<string> textList = null)
    {
        seType = SeType.YesNo;
        yield return ShowMessage(text, textList, true);
        seType = SeType.Normal;
    }
    /// <summary>
    /// playSE chimes once for the whole message; playSEAll adds the chime on each later page, so
    /// page 0 never plays it twice.
    /// </summary>
    public IEnumerator ShowMessage(string text = "", List<string> textList = null, bool playSE = true,bool playSEAll=false, bool isEnableAutoPrefix = true)
    {
        if (playSE)
        {
            AudioManager.PlaySE(MessageSE);
        }

        Hide();
        var co = IconMove();
        StartCoroutine(co);
        List<string> tList;
        // A given list becomes the pages and text is ignored; otherwise text becomes the single
        // page.
        if (textList != null)
        {
            tList = textList;
        }
        else
        {
            tList = new List<string>();
            tList.Add(text);
        }
        for (int i = 0; i < tList.Count; i++)
        {
            if (playSEAll && i != 0)
            {
                AudioManager.PlaySE(MessageSE);
            }
            // isEnableAutoPrefix false shows text the caller already took from Localize as it is.
            Text.text = isEnableAutoPrefix ? Localize.Get(tList[i]) : tList[i];

            // The arrow shows only when another page follows: with three pages it is on for pages
            // 0 and 1 and off for page 2.
            nextIcon.gameObject.SetActive(i != (tList.Count - 1));

            // Opens the box over 16 frames, at heights 0, 8, … 120.
            for (int height = 0; height <= 120; height += 8)
            {
                rectTransform.sizeDelta = new Vector2(rectTransform.sizeDelta.x, height);
                yield return null;
            }

            // Waits until input is enabled; the next loop then ends on a decide or cancel press
            // that frame, or at once if input is disabled again.
            while (!RPGSceneManager.IsInputEnable)
            {
                yield return null;
            }
            while (RPGSceneManager.IsInputEnable && (!RPGSceneManager.PlayerInput.currentActionMap[(RPGSceneManager.INPUT_DECIDE)].triggered && !RPGSceneManager.PlayerInput.currentActionMap[(RPGSceneManager.INPUT_CANCEL)].triggered))
            {
                yield return null;
            }
            // Each page shrinks closed before the next one opens.
            yield return HideCo();
        }
        StopCoroutine(co);
    }
    /// <summary>
    /// Same paging as ShowMessage, but every page goes through Localize.Get and there is no
    /// per-page chime. The last page opens the yes/no menu instead of waiting for a press.
    /// </summary>
    public IEnumerator ShowMessageYesNo(string text = "", List<string> textList = null, bool playSE = true)
    {
        if (playSE)
        {
            AudioManager.PlaySE(MessageSE);
        }

        Hide();
        var co = IconMove();
        StartCoroutine(co);
        List<string> tList;
        if (textList != null)
        {
            tList = textList;
        }
        else
        {
            tList = new List<string>();
            tList.Add(text);
        }
        for (int i = 0; i < tList.Count; i++)
        {
            Text.text = Localize.Get(tList[i]);

            nextIcon.gameObject.SetActive(i != (tList.Count - 1));

            for (int height = 0; height <= 120; height += 8)
            {
                rectTransform.sizeDelta = new Vector2(rectTransform.sizeDelta.x, height);
                yield return null;
            }
            if (i == tList.Count - 1)//最後に選択肢を表示する
            {
                // The yes/no clip plays here whatever playSE is.
                AudioManager.PlaySE(yesNoSE);
                isYes = false;
                // The coroutine waits until the menu's open coroutine finishes, then the box
                // shrinks as usual; IsYes is read after this returns.
                yield return menuYesNo.OpenMenuCo();
            }
            else
            {
                while (!RPGSceneManager.IsInputEnable)
                {
                    yield return null;
                }
                while (RPGSceneManager.IsInputEnable && (!RPGSceneManager.PlayerInput.currentActionMap[(RPGSceneManager.INPUT_DECIDE)].triggered && !RPGSceneManager.PlayerInput.currentActionMap[(RPGSceneManager.INPUT_CANCEL)].triggered))
                {
                    yield return null;
                }
            }
            yield return HideCo();
        }
        StopCoroutine(co);
    }
    /// <summary>
    /// ChooseYes and ChooseNo each set isYes and then close menuYesNo.
    /// </summary>
    public void ChooseYes()
    {
        isYes = true;
        menuYesNo.Close();
    }
    public void ChooseNo()
    {
        isYes = false;
        menuYesNo.Close();
    }

    /// <summary>
    /// Elevator variant: the last page relabels the floor items and opens menuElevator, and
    /// FloorNum holds the chosen floor after it returns.
    /// </summary>
    public IEnumerator ShowMessageElevator(string text = "", List<string> textList = null, bool playSE = true)
    {
        if (playSE)
        {
            AudioManager.PlaySE(MessageSE);
        }

        Hide();
        var co = IconMove();
        StartCoroutine(co);
        List<string> tList;
        if (textList != null)
        {
            tList = textList;
        }
        else
        {
            tList = new List<string>();
            tList.Add(text);
        }
        for (int i = 0; i < tList.Count; i++)
        {
            Text.text = Localize.Get(tList[i]);

            nextIcon.gameObject.SetActive(i != (tList.Count - 1));

            for (int height = 0; height <= 120; height += 8)
            {
                rectTransform.sizeDelta = new Vector2(rectTransform.sizeDelta.x, height);
                yield return null;
            }
            if (i == tList.Count - 1)//最後に選択肢を表示する
            {
                AudioManager.PlaySE(yesNoSE);
                SetFloorMenuRoot();
                floorNum = 0;
                yield return menuElevator.OpenMenuCo();
            }
            else
            {
                while (!RPGSceneManager.IsInputEnable)
                {
                    yield return null;
                }
                while (RPGSceneManager.IsInputEnable && (!RPGSceneManager.PlayerInput.currentActionMap[(RPGSceneManager.INPUT_DECIDE)].triggered && !RPGSceneManager.PlayerInput.currentActionMap[(RPGSceneManager.INPUT_CANCEL)].triggered))
                {
                    yield return null;
                }
            }
            yield return HideCo();
        }
        StopCoroutine(co);
    }
    /// <summary>
    /// Labels the elevator items with every floor except the current one: items below it get i+1
    /// and the rest get i+2. With MapManager.Floor 3 and four items, the counts become 1, 2, 4, 5,
    /// shown as full-width 1F, 2F, 4F, 5F.
    /// </summary>
    void SetFloorMenuRoot()
    {
        for (int i = 0; i < menuElevator.FirstMenuRoot.MenuItems.Length; i++)
        {
            var item = menuElevator.FirstMenuRoot.MenuItems[i];
            if (i + 1 < RPGSceneManager.MapManager.Floor)
            {
                item.count = i + 1;
            }
            else
            {
                item.count = i + 2;
            }
            item.Text = StringWidthConverter.ConvertToFullWidth(item.count.ToString() + "F");
        }
    }
    /// <summary>
    /// Reads the count written by SetFloorMenuRoot, so FloorNum matches the chosen label.
    /// </summary>
    public void ChooseFloorNum()
    {
        floorNum = menuElevator.FirstMenuRoot.CurrentItem.count;
        menuElevator.Close();
    }

    /// <summary>
    /// Password variant: the last page opens menuPassword, and the digits chosen there are read
    /// back through Password.
    /// </summary>
    public IEnumerator ShowMessagePassword(string text = "", List<string> textList = null, bool playSE = true)
    {
        if (playSE)
        {
            AudioManager.PlaySE(MessageSE);
        }

        Hide();
        var co = IconMove();
        StartCoroutine(co);
        List<string> tList;
        if (textList != null)
        {
            tList = textList;
        }
        else
        {
            tList = new List<string>();
            tList.Add(text);
        }
        for (int i = 0; i < tList.Count; i++)
        {
            Text.text = Localize.Get(tList[i]);

            nextIcon.gameObject.SetActive(i != (tList.Count - 1));

            for (int height = 0; height <= 120; height += 8)
            {
                rectTransform.sizeDelta = new Vector2(rectTransform.sizeDelta.x, height);
                yield return null;
            }
            if (i == tList.Count - 1)//最後に選択肢を表示する
            {
                AudioManager.PlaySE(yesNoSE);
                yield return menuPassword.OpenMenuCo();
            }
            else
            {
                while (!RPGSceneManager.IsInputEnable)
                {
                    yield return null;
                }
                while (RPGSceneManager.IsInputEnable && (!RPGSceneManager.PlayerInput.currentActionMap[(RPGSceneManager.INPUT_DECIDE)].triggered && !RPGSceneManager.PlayerInput.currentActionMap[(RPGSceneManager.INPUT_CANCEL)].triggered))
                {
                    yield return null;
                }
            }
            yield return HideCo();
        }
        StopCoroutine(co);
    }
    /// <summary>
    /// Builds the code from the first four items' counts as thousands, hundreds, tens and ones:
    /// counts 1, 0, 7, 3 give 1073, and 0, 0, 4, 2 give 42. Every item's label, not just these
    /// four, is also rewritten as its count in full-width digits.
    /// </summary>
    public void RefreshPassword()
    {
        int code = 0;
        code += menuPassword.FirstMenuRoot.MenuItems[0].count * 1000;
        code += menuPassword.FirstMenuRoot.MenuItems[1].count * 100;
        code += menuPassword.FirstMenuRoot.MenuItems[2].count * 10;
        code += menuPassword.FirstMenuRoot.MenuItems[3].count;

        var items = menuPassword.FirstMenuRoot.MenuItems;
        for (int i = 0; i < items.Length; i++)
        {
            items[i].Text = StringWidthConverter.ConvertToFullWidth(items[i].count.ToString());
        }
        password = code;
    }

}
