using TMPro;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// One selectable row of a MenuRoot page. Deciding it does what CurrentKind says.
/// </summary>
public class MenuItem : MonoBehaviour
{
    public enum Kind
    {
        NextMenu,       // opens MoveTargetObj
        BackMenu,       // goes back one page
        Event,          // invokes Callbacks
        EventAndNext    // invokes Callbacks, then opens MoveTargetObj
    }

    public Kind CurrentKind;
    public MenuRoot MoveTargetObj;
    public UnityEvent Callbacks = new UnityEvent();

    public TextMeshProUGUI TextObj;
    public GameObject Icon;

    // Item or enemy name and a number, for lists that fill their rows in code.
    public string content;
    public int count;

    [SerializeField]
    protected string text = "";
    virtual public string Text
    {
        get { return text; }
        set
        {
            text = value;
            if (TextObj != null)
            {
                TextObj.text = color + text;
            }
        }
    }

    // The rich-text colour tag written before the text; MenuRoot sets it to mark the cursor row.
    protected string color = "";
    public string Color
    {
        get { return color; }
        set
        {
            color = value;
            Text = text;
        }
    }

    public bool IsSelecting { get; set; }

    Animator animator => GetComponent<Animator>();
    string anime;

    /// <summary>
    /// Called once when a page first collects its items: shows the item's text.
    /// </summary>
    public void Init()
    {
        Text = text;
    }

    /// <summary>
    /// Shows content as the text, after BattleSystem has filled it.
    /// </summary>
    public virtual void SetText()
    {
        Text = content;
    }

    public void Anime(string anime)
    {
        this.anime = anime;
        if (animator != null)
        {
            animator.Play(anime);
        }
    }

    /// <summary>
    /// Restarts the last animation from its start, so the cursor blink begins again on a move.
    /// </summary>
    public void ResetAnime()
    {
        if (animator != null && anime != null)
        {
            animator.Play(anime, 0, 0f);
        }
    }

    /// <summary>
    /// Puts the item's canvases and sprites on the given sorting layer.
    /// </summary>
    public void SetLayer(int id)
    {
        foreach (Canvas canvas in GetComponentsInChildren<Canvas>(true))
        {
            canvas.sortingLayerID = id;
        }
        foreach (Renderer renderer in GetComponentsInChildren<Renderer>(true))
        {
            renderer.sortingLayerID = id;
        }
    }
}
