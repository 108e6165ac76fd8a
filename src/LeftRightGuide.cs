/*
 * Moves the left and right arrows 2 units outward and back every 0.5 s while the object is
 * enabled. The loop never ends on its own. Unity stops it when the object is deactivated, and
 * OnEnable starts a new one.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LeftRightGuide : MonoBehaviour
{
    [SerializeField]
    RectTransform rightArrow;
    [SerializeField]
    RectTransform leftArrow;

    private void OnEnable()
    {
        StartCoroutine(MoveArrow());
    }

    IEnumerator MoveArrow()
    {
        while (true)
        {
            rightArrow.anchoredPosition = Vector2.zero;
            leftArrow.anchoredPosition = Vector2.zero;
            yield return new WaitForSeconds(0.5f);
            rightArrow.anchoredPosition = new Vector2(2, 0);
            leftArrow.anchoredPosition = new Vector2(-2, 0);
            yield return new WaitForSeconds(0.5f);
        }

    }
}
