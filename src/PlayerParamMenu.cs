using TMPro;
using UnityEngine;

public class PlayerParamMenu : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI charaName = default;
    [SerializeField] private TextMeshProUGUI charaLv = default;
    [SerializeField] private SpriteRenderer charaImage = default;

    /// <summary>
    /// The level is prefixed with a rich-text color tag that has no closing tag, so the color runs
    /// to the end of the text.
    /// </summary>
    public void UpdateImage(Sprite sprite, string name, int level)
    {
        charaName.text = name;
        charaLv.text = "<color=#00E8D8>Lv:" + level.ToString();
        charaImage.sprite = sprite;
    }

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
