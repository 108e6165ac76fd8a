using UnityEngine;

/// <summary>
/// The bar beside a scrolling page: the knob's length shows how much of the list is in view, its
/// place how far the list is scrolled.
/// </summary>
public class ScrollBar : MonoBehaviour
{
    // The knob has its pivot at its top and is 1 unit long at scale 1.
    [SerializeField]
    private Transform knob;
    // Length of the bar in local units.
    [SerializeField]
    private float length = 1f;

    int maxScroll;
    int rows;
    int scroll;

    /// <summary>
    /// rows is the number of rows in view and maxScroll the rows that can be scrolled past. A list
    /// that fits shows no bar.
    /// </summary>
    public void Open(int maxScroll, int rows)
    {
        this.maxScroll = maxScroll;
        this.rows = rows;
        gameObject.SetActive(maxScroll > 0);
        Scroll = scroll;
    }

    public int Scroll
    {
        get { return scroll; }
        set
        {
            scroll = Mathf.Clamp(value, 0, maxScroll);
            if (knob != null && maxScroll > 0)
            {
                // E.g. 4 rows in view of 10: the knob is 0.4 long and at scroll 3 starts 0.3 down.
                float allRows = rows + maxScroll;
                knob.localScale = new Vector3(knob.localScale.x, length * rows / allRows, knob.localScale.z);
                knob.localPosition = new Vector3(knob.localPosition.x, -length * scroll / allRows, knob.localPosition.z);
            }
        }
    }
}
