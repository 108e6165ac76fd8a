/*
 * Shows text in which marker characters stand for input keys. The full text sits in a transparent
 * text field. A second, visible field shows a copy in which each marker is replaced by enough
 * full-width spaces for an icon image, and the icon is placed over that gap. Icons come from
 * sprite lists indexed by GameManager.ControlDevice, so each list needs one entry per device
 * value. Layout assumes a fixed grid of SIZE_FONT plus SPACE_FONT per character and SIZE_FONT ×
 * 1.2 per line. Setting text or enabling the component rebuilds everything.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class TextMeshKeyIcon : MonoBehaviour
{
    /// <summary>
    /// Each character advances 10 + 1 = 11 units on x, and each line moves down 10 × 1.2 = 12.
    /// </summary>
    public const float SIZE_FONT = 10f;
    public const float SPACE_FONT = 1f;
    [SerializeField]
    private GameObject IconPrefab;
    /// <summary>
    /// These are the icons made by the last rebuild. This component owns them and destroys them at
    /// the next rebuild.
    /// </summary>
    private List<GameObject> keyIcons = new List<GameObject>();
    public const char KEY_CHAR_TOP = '↑';
    public const char KEY_CHAR_BOTTOM = '↓';
    public const char KEY_CHAR_RIGHT = '→';
    public const char KEY_CHAR_LEFT = '←';
    public const char KEY_CHAR_DECIDE = '決';
    public const char KEY_CHAR_CANCEL = '戻';
    public const char KEY_CHAR_MENU = '設';
    public const char KEY_CHAR_LOOK = '見';
    public const char KEY_CHAR_R = '右';
    public const char KEY_CHAR_L = '左';

    [SerializeField]
    private List<Sprite> keyIconSpriteTop;
    [SerializeField]
    private List<Sprite> keyIconSpriteBottom;
    [SerializeField]
    private List<Sprite> keyIconSpriteRight;
    [SerializeField]
    private List<Sprite> keyIconSpriteLeft;
    [SerializeField]
    private List<Sprite> keyIconSpriteDecide;
    [SerializeField]
    private List<Sprite> keyIconSpriteCancel;
    [SerializeField]
    private List<Sprite> keyIconSpriteMenu;
    [SerializeField]
    private List<Sprite> keyIconSpriteLook;
    [SerializeField]
    private List<Sprite> keyIconSpriteR;
    [SerializeField]
    private List<Sprite> keyIconSpriteL;
    [SerializeField]
    private TextMeshProUGUI textHide;
    [SerializeField]
    private TextMeshProUGUI textOpen;

    /// <summary>
    /// Reading returns the source text with its markers. Writing rebuilds the visible text and the
    /// icons.
    /// </summary>
    public string text
    {
        get => textHide.text;
        set => UpdateText(value);
    }

    private void Start()
    {
        
    }
    // Update is called once per frame
    void Update()
    {
        
    }
    //テキストが変更されたら
    void OnEnable()
    {
        // Rebuilds from the text already in textHide, so icons exist as soon as the object is
        // active and use the device current at that moment.
        UpdateText(textHide.text);
    }

    void UpdateText(string txt)
    {
        textHide.text = txt;

        //非表示処理
        textHide.color = new Color(textHide.color.r,textHide.color.g,textHide.color.b,0f);

        //キーのアイコンを更新
        {
            // The count is fixed before the loop, and removing index 0 each pass empties the whole
            // list. Unity defers the actual Destroy, but the list is cleared at once.
            int count = keyIcons.Count;

            for (int i = 0; i < count; i++)
            {
                Destroy(keyIcons[0]);
                keyIcons.RemoveAt(0);
            }
        }

        //X座標
        var posX = 0f;
        //Y座標
        var posY = 0f;

        textOpen.text = "";

        // posX and posY track where the next character would be drawn. A marker puts an icon there
        // and then advances through wordCount.
        for (int i = 0; i < txt.Length; i++)
        {
            int wordCount = 0;

            switch (txt[i])
            {
                case KEY_CHAR_TOP:
                    // The device value picks the sprite. For example, a value of 1 takes the
                    // second sprite of the list.
                    GenerateKeyIcon(keyIconSpriteTop[(int)GameManager.ControlDevice], posX, posY, out wordCount);
                    break;
                case KEY_CHAR_BOTTOM:
                    GenerateKeyIcon(keyIconSpriteBottom[(int)GameManager.ControlDevice], posX, posY, out wordCount);
                    break;
                case KEY_CHAR_RIGHT:
                    GenerateKeyIcon(keyIconSpriteRight[(int)GameManager.ControlDevice], posX, posY, out wordCount);
                    break;
                case KEY_CHAR_LEFT:
                    GenerateKeyIcon(keyIconSpriteLeft[(int)GameManager.ControlDevice], posX, posY, out wordCount);
                    break;
                case KEY_CHAR_DECIDE:
                    GenerateKeyIcon(keyIconSpriteDecide[(int)GameManager.ControlDevice], posX, posY, out wordCount);
                    break;
                case KEY_CHAR_CANCEL:
                    GenerateKeyIcon(keyIconSpriteCancel[(int)GameManager.ControlDevice], posX, posY, out wordCount);
                    break;
                case KEY_CHAR_MENU:
                    GenerateKeyIcon(keyIconSpriteMenu[(int)GameManager.ControlDevice], posX, posY, out wordCount);
                    break;
                case KEY_CHAR_LOOK:
                    GenerateKeyIcon(keyIconSpriteLook[(int)GameManager.ControlDevice], posX, posY, out wordCount);
                    break;
                case KEY_CHAR_R:
                    GenerateKeyIcon(keyIconSpriteR[(int)GameManager.ControlDevice], posX, posY, out wordCount);
                    break;
                case KEY_CHAR_L:
                    GenerateKeyIcon(keyIconSpriteL[(int)GameManager.ControlDevice], posX, posY, out wordCount);
                    break;
                // A newline resets x and moves down 12. The newline itself is copied so textOpen
                // breaks its line in the same place.
                case '\n':
                    posX = 0;
                    posY -= SIZE_FONT*1.2f;
                    textOpen.text += txt[i].ToString();
                    break;
                // '\r' is copied but doesn't move the position, so "\r\n" advances only one line.
                case '\r':
                    textOpen.text += txt[i].ToString();
                    break;
                default:
                    // Any other character advances one 11-unit cell, whatever its real width.
                    posX += SIZE_FONT+SPACE_FONT;
                    textOpen.text += txt[i].ToString();
                    break;
            }

            // wordCount is 0 for ordinary characters. For an icon, each reserved cell adds one
            // full-width space (U+3000) and 11 units, so the following text starts after the icon.
            for (int j = 0; j < wordCount; j++)
            {
                posX += SIZE_FONT+SPACE_FONT;
                textOpen.text += "\u3000";
            }
        }
    }

    /// <summary>
    /// キーアイコンを生成する
    /// </summary>
    /// <param name="sprite"></param>
    /// <param name="posX"></param>
    /// <param name="posY"></param>
    /// <param name="wordCount">文字数確保</param>
    void GenerateKeyIcon(Sprite sprite,float posX, float posY, out int wordCount)
    {
        // The icon is parented to this object, so anchoredPosition is measured in its space,
        // relative to the prefab's anchor.
        GameObject iconObj = Instantiate(IconPrefab , transform);
        keyIcons.Add(iconObj);
        RectTransform iconTransform = iconObj.GetComponent<RectTransform>();
        Image iconImage = iconObj.GetComponent<Image>();
        iconTransform.anchoredPosition = new Vector2(posX, posY);
        iconImage.sprite = sprite;
        // Divides the sprite width in pixels by SIZE_FONT and truncates. A 32-pixel-wide sprite
        // reserves 3 cells, and one narrower than 10 pixels reserves none.
        wordCount = (int)(sprite.bounds.size.x * sprite.pixelsPerUnit / SIZE_FONT);
    }
}
